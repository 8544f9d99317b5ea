using UnityEngine;

/// <summary>
/// Moves this object toward the mouse, within a fixed box around its start point, so a camera
/// following it drifts with the cursor.
/// </summary>
public class MouseLookTarget : MonoBehaviour
{
    [Header("Настройки смещения")]
    [SerializeField] private Vector2 _maxOffset = new Vector2(2f, 1.5f); // Макс. отклонение в мировых единицах (X и Y)
    [SerializeField] private float _smoothness = 5f;                     // Плавность следования

    private Vector3 _startPosition; // Запоминаем исходную позицию, чтобы не уносить камеру бесконечно

    private void Start()
    {
        // Сохраняем стартовую позицию цели
        _startPosition = transform.position;
    }

    private void Update()
    {
        // Вычисляем процент отклонения мыши от центра экрана
        Vector2 mousePos = Input.mousePosition;
        // Maps the cursor to -1..1 from the screen centre, e.g. x = 480 on a 1920-wide screen
        // gives 0.5 * 2 - 1 = -0.5.
        float xPercentage = (mousePos.x / Screen.width) * 2f - 1f;  // от -1 до 1
        float yPercentage = (mousePos.y / Screen.height) * 2f - 1f; // от -1 до 1

        // The clamp guards against a cursor reported outside the window, which would otherwise
        // push the target past _maxOffset.
        xPercentage = Mathf.Clamp(xPercentage, -1f, 1f);
        yPercentage = Mathf.Clamp(yPercentage, -1f, 1f);

        // Рассчитываем точку смещения относительно стартовой позиции
        Vector3 targetOffset = new Vector3(
            xPercentage * _maxOffset.x,
            yPercentage * _maxOffset.y,
            0
        );

        // Offsets are taken from the stored start, not the current position, so drift never
        // accumulates.
        Vector3 targetPosition = _startPosition + targetOffset;

        // Плавно двигаем цель в вычисленную точку
        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * _smoothness);
    }
}
