/*
 * Runs the attack timing bar. PrepareScale sizes the zone rectangles as fractions of the bar width
 * and parks the cursor at the left end. StartMovement sweeps the cursor back and forth with a
 * DOTween, and StopMovement freezes it and turns its position into a hit type and damage factor.
 * Upgrade calls can widen the critical zone, raise critical damage or toggle the rage-reset zone,
 * and ResetStatsToBase restores the values captured in Awake. PrepareScale must run before
 * StartMovement, since it sets the sweep distance.
 */
using UnityEngine;
using DG.Tweening;

public class AttackScaleUI : MonoBehaviour
{
    [Header("UI Элементы")]
    [SerializeField] private RectTransform _barRect;
    [SerializeField] private RectTransform _cursorRect;

    [Header("Настройки зон (в % от ширины шкалы)")]

    [Range(0.01f, 1f)][SerializeField] private float _critZonePercent = 0.15f;
    [Range(0.01f, 1f)][SerializeField] private float _missZonePercent = 0.3f;
    [Range(0.01f, 1f)][SerializeField] private float _rageResetZonePercent = 1f;

    [SerializeField] private RectTransform _critZoneRect;
    [SerializeField] private RectTransform _missZoneRect;
    [SerializeField] private RectTransform _rageResetZoneRect;

    [Header("Настройки движения")]
    [SerializeField] private float _moveDuration = 0.7f;

    [Header("Множители урона")]
    [SerializeField] private float _critDamageFactor = 1f; // 100%
    [SerializeField] private float _normalDamageFactor = 0.5f; // 50%
    [SerializeField] private float _missDamageFactor = 0f; // 0%

    private Tween _moveTween;
    private float _maxDistance;
    /// <summary>
    /// Inspector values captured in Awake, so ResetStatsToBase can undo upgrade adjustments.
    /// </summary>
    private float _baseCritZonePercent;
    private float _baseCritDamageFactor;
    private bool _baseRageZoneActiveState;

    private void Awake()
    {
        _baseCritZonePercent = _critZonePercent;
        _baseCritDamageFactor = _critDamageFactor;
        
        if (_rageResetZoneRect != null)
            _baseRageZoneActiveState = _rageResetZoneRect.gameObject.activeSelf;
    }

    public void ResetStatsToBase()
    {
        _critZonePercent = _baseCritZonePercent;
        _critDamageFactor = _baseCritDamageFactor;
        
        if (_rageResetZoneRect != null)
            _rageResetZoneRect.gameObject.SetActive(_baseRageZoneActiveState);
    }

    private void UpdateZoneVisual(RectTransform zoneRect, float percent)
    {
        if (zoneRect == null || _barRect == null) return;
        
        // Only the width changes; height stays as set. Example: a 400-wide bar with percent 0.15
        // gives a 60-unit zone.
        float validPercent = Mathf.Clamp01(percent);
        Vector2 size = zoneRect.sizeDelta;
        size.x = _barRect.rect.width * validPercent;
        zoneRect.sizeDelta = size;
    }

    public void PrepareScale()
    {
        gameObject.SetActive(true);
        
        UpdateZoneVisual(_critZoneRect, _critZonePercent);
        UpdateZoneVisual(_missZoneRect, _missZonePercent);
        UpdateZoneVisual(_rageResetZoneRect, _rageResetZonePercent);

        // Half the bar width; the cursor sweeps from -_maxDistance to +_maxDistance, e.g. -200 to
        // 200 for a 400-wide bar.
        _maxDistance = _barRect.rect.width / 2f;
        _cursorRect.localPosition = new Vector3(-_maxDistance, _cursorRect.localPosition.y, 0);

        _moveTween?.Kill();
    }

    public void StartMovement()
    {
        // Infinite yoyo loop where each leg takes _moveDuration seconds and then reverses, until
        // StopMovement or PrepareScale kills it.
        _moveTween = _cursorRect
            .DOLocalMoveX(_maxDistance, _moveDuration, false)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo);
    }

    public void AdjustCritZoneSize(float percentPoints)
    {
        _critZonePercent += percentPoints;
        // Example: 0.95 + 0.1 becomes 1, never wider than the bar.
        _critZonePercent = Mathf.Clamp01(_critZonePercent);
        UpdateZoneVisual(_critZoneRect, _critZonePercent);
    }
    
    public void AdjustCritDamage(float amount)
    {
        _critDamageFactor += amount;
        // Floored at zero, with no upper limit.
        if (_critDamageFactor < 0f) _critDamageFactor = 0f;
    }

    public void SetRageZoneActive(bool isActive)
    {
        if (_rageResetZoneRect != null) _rageResetZoneRect.gameObject.SetActive(isActive);
    }

    public ScaleResult StopMovement()
    {
        _moveTween?.Kill();

        float cursorX = _cursorRect.localPosition.x;

        bool IsInZone(RectTransform zone)
        {
            // Hidden zones never count, which is how SetRageZoneActive(false) removes the
            // rage-reset result.
            if (zone == null || !zone.gameObject.activeInHierarchy) return false;
            float halfWidth = zone.rect.width / 2f;
            // Example: a zone 60 wide at x=0 with the cursor at x=25 gives |25| ≤ 30, so the
            // cursor is inside.
            return Mathf.Abs(cursorX - zone.localPosition.x) <= halfWidth;
        }

        // Zones are checked in the order critical, miss, rage-reset, so where zones overlap the
        // first match decides the result.
        if (IsInZone(_critZoneRect))
            return new ScaleResult { damageFactor = _critDamageFactor, hitType = HitType.Critical };

        if (IsInZone(_missZoneRect))
            return new ScaleResult { damageFactor = _missDamageFactor, hitType = HitType.Miss };

        if (IsInZone(_rageResetZoneRect))
            return new ScaleResult { damageFactor = 0f, hitType = HitType.RageReset };

        // Any point still on the bar but outside every zone is a normal hit.
        float halfBarWidth = _barRect.rect.width / 2f;
        if (Mathf.Abs(cursorX - _barRect.localPosition.x) <= halfBarWidth)
            return new ScaleResult { damageFactor = _normalDamageFactor, hitType = HitType.Normal };

        // Попадание за пределы всех зон считаем промахом
        return new ScaleResult { damageFactor = _missDamageFactor, hitType = HitType.Miss };
    }
}
