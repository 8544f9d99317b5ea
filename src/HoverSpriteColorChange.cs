using UnityEngine;

/// <summary>
/// Hover colour wins over the selected colour, which wins over the starting colour; clicks toggle
/// selection only while useSelectedColor is on.
/// </summary>
public class HoverSpriteColorChange : MonoBehaviour
{
    [Header("Основные настройки")]
    [Tooltip("Цвет при наведении мыши (работает всегда)")]
    public Color hoverColor = Color.yellow;

    [Tooltip("Объект со SpriteRenderer. Если оставить пустым, возьмется этот объект.")]
    public GameObject targetObject;

    [Header("Настройки клика (Опционально)")]
    [Tooltip("Включить изменение цвета после клика?")]
    public bool useSelectedColor = true;

    [Tooltip("Цвет, который останется после клика (когда уберете мышку)")]
    public Color selectedColor = Color.green;

    // Внутренние переменные
    private SpriteRenderer spriteRenderer;
    private Color originalColor;
    private bool isHovered = false;
    private bool isSelected = false;

    void Start()
    {
        if (targetObject == null)
        {
            targetObject = gameObject;
        }

        spriteRenderer = targetObject.GetComponent<SpriteRenderer>();

        if (spriteRenderer != null)
        {
            // The starting colour is captured once and is what every reset returns to.
            originalColor = spriteRenderer.color;
        }
        else
        {
            Debug.LogWarning($"На объекте {targetObject.name} нет компонента SpriteRenderer!");
        }
    }

    // При наведении
    void OnMouseEnter()
    {
        isHovered = true;
        UpdateSpriteColor();
    }

    // При отведении курсора
    void OnMouseExit()
    {
        isHovered = false;
        UpdateSpriteColor();
    }

    // При клике (ЛКМ)
    void OnMouseDown()
    {
        // Если клик по спрайту должен менять цвет
        if (useSelectedColor)
        {
            // Переключаем состояние (включено/выключено)
            isSelected = !isSelected;
            // Clicking while hovered keeps the hover colour; the new selection shows only after
            // the mouse leaves.
            UpdateSpriteColor();
        }
    }

    // Центральный метод, который решает, какой цвет сейчас показать
    private void UpdateSpriteColor()
    {
        if (spriteRenderer == null) return;

        // Логика приоритетов:
        // 1. ВЫСШИЙ ПРИОРИТЕТ: Если мышь сейчас наведена, показываем цвет наведения.
        if (isHovered)
        {
            spriteRenderer.color = hoverColor;
        }
        // 2. СРЕДНИЙ ПРИОРИТЕТ: Если мышь убрали, но спрайт был кликнут (выбран), показываем цвет после клика.
        else if (isSelected && useSelectedColor)
        {
            spriteRenderer.color = selectedColor;
        }
        // 3. НИЗШИЙ ПРИОРИТЕТ: Если мы не hover и не selected, возвращаем изначальный цвет.
        else
        {
            spriteRenderer.color = originalColor;
        }
    }

    // ПУБЛИЧНЫЙ МЕТОД: Вызываем его, чтобы сбросить выделение на развилке
    public void ResetSelection()
    {
        isSelected = false;
        UpdateSpriteColor();
    }
}
