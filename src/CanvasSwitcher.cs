using UnityEngine;

/// <summary>
/// CloseCanvas reverses OnMouseDown and is meant for a back button.
/// </summary>
public class CanvasSwitcher : MonoBehaviour
{
    [Header("Настройки Канвасов")]
    [Tooltip("Канвас, который нужно ПОКАЗАТЬ при клике на объект")]
    public GameObject canvasToShow;

    [Tooltip("Канвас, который нужно СПРЯТАТЬ при клике на объект")]
    public GameObject canvasToHide;

    [Header("Объекты сцены")]
    [Tooltip("Объекты, которые нужно прятать и показывать")]
    public GameObject[] sceneObjects;

    /// <summary>
    /// Unity calls this only when the object has a Collider; a click shows one canvas, hides the
    /// other and hides every listed object.
    /// </summary>
    private void OnMouseDown()
    {
        // 1. Показываем новый канвас
        if (canvasToShow != null)
        {
            canvasToShow.SetActive(true);
        }

        // 2. Сразу же прячем текущий канвас (например, меню выбора)
        if (canvasToHide != null)
        {
            canvasToHide.SetActive(false);
        }

        // 3. Прячем все объекты из массива
        if (sceneObjects.Length > 0)
        {
            foreach (GameObject obj in sceneObjects)
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }
        }
    }

    // --- МЕТОД ДЛЯ КНОПКИ "НАЗАД" ---
    public void CloseCanvas()
    {
        // 1. Прячем новый канвас (с рецептом или инфо)
        if (canvasToShow != null)
        {
            canvasToShow.SetActive(false);
        }

        // 2. Возвращаем обратно старый канвас (выбор типа дракона)
        if (canvasToHide != null)
        {
            canvasToHide.SetActive(true);
        }

        // 3. ВАЖНЫЙ МОМЕНТ: Возвращаем видимость объектов сцены
        if (sceneObjects.Length > 0)
        {
            foreach (GameObject obj in sceneObjects)
            {
                if (obj != null)
                {
                    // Every listed object ends active here, even one that was inactive before the
                    // click.
                    obj.SetActive(true);
                }
            }
        }
    }
}
