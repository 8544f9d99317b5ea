/*
 * Drives the player's turn in turn-based combat. While it is the player's turn, a right-click
 * blocks and ends the turn, and a left-click on an enemy starts the attack-scale minigame. The
 * minigame's callback turns the scale result into damage and plays an attack coroutine before
 * ending the turn. _isMyTurn, _isPlayingMinigame and _currentTarget carry this state between
 * frames, and StartTurn resets them. Incoming damage is reduced while blocking and flashes the
 * sprite; a killing hit either plays a death animation or hands over to the enemy's victory and
 * hides the player. Animator and sprite come from SetVisuals, and without them the visual steps
 * are skipped.
 */
using System.Collections;
using UnityEngine;
using Cinemachine;
using DG.Tweening;
using UltEvents;

public class PlayerAttack : CombatEntity
{
    [Header("Атака игрока")]
    [SerializeField] private float _attackRange = 100f;
    [SerializeField] private float _actionCameraDuration = 1.5f;

    [Header("Мини-игра (Шкалы удара)")]
    [SerializeField] private AttackScaleManager _attackScaleManager;

    [Header("Система Комбо")]
    [SerializeField] private PlayerComboManager _comboManager;

    [Header("Камеры (Cinemachine)")]
    [SerializeField] private CinemachineVirtualCamera _actionCamera;
    [SerializeField] private CinemachineImpulseSource _impulseSource;

    [Header("События (UltEvents)")]
    [SerializeField] private UltEvent _onAttackEvent;
    [SerializeField] private UltEvent _onDefendEvent;

    private bool _isMyTurn = false;
    private bool _isPlayingMinigame = false;
    private CombatEntity _currentTarget = null;

    public bool IsBlocking { get; private set; } = false;

    private Animator _animator;
    private SpriteRenderer _spriteRenderer;

    [Header("Настройки смерти (Поедание)")]
    [SerializeField] private float _delayBeforeEating = 1.0f;
    [SerializeField] private float _hideDelayAfterEating = 0.3f;

    [Header("Визуал при получении урона")]
    [SerializeField] private float _animationDuration = 0.15f;
    [SerializeField] private Vector3 _punchScale = new Vector3(0.1f, 0.1f, 0f);
    [SerializeField] private Color _damageColor = Color.red;

    private Color _originalSpriteColor = Color.white;

    protected override void Awake()
    {
        base.Awake();
        IsPlayerControlled = true;

        if (string.IsNullOrEmpty(EntityName))
            EntityName = "Игрок";

        // Keeps the action camera out of use until a critical attack raises its priority.
        if (_actionCamera != null)
            _actionCamera.Priority = 0;
    }

    public void SetVisuals(Animator currentAnimator, SpriteRenderer currentSprite)
    {
        _animator = currentAnimator;
        _spriteRenderer = currentSprite;

        // Remembered so the hit flash can fade back to it.
        if (_spriteRenderer != null)
            _originalSpriteColor = _spriteRenderer.color;
    }

    public override void StartTurn()
    {
        base.StartTurn();
        IsBlocking = false;
        _isMyTurn = true;
        _isPlayingMinigame = false;
        _currentTarget = null;
    }

    private void Update()
    {
        if (!_isMyTurn) return;

        // While the scale runs, a right-click or moving the pointer off the chosen target cancels
        // it; returning here keeps that same right-click from also counting as a block.
        if (_isPlayingMinigame)
        {
            if (Input.GetMouseButtonDown(1) || !IsMouseOverTarget(_currentTarget))
            {
                CancelAttackMinigame();
            }
            return;
        }

        HandleRightClick();
        HandleLeftClick();

        if (_animator != null) _animator.SetBool("isDefending", IsBlocking);
    }

    private void HandleRightClick()
    {
        if (Input.GetMouseButtonDown(1))
        {
            IsBlocking = true;
            _onDefendEvent?.Invoke();
            CommitAction();
        }
    }

    private void HandleLeftClick()
    {
        if (Input.GetMouseButtonDown(0))
        {
            TryAttack();
        }
    }

    private void TryAttack()
    {
        CombatEntity target = GetTargetUnderMouse();

        // Empty space and player-controlled entities are ignored, so the turn continues.
        if (target == null || target.IsPlayerControlled) return;

        _currentTarget = target;
        _isPlayingMinigame = true;

        // The callback uses the target captured here, even though _currentTarget is cleared when
        // it completes.
        _attackScaleManager.StartMinigame((damageFactor, isCritical) =>
        {
            ExecuteAttackWithFactor(target, damageFactor, isCritical);
        });
    }

    private void CancelAttackMinigame()
    {
        _isPlayingMinigame = false;
        _currentTarget = null;
        _attackScaleManager.CancelMinigame();
    }

    private CombatEntity GetTargetUnderMouse()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // A 3D physics ray from the main camera, limited to _attackRange. An EnemyHitbox collider
        // stands for its parent entity; otherwise the collider's own CombatEntity is used.
        if (Physics.Raycast(ray, out RaycastHit hit, _attackRange))
        {
            var hitbox = hit.collider.GetComponent<EnemyHitbox>();
            if (hitbox != null && hitbox.ParentEntity != null) return hitbox.ParentEntity;
            return hit.collider.GetComponent<CombatEntity>();
        }
        return null;
    }

    private bool IsMouseOverTarget(CombatEntity expectedTarget)
    {
        if (expectedTarget == null) return false;
        return GetTargetUnderMouse() == expectedTarget;
    }

    private void ExecuteAttackWithFactor(CombatEntity target, float damageFactor, bool isCritical)
    {
        _isPlayingMinigame = false;
        _currentTarget = null;

        // Factor 0 gives _baseDamage, 1 gives _heavyDamage, and values above 1 extrapolate.
        // Example: base 10, heavy 20 and factor 0.5 give 15.
        int calculatedBaseDamage = Mathf.RoundToInt(Mathf.LerpUnclamped(_baseDamage, _heavyDamage, damageFactor));

        if (_comboManager != null)
        {
            // The attack is registered before the bonus is read, so a critical already includes
            // its own increment and a reset non-critical adds nothing. Example: 15 plus a bonus of
            // 2 gives 17.
            _comboManager.RegisterAttack(isCritical);
            calculatedBaseDamage += _comboManager.CurrentComboBonus;
        }

        Debug.Log($"Игрок: Удар! Крит: {isCritical}. Урон: {calculatedBaseDamage}");
        StartCoroutine(ExecuteAttackRoutine(target, calculatedBaseDamage, isCritical));
    }

    private IEnumerator ExecuteAttackRoutine(CombatEntity target, int finalDamage, bool isCriticalHit)
    {
        // Cleared first so Update ignores input while the attack plays.
        _isMyTurn = false;

        if (isCriticalHit)
        {
            // Priority 20 switches Cinemachine to the action camera; the two 0.3 s waits space out
            // the camera switch, the strong swing and the impulse shake.
            if (_actionCamera != null) _actionCamera.Priority = 20;
            yield return new WaitForSeconds(0.3f);

            if (_animator != null) _animator.Play("strong_attack");
            yield return new WaitForSeconds(0.3f);

            if (_impulseSource != null) _impulseSource.GenerateImpulse();
        }
        else
        {
            if (_animator != null) _animator.Play("attack");
            yield return new WaitForSeconds(0.3f);

            if (_impulseSource != null) _impulseSource.GenerateImpulse();
        }

        _onAttackEvent?.Invoke();
        DealDamage(target, finalDamage);

        // With default values a critical takes 0.6 + 1.5 + 0.5 = 2.6 s before the turn ends, and a
        // normal hit takes 0.3 + 0.8 = 1.1 s.
        if (isCriticalHit)
        {
            yield return new WaitForSeconds(_actionCameraDuration);
            if (_actionCamera != null) _actionCamera.Priority = 0;
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.8f);
        }

        CommitAction();
    }

    private void CommitAction()
    {
        _isMyTurn = false;
        EndTurn();
    }

    protected override int ApplyDefenses(int damage)
    {
        if (IsBlocking)
        {
            // Example: with mitigation 0.4, damage 10 becomes RoundToInt(6) = 6.
            damage = Mathf.RoundToInt(damage * (1f - BlockMitigation));
        }
        return damage;
    }

    public override int TakeDamage(int damage)
    {
        int finalDamage = base.TakeDamage(damage);

        // _health is read after the base call, so this branch handles hits the player survives.
        if (_health > 0)
        {
            if (!IsBlocking && finalDamage > 0 && _animator != null)
            {
                _animator.Play("damage");
            }

            if (_spriteRenderer != null)
            {
                // The sequence from an earlier hit is completed first so overlapping hits do not
                // stack scale or leave a stuck colour.
                transform.DOKill(true);
                _spriteRenderer.DOKill(true);
                // Targeting the transform lets transform.DOKill above also kill this sequence. The
                // red tint runs alongside a shrink punch lasting twice as long, and the second
                // Append starts after the punch ends, fading back to the colour saved in
                // SetVisuals.
                Sequence damageVisualSequence = DOTween.Sequence().SetTarget(transform);
                damageVisualSequence.Append(_spriteRenderer.DOColor(_damageColor, _animationDuration));
                damageVisualSequence.Join(transform.DOPunchScale(-_punchScale, _animationDuration * 2f, 2, 0.5f));
                damageVisualSequence.Append(_spriteRenderer.DOColor(_originalSpriteColor, _animationDuration));
                damageVisualSequence.Play();
            }
        }
        else if (finalDamage > 0)
        {
            // Human is the fallback when no ScaleUpgradeManager exists.
            DragonhoodState currentDragonState = DragonhoodState.Human;
            if (ScaleUpgradeManager.Instance != null)
            {
                currentDragonState = ScaleUpgradeManager.Instance.CurrentDragonState;
            }

            Enemy monster = FindObjectOfType<Enemy>();

            // In Dragon state the player stays visible and plays its death animation. Otherwise
            // the first Enemy found plays its victory, and the player is deactivated after
            // _delayBeforeEating + _hideDelayAfterEating, 1.3 s by default.
            if (currentDragonState == DragonhoodState.Dragon)
            {
                if (_animator != null)
                {
                    _animator.Play("dead");
                }
            }
            else
            {
                if (monster != null)
                {
                    monster.PlayMonsterVictory(currentDragonState, _delayBeforeEating);
                }

                float totalDisappearDelay = _delayBeforeEating + _hideDelayAfterEating;
                StartCoroutine(HideEatenPlayerRoutine(totalDisappearDelay));
            }
        }

        return finalDamage;
    }

    private IEnumerator HideEatenPlayerRoutine(float totalDelay)
    {
        yield return new WaitForSeconds(totalDelay);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by HoverAnimation on pointer enter and exit.
    /// </summary>
    public void SetHoverState(bool isHovered)
    {
        if (_animator != null)
        {
            _animator.SetBool("isHovered", isHovered);
        }
    }
}
