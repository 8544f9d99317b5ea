/*
 * Enemy combatant driven by the turn system. Each round it announces its intent. On its turn a
 * coroutine waits, plays a normal or strong attack animation with a camera impulse, deals
 * BaseDamage to the player and then ends the turn. Damage and health come from the current epoch
 * settings at Start, and later from rage through SetRageDamage. Being hit plays a DOTween
 * punch-and-flash, and PlayMonsterVictory stops further turns and plays an eating animation chosen
 * by the player's form.
 */
using DG.Tweening;
using Cinemachine;
using System.Collections;
using UnityEngine;

public class Enemy : CombatEntity
{
    public enum AttackType { Normal, Critical }
    
    [Header("Настройки ИИ")]
    [SerializeField] private float _actionDelay = 1f;

    [Header("Визуал при получении урона")]
    [SerializeField] private SpriteRenderer _spriteRenderer; 
    [SerializeField] private float _animationDuration = 0.15f;
    [SerializeField] private Vector3 _punchScale = new Vector3(0.2f, 0.2f, 0f);

    [Header("Тряска камеры (Cinemachine)")]
    [SerializeField] private CinemachineImpulseSource _impulseSource;
    [SerializeField] private float _lightShakeForce = 0.5f;
    [SerializeField] private float _heavyShakeForce = 1.5f;
    
    private PlayerAttack _player; 
    /// <summary>
    /// Intent depends only on current damage: 4 or less is Normal and 5 or more is Critical, so any
    /// damage change must refresh the intent display.
    /// </summary>
    public AttackType CurrentAttackType => BaseDamage <= 4 ? AttackType.Normal : AttackType.Critical;
    public event System.Action OnIntentChanged;

    [SerializeField] private Animator _animator;
    private bool _isCelebratingVictory = false;

    protected override void Awake()
    {
        base.Awake(); 
        
        // Forced to false, overriding any inspector value, so the enemy counts on the enemy side
        // of the win check.
        IsPlayerControlled = false;
        if (string.IsNullOrEmpty(EntityName))
        {
            EntityName = "Дракон";
        }
    }

    protected override void Start()
    {
        base.Start();
        // Takes the first PlayerAttack in the scene as the attack target.
        _player = FindObjectOfType<PlayerAttack>();
        
        if (ScaleUpgradeManager.Instance != null)
        {
            EpochSettings settings = ScaleUpgradeManager.Instance.GetCurrentEpochSettings();
            SetRageDamage(settings.dragonBaseDamage);
            SetEpochHealth(settings.dragonMaxHealth);
        }
        
        if (_turnManager != null)
        {
            // Removed again in OnDestroy so the TurnManager does not call back into a destroyed
            // enemy.
            _turnManager.OnRoundStarted.AddListener(AnnounceIntent);
        }
    } 
    
    private void SetEpochHealth(int newMaxHealth)
    {
        _maxHealth = newMaxHealth;
        _health = newMaxHealth;
        UpdateHealthUI();
    }

    private void AnnounceIntent()
    {
        // Skipped once dead or celebrating, so no intent is shown for an enemy that will not act.
        if (IsDead || _isCelebratingVictory) return; 
        
        Debug.Log($"[{EntityName}] планирует атаку. Урон: {BaseDamage} (Тип: {CurrentAttackType})");
        OnIntentChanged?.Invoke();
    }
    
    // =========================================================
    // ХОД
    // =========================================================
    public override void StartTurn()
    {
        if (IsDead || _isCelebratingVictory) return;
        base.StartTurn();
        
        // The turn stays open until the coroutine calls EndTurn; the TurnManager is not told to
        // move on before then.
        StartCoroutine(ExecuteIntentRoutine());
    }
    
    // Корутина, которая держит врага в состоянии "ходит" пока играет анимация
    private IEnumerator ExecuteIntentRoutine()
    {
        yield return new WaitForSeconds(_actionDelay); 
        
        // Если в процессе задержки нас убили, прерываемся
        if (_player == null || IsDead || _isCelebratingVictory) yield break;
            
        // =========================================================
        // ВЫПОЛНЕНИЕ ВИЗУАЛЬНОЙ АТАКИ И УРОНА
        // =========================================================
        if (CurrentAttackType == AttackType.Critical)
        {
            _animator.Play("strong_attack");
            
            // The shake and the damage land 0.3 s after the animation starts.
            yield return new WaitForSeconds(0.3f); 
            
            if (_impulseSource != null) _impulseSource.GenerateImpulseWithForce(_heavyShakeForce);
        }
        else
        {
            _animator.Play("attack");
            
            yield return new WaitForSeconds(0.3f);
            
            if (_impulseSource != null) _impulseSource.GenerateImpulseWithForce(_lightShakeForce);
        }
        
        // Going through DealDamage runs both the player's OnBeforeTakeDamage modifiers and this
        // enemy's OnAfterDealDamage listeners.
        DealDamage(_player, BaseDamage);
        
        // Если урон добил игрока во время анимации — выходим
        if (_isCelebratingVictory) yield break;

        // =========================================================
        // ЗАВЕРШЕНИЕ ХОДА (Только после окончания анимации)
        // =========================================================
        // 1 секунда покоя (пока проигрывается anim_idle) перед концом хода
        yield return new WaitForSeconds(1f); 
        
        EndTurn(); 
    }

    public void SetRageDamage(int newBaseDamage) 
    { 
        _baseDamage = newBaseDamage; 
        NotifyDamageChanged(_baseDamage); 
        // Also raises OnIntentChanged because CurrentAttackType is derived from BaseDamage.
        OnIntentChanged?.Invoke(); 
    }

    public override int TakeDamage(int damage)
    {
        // Вызываем базовый метод (он возвращает реальный урон после блока)
        int actualDamage = base.TakeDamage(damage);
        
        // Hurt visuals play only for a survivor that took more than 0 damage; the death animation
        // is handled below.
        if (_health > 0 && actualDamage > 0)
        {
            // Анимация урона только если урон значительный
            if (actualDamage > 4 && _animator != null) _animator.Play("damage");
            
            if (_spriteRenderer != null)
            {
                // Completes the sequence of an earlier hit, so the punch starts from the scale it
                // ended on.
                transform.DOKill(true);
                
                _spriteRenderer.DOKill(true);
                
                Sequence seq = DOTween.Sequence().SetTarget(transform);
                // The punch lasts twice as long as the flash: red over _animationDuration, then
                // white over the next _animationDuration, for example 0.15 s each within a 0.3 s
                // punch.
                seq.Append(transform.DOPunchScale(-_punchScale, _animationDuration * 2f, 5, 0.1f));
                seq.Join(_spriteRenderer.DOColor(Color.red, _animationDuration));
                
                // Возвращаем стандартный цвет спрайту
                seq.Append(_spriteRenderer.DOColor(Color.white, _animationDuration)); 
                
                seq.Play();
            }
        }
        else if (_health <= 0 && actualDamage > 0) // Умер от урона
        {
            // Plays only for the hit that took health to zero; later hits return 0 and play
            // nothing.
            if (_animator != null) _animator.Play("dead");
        }
        
        return actualDamage; // Возвращаем реальный
    }

    public void PlayMonsterVictory(DragonhoodState playerForm, float delay)
    {
        // Set immediately so an attack coroutine already running stops before ending its turn, and
        // no new turn or intent starts.
        _isCelebratingVictory = true;
        StartCoroutine(MonsterVictoryRoutine(playerForm, delay));
    }
    
    private IEnumerator MonsterVictoryRoutine(DragonhoodState playerForm, float delay)
    {
        yield return new WaitForSeconds(delay);
        
        if (_animator != null)
        {
            // Монстр играет нужную анимацию, вызывая смену фона камерой
            if (playerForm == DragonhoodState.Human)
            {
                // Only Human and Beast have eating animations; any other form leaves the animator
                // unchanged.
                _animator.Play("eating_knight");
            }
            else if (playerForm == DragonhoodState.Beast)
            {
                _animator.Play("eating_beast");
            }
        }
    }

    private void OnDestroy()
    {
        if (_turnManager != null)
        {
            _turnManager.OnRoundStarted.RemoveListener(AnnounceIntent);
        }
    }
    
    public void SetVisuals(Animator currentAnimator, SpriteRenderer currentSprite)
    {
        // Called by EnemyVisualManager in its Awake, so attacks and hit effects use whichever
        // visual is active.
        _animator = currentAnimator;
        _spriteRenderer = currentSprite;
    }
    
    public void SetHoverState(bool isHovered)
    {
        if (_animator != null)
        {
            _animator.SetBool("isHovered", isHovered);
        }
    }
}
