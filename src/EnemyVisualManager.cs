/*
 * Chooses once, in Awake, which child visual the enemy uses. It picks the true-form visual when
 * the upgrade manager reports the target epoch and the Dragon state, and the normal one otherwise.
 * Both children are hidden first, the chosen one is shown, and its Animator and SpriteRenderer are
 * passed to Enemy.
 */
using UnityEngine;

[RequireComponent(typeof(Enemy))]
public class EnemyVisualManager : MonoBehaviour
{
    [Header("Настройки условия")]
    [Tooltip("В какой эпохе должна произойти замена?")]
    [SerializeField] private int _targetEpoch = 5; 

    [Header("Дочерние объекты визуала врага")]
    [Tooltip("Обычный визуал (для 1-4 эпох, или если игрок НЕ стал Драконом)")]
    public GameObject normalVisual;
    
    [Tooltip("Особый визуал (Истинная форма, включается только в 5 эпохе против Дракона)")]
    public GameObject trueDragonVisual;

    private Enemy _enemy;

    private void Awake()
    {
        _enemy = GetComponent<Enemy>();
        // Настраиваем визуалы при создании/включении врага
        SetupVisuals();
    }

    private void SetupVisuals()
    {
        // Stays false without a ScaleUpgradeManager, so the normal visual is used.
        bool isTrueForm = false;

        // Проверяем условия только если есть менеджер эпох
        if (ScaleUpgradeManager.Instance != null)
        {
            int currentEpoch = ScaleUpgradeManager.Instance.CurrentEpoch;
            DragonhoodState playerState = ScaleUpgradeManager.Instance.CurrentDragonState;

            // Если текущая эпоха равна той, что мы указали в инспекторе, И игрок - ДРАКОН
            if (currentEpoch == _targetEpoch && playerState == DragonhoodState.Dragon)
            {
                isTrueForm = true;
                Debug.Log($"[EnemyVisualManager] Эпоха {_targetEpoch} и игрок — Дракон! Включаем ИСТИННУЮ ФОРМУ врага.");
            }
        }

        // Выключаем обычный визуал
        if (normalVisual != null) normalVisual.SetActive(false);
        
        // Выключаем трушный визуал
        if (trueDragonVisual != null) trueDragonVisual.SetActive(false);

        // Выбираем нужный объект для активации
        GameObject activeVisual = isTrueForm ? trueDragonVisual : normalVisual;

        if (activeVisual != null)
        {
            activeVisual.SetActive(true);
            
            Animator anim = activeVisual.GetComponent<Animator>();
            SpriteRenderer sprite = activeVisual.GetComponent<SpriteRenderer>();
            
            // A missing Animator or SpriteRenderer is only logged and the null is still passed on;
            // Enemy's hover, hit and victory code skip a null Animator.
            if (anim == null || sprite == null)
            {
                Debug.LogWarning($"[EnemyVisualManager] На объекте {activeVisual.name} не найден Animator или SpriteRenderer!");
            }

            // Awake runs before any Start, so Enemy has its visuals before its first turn or hit.
            _enemy.SetVisuals(anim, sprite);
        }
        else
        {
            // With no object for the chosen form, both stay hidden and Enemy keeps the Animator
            // and SpriteRenderer assigned in the inspector.
            Debug.LogError("[EnemyVisualManager] Не назначен нужный префаб визуала врага в инспекторе!");
        }
    }
}
