/*
 * Tracks the enemy's rage level between _minRage and _maxRage. Hits and player blocks only adjust
 * a pending delta. ApplyPendingRage clamps the new total into range, sets the enemy's damage to
 * the starting damage plus rage times _damagePerRage, plays a pulse that settles at a rage-scaled
 * size, and raises both events.
 */
using DG.Tweening;
using UnityEngine;
using UltEvents;

[RequireComponent(typeof(Enemy))]
public class EnemyRage : MonoBehaviour
{
    [Header("Параметры ярости")]
    [SerializeField] private int _maxRage = 3;
    
    [Space]
    [Tooltip("Сколько ярости ПРИБАВЛЯЕТСЯ, когда врага бьют")]
    [SerializeField] private int _rageIncrease = 1; 
    [Tooltip("Сколько ярости ОТНИМАЕТСЯ, когда игрок защищается")]
    [SerializeField] private int _rageDecrease = 1;
    
    [SerializeField] private int _damagePerRage = 5; 
    /// <summary>
    /// Captured in Start from the enemy's damage at that moment; each rage level is added on top of
    /// this value, not on top of the current damage.
    /// </summary>
    private int _baseDamage; 
    [SerializeField] private int _minRage = 0;

    [Header("Анимация размера")]
    [SerializeField] private float _scalePerRage = 0.08f; 
    [SerializeField] private float _scaleDuration = 0.5f; 
    
    private Vector3 _baseScale;
    [SerializeField] private float _pulseDuration = 0.2f; 
    [SerializeField] private float _pulseStrength = 0.25f;

    [Header("События (UltEvents)")]
    [SerializeField] private UltEvent _onRageChangedEvent;

    private int _currentRage = 0;
    public int CurrentRage => _currentRage;
    public int MaxRage => _maxRage;

    public event System.Action<int, int> OnRageUpdated;
    
    private int _pendingRageDelta = 0;
    private Enemy _enemy;

    private void Awake() 
    {
        _enemy = GetComponent<Enemy>();
        _baseScale = transform.localScale;
    }

    private void Start() 
    { 
        _baseDamage = _enemy.BaseDamage;
        // Sends the starting rage so listeners can show it before the first change.
        OnRageUpdated?.Invoke(_currentRage, _maxRage);
    }

    // Накопление отменяемой ярости (врага ударили)
    public void IncreasingRage()
    {
        _pendingRageDelta += _rageIncrease;
    }

    // Отмена ярости (игрок защитился в этот ход)
    public void ReducingRage()
    {
        _pendingRageDelta -= _rageDecrease;
    }

    // Вызывается в конце раунда, ярость врага наконец меняется!
    public void ApplyPendingRage()
    {
        // A net delta of 0, such as one hit cancelled by one block, changes nothing.
        if (_pendingRageDelta == 0) return;

        int previousRage = _currentRage;
        // Example: rage 2, max 3, and two pending hits of +1 give 4, which is clamped to 3; the
        // events fire because 3 differs from 2.
        _currentRage = Mathf.Clamp(_currentRage + _pendingRageDelta, _minRage, _maxRage);
        _pendingRageDelta = 0; 

        // Если ярость реально изменилась и перешагнула какой-то лимит
        if (_currentRage != previousRage)
        {
            UpdateEnemyDamage();
            PlayPulseAnimation();
            
            _onRageChangedEvent?.Invoke();
            OnRageUpdated?.Invoke(_currentRage, _maxRage);
        }
    }

    private void UpdateEnemyDamage() 
    {
        // For example, starting damage 10 at rage 3 with 5 per rage gives 25.
        int newBaseDamage = _baseDamage + (_currentRage * _damagePerRage);
        _enemy.SetRageDamage(newBaseDamage);
    }
    
    private void PlayPulseAnimation()
    {
        transform.DOKill(true);
        // Size grows linearly: a base scale of 1 at rage 2 with 0.08 per rage targets 1.16 on
        // every axis.
        Vector3 targetScale = _baseScale + (Vector3.one * _currentRage * _scalePerRage);

        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOPunchScale(Vector3.one * _pulseStrength, _pulseDuration, 3, 0.5f));
        seq.Append(transform.DOScale(targetScale, _scaleDuration).SetEase(Ease.OutBack));
        seq.Play();
    }
}
