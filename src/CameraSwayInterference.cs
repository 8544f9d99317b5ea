/*
 * Sways the object's local position around its starting point each frame. The x offset is up to
 * ±_swayAmount, and the y offset is half that at 0.8 of the speed, so the two axes drift out of
 * step.
 */
using UnityEngine;

public class CameraSwayInterference : MonoBehaviour
{
    [Header("Настройки помех")]
    [SerializeField] private float _swaySpeed = 2f;
    [SerializeField] private float _swayAmount = 1.5f; 
    
    private Vector3 _startPos;

    private void Start()
    {
        _startPos = transform.localPosition;
    }

    private void Update()
    {
        float xOffset = Mathf.Sin(Time.time * _swaySpeed) * _swayAmount;
        float yOffset = Mathf.Cos(Time.time * _swaySpeed * 0.8f) * (_swayAmount * 0.5f);

        transform.localPosition = _startPos + new Vector3(xOffset, yOffset, 0f);
    }
}
