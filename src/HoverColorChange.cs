using UnityEngine;

// ВАЖНО:
// Для работы этого скрипта на компонентах:
// 1. У объекта обязательно должен быть Collider (например, BoxCollider2D или PolygonCollider2D).
// 2. У назначенного объекта должен быть компонент Renderer (например, SpriteRenderer или MeshRenderer).
public class HoverColorChange : MonoBehaviour
{
    [Tooltip("Цвет, который появится при наведении мыши")]
    public Color hoverColor = Color.yellow;
    [Tooltip("Объект, цвет которого будет меняться. Если оставить пустым, изменится цвет этого объекта.")]
    public GameObject targetObject;

    private Renderer targetRenderer;
    private Color originalColor;

    /// <summary>
    /// The colour is read once here, so a material colour changed elsewhere later is overwritten on
    /// the next mouse exit.
    /// </summary>
    void Start()
    {
        // Если объект не назначен, используем сам этот объект
        if (targetObject == null)
        {
            targetObject = gameObject;
        }

        // Ищем компонент Renderer на назначенном объекте
        targetRenderer = targetObject.GetComponent<Renderer>();

        if (targetRenderer != null)
        {
            // Сохраняем изначальный цвет (из материала)
            originalColor = targetRenderer.material.color;
        }
        else
        {
            Debug.LogWarning($"На объекте {targetObject.name} нет компонента Renderer! Цвет менять не получится.");
        }
    }

    // Этот метод Unity вызывает АВТОМАТИЧЕСКИ, когда мышь наезжает на Collider объекта
    void OnMouseEnter()
    {
        // OnMouseEnter and OnMouseExit fire only when the object has a collider; without a
        // renderer they do nothing.
        if (targetRenderer != null)
        {
            // Reading or writing Renderer.material makes a per-object material instance, so only
            // this renderer changes colour.
            targetRenderer.material.color = hoverColor; // Ставим наш цвет
        }
    }

    // Этот метод Unity вызывает АВТОМАТИЧЕСКИ, когда мышь уезжает с объекта
    void OnMouseExit()
    {
        if (targetRenderer != null)
        {
            targetRenderer.material.color = originalColor; // Возвращаем обратно
        }
    }
}
