using UnityEngine;
using TMPro;
using DG.Tweening;

/// <summary>
/// Универсальный слушатель статов (здоровье или урон) для персонажа и врага.
/// </summary>
public class EntityStatsUI : MonoBehaviour
{
    /// <summary>
    /// Follows either health or damage of one target, rolling the number up or down to each new
    /// value.
    /// </summary>
    public enum StatType { Health, Damage }

    [Header("Что отображаем")]
    [SerializeField] private CombatEntity _target; // Ссылка на CharacterHealth или EnemyHealth
    [SerializeField] private StatType _statType;

    [Header("Текст")]
    [SerializeField] private TextMeshProUGUI _text;

    [Header("Анимация")]
    [SerializeField] private float _animDuration = 0.4f;

    // Храним предыдущее значение для DOTween, чтобы цифра численно прокручивалась
    private int _displayedValue = 0;

    private void Start()
    {
        if (_target == null)
        {
            Debug.LogError($"[EntityStatsUI] на {gameObject.name} не указан target!");
            return;
        }

        // Подписываемся на нужное событие
        if (_statType == StatType.Health)
        {
            _target.OnHealthChanged += OnHealthChanged;
        }
        else if (_statType == StatType.Damage)
        {
            // Only later changes are shown; no starting value is read from the target.
            _target.OnDamageChanged += OnValueChanged;
        }
    }

    private void OnDestroy()
    {
        if (_target == null) return;

        if (_statType == StatType.Health)
        {
            _target.OnHealthChanged -= OnHealthChanged;
        }
        else if (_statType == StatType.Damage)
        {
            _target.OnDamageChanged -= OnValueChanged;
        }
    }

    // --- ЛОГИКА ОТОБРАЖЕНИЯ ---

    private void OnHealthChanged(int current, int max)
    {
        OnValueChanged(current);
    }

    private void OnValueChanged(int newValue)
    {
        // Убиваем старые твины этого текста, чтобы цифры не "дрожали", если удары идут очень часто
        _text.DOKill();

        // Плавно прокручиваем цифры от старого значения к новому
        DOTween.To(() => _displayedValue, x =>
        {
            _displayedValue = x;
            _text.text = x.ToString();
        }, newValue, _animDuration)
        .SetTarget(_text)
        .SetEase(Ease.OutCubic);
    }
}
