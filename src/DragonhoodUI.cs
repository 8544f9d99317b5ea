/*
 * Drives a three-segment bar and three stage icons from the dragonhood points and state held by
 * ScaleUpgradeManager.Instance. Start subscribes to OnDragonhoodChanged and draws the current
 * values instantly, and each later change redraws them with DOTween animations. UpdateUI splits
 * the point total across the segments using thresholds from the manager's config, then dims every
 * icon and lights the one matching the state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DragonhoodUI : MonoBehaviour
{
    [Header("Отделы шкалы (Image с типом Filled)")]
    public Image humanBar;
    public Image beastBar;
    public Image dragonBar;

    [Header("Иконки стадий")]
    public Image humanIcon;
    public Image beastIcon;
    public Image dragonIcon;

    [Header("Настройки подсветки иконок")]
    public Color activeIconColor = Color.white;
    public Color inactiveIconColor = new Color(0.3f, 0.3f, 0.3f, 1f);
    public float animDuration = 0.5f;

    private void Start()
    {
        if (ScaleUpgradeManager.Instance != null)
        {
            // Подписываемся на событие изменения состояния дракона
            ScaleUpgradeManager.Instance.OnDragonhoodChanged += HandleDragonhoodChanged;
            
            // Обновляем UI без анимации при старте
            UpdateUI(ScaleUpgradeManager.Instance.CurrentDragonhoodPoints, 
                     ScaleUpgradeManager.Instance.CurrentDragonState, false);
        }
    }

    private void HandleDragonhoodChanged(int points, DragonhoodState state)
    {
        // Обновляем UI с анимацией при изменении очков
        UpdateUI(points, state, true);
    }

    private void UpdateUI(int points, DragonhoodState state, bool animate)
    {
        if (ScaleUpgradeManager.Instance == null) return;
        
        // Берем настройки из конфига
        DragonhoodSettings cfg = ScaleUpgradeManager.Instance.dragonhoodConfig;
        // A zero duration makes SetIconState assign colors directly instead of tweening.
        float duration = animate ? animDuration : 0f;

        // 1. Расчет шкалы Человека
        float humanFill = Mathf.Clamp01((float)points / cfg.pointsForBeast);
        if (humanBar != null) humanBar.DOFillAmount(humanFill, duration);

        // 2. Расчет шкалы Зверя
        float beastPoints = points - cfg.pointsForBeast;
        float beastCapacity = cfg.pointsForDragon - cfg.pointsForBeast;
        // Each segment counts only the points above its lower threshold. In the example,
        // (175-100)/(250-100)=0.5, and the dragon segment's negative ratio clamps to 0.
        float beastFill = Mathf.Clamp01(beastPoints / beastCapacity);
        if (beastBar != null) beastBar.DOFillAmount(beastFill, duration);

        // 3. Расчет шкалы Дракона
        float dragonPoints = points - cfg.pointsForDragon;
        float dragonCapacity = cfg.maxDragonPoints - cfg.pointsForDragon;
        float dragonFill = Mathf.Clamp01(dragonPoints / dragonCapacity);
        if (dragonBar != null) dragonBar.DOFillAmount(dragonFill, duration);

        // --- ЛОГИКА ИКОНОК ---
        // Выключаем все иконки
        SetIconState(humanIcon, false, duration);
        SetIconState(beastIcon, false, duration);
        SetIconState(dragonIcon, false, duration);

        // Включаем нужную в зависимости от текущего состояния
        switch (state)
        {
            case DragonhoodState.Human:
                SetIconState(humanIcon, true, duration);
                break;
            case DragonhoodState.Beast:
                SetIconState(beastIcon, true, duration);
                break;
            case DragonhoodState.Dragon:
                SetIconState(dragonIcon, true, duration);
                break;
        }
    }

    // Утилита для красивого изменения цвета иконки
    private void SetIconState(Image icon, bool isActive, float duration)
    {
        if (icon == null) return;
        
        // Прерываем старый твин, чтобы не было конфликта цветов
        icon.DOKill(); 
        
        Color targetColor = isActive ? activeIconColor : inactiveIconColor;
        
        // The instant branch is used at startup, so the icons show their colors right away.
        if (duration > 0f)
        {
            icon.DOColor(targetColor, duration);
        }
        else
        {
            icon.color = targetColor;
        }
    }

    // Обязательно отписываемся при уничтожении объекта
    private void OnDestroy()
    {
        if (ScaleUpgradeManager.Instance != null)
        {
            ScaleUpgradeManager.Instance.OnDragonhoodChanged -= HandleDragonhoodChanged;
        }
    }
}
