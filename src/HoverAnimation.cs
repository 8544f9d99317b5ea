using UnityEngine;
using UnityEngine.EventSystems;

public class HoverAnimation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private Enemy _enemy;

    [Tooltip("Ссылка на скрипт Игрока. Если оставить пустым, найдет сам при старте.")]
    [SerializeField] private PlayerAttack _player;

    private void Start()
    {
        // Находим компонент на том же объекте (или на родительском)
        _enemy = GetComponent<Enemy>();
        // Prefer an Enemy on this object and fall back to a parent, so the hover collider can sit
        // on a child of the enemy.
        if (_enemy == null)
        {
            _enemy = GetComponentInParent<Enemy>();
        }

        // Автоматически ищем игрока на сцене, если он не был назначен в инспекторе и этот объект не враг
        if (_player == null && _enemy == null)
        {
            _player = FindObjectOfType<PlayerAttack>();
        }
    }

    /// <summary>
    /// Both the enemy and the player are told about hover, so one component on either fighter
    /// highlights whichever of them has its reference set.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Включаем анимацию у врага, если мы наводим на него
        if (_enemy != null) _enemy.SetHoverState(true);

        // Включаем анимацию у игрока, если мы наводим на него
        if (_player != null) _player.SetHoverState(true);
    }

    /// <summary>
    /// Mirrors OnPointerEnter so every hover flag set on enter is cleared on exit.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        // Выключаем анимацию у врага, когда уводим мышку
        if (_enemy != null) _enemy.SetHoverState(false);

        // Выключаем анимацию у игрока
        if (_player != null) _player.SetHoverState(false);
    }
}
