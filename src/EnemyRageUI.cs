/*
 * Binds a rage bar and an optional "current/max" label to one EnemyRage. Start falls back to a
 * scene search when no source is assigned, subscribes UpdateRageUI to OnRageUpdated, and calls it
 * once with the current values so the bar is correct before any event fires. Each update tweens
 * fill, colour and a scale punch with DOTween. OnDestroy removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

/// <summary>
/// Визуализация ярости врага через Filled Image и текст.
/// </summary>
public class EnemyRageUI : MonoBehaviour
{
    [Header("Связь с врагом")]
    [Tooltip("Перетащите сюда самого Дракона со сцены")]
    [SerializeField] private EnemyRage _enemyRage;

    [Header("UI Элементы")]
    [Tooltip("Полоска ярости (Image Type = Filled)")]
    [SerializeField] private Image _rageFillImage;
    [Tooltip("Текст ярости (например 2/3). Опционально.")]
    [SerializeField] private TextMeshProUGUI _rageText;

    [Header("Анимация")]
    [SerializeField] private float _fillDuration = 0.4f;
    [Tooltip("Цвет, когда ярость на максимуме")]
    [SerializeField] private Color _maxRageColor = Color.red;
    [Tooltip("Обычный цвет ярости")]
    [SerializeField] private Color _normalRageColor = new Color(1f, 0.5f, 0f); // Оранжевый

    private void Start()
    {
        if (_enemyRage == null)
        {
            // FindObjectOfType returns the first EnemyRage it finds. If there is none, the UI
            // keeps its editor state and never subscribes.
            _enemyRage = FindObjectOfType<EnemyRage>();
        }

        if (_enemyRage != null)
        {
            // Подписываемся
            _enemyRage.OnRageUpdated += UpdateRageUI;

            // Ставим стартовое значение
            UpdateRageUI(_enemyRage.CurrentRage, _enemyRage.MaxRage);
        }
    }

    private void UpdateRageUI(int currentRage, int maxRage)
    {
        // Guards the division below, because a zero max would give an infinite or NaN fill amount.
        if (maxRage == 0) return;

        // The float cast avoids integer division. For example, 2/3 gives 0.667, where integer
        // division would give 0.
        float fillAmount = (float)currentRage / maxRage;

        // 1. Анимируем заполнение Filled Image
        if (_rageFillImage != null)
        {
            // Stops the fill and colour tweens still running on this image, so rapid rage updates
            // restart from the current value instead of stacking.
            _rageFillImage.DOKill();
            _rageFillImage.DOFillAmount(fillAmount, _fillDuration).SetEase(Ease.OutQuad);

            // Меняем цвет, если ярость полная
            Color targetColor = (currentRage >= maxRage) ? _maxRageColor : _normalRageColor;
            // Reaching or passing max switches the target to the max colour; any lower value fades
            // back to the normal colour.
            _rageFillImage.DOColor(targetColor, _fillDuration);

            // Небольшая тряска для сочности
            if (currentRage > 0)
            {
                // A punch runs only when rage is above zero, so a reset to 0 empties the bar
                // without shaking it.
                _rageFillImage.transform.DOPunchScale(Vector3.one * 0.15f, _fillDuration, 2, 0.5f);
            }
        }

        // 2. Обновляем текстовое представление (например, "2/3")
        if (_rageText != null)
        {
            _rageText.text = $"{currentRage}/{maxRage}";
        }
    }

    private void OnDestroy()
    {
        if (_enemyRage != null)
        {
            // Without this, the event would keep calling UpdateRageUI on a destroyed component.
            _enemyRage.OnRageUpdated -= UpdateRageUI;
        }
    }
}
