using UnityEngine;
using UnityEngine.EventSystems;

public class SimpleHoverAnimation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private Animator _animator;

    private void Start()
    {
        // Ищем Animator. Он может быть прямо на этом объекте, а может быть на дочернем (напр. на Image)
        _animator = GetComponentInChildren<Animator>();
        
        // Without an Animator every hover handler below does nothing instead of throwing.
        if (_animator == null)
        {
            Debug.LogWarning($"[SimpleHoverAnimation] Аниматор не найден на объекте {gameObject.name} или его детях!");
        }
    }

    // Вызывается автоматически, когда курсор мыши наводится на UI-объект
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (_animator != null)
        {
            // The parameter name must match the Animator's bool exactly, or the call has no
            // effect.
            _animator.SetBool("isHovered", true);
        }
    }

    // Вызывается автоматически, когда курсор мыши убирается с UI-объекта
    public void OnPointerExit(PointerEventData eventData)
    {
        if (_animator != null)
        {
            _animator.SetBool("isHovered", false);
        }
    }

    // Сброс анимации, если объект был отключен (например, карта убрана из колоды)
    private void OnDisable()
    {
        if (_animator != null)
        {
            // A disabled object gets no pointer-exit event, so the hover state is cleared here to
            // avoid it staying stuck on.
            _animator.SetBool("isHovered", false);
        }
    }
}
