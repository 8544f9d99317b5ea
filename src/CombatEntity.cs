/*
 * Holds a combatant's health, damage values and block fraction, and exposes events that abilities
 * and UI hook into. Incoming hits pass through the OnBeforeTakeDamage modifiers, then
 * ApplyDefenses, then are clamped and subtracted. A hit that reaches zero health marks the entity
 * dead and reports it to the TurnManager. DealDamage forwards the damage a target actually took to
 * OnAfterDealDamage, and boosts are applied once, refilling health to the new maximum.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Passed by ref so each subscriber can rewrite the damage; with several subscribers, each sees the
/// value left by the previous one.
/// </summary>
public delegate void RefIntModifier(ref int value);

public class CombatEntity : MonoBehaviour
{
    [Header("Здоровье")]
    [SerializeField] protected int _maxHealth = 100;
    
    [Header("Урон")]
    [SerializeField] protected int _baseDamage = 25; 
    [SerializeField] protected int _heavyDamage = 45;
    [Tooltip("Какую долю урона поглощает блок (0.5 = 50%)")]
    [SerializeField] protected float _baseBlockMitigation = 0.5f;
    
    [SerializeField] protected TurnManager _turnManager;

    [field: SerializeField] public string EntityName { get; protected set; } 
    [field: SerializeField] public int Initiative { get; set; }
    [field: SerializeField] public bool IsPlayerControlled { get; protected set; }
    protected int _health;

    public event Action<int, int> OnHealthChanged;
    public event Action<int> OnDamageChanged;
    public event RefIntModifier OnBeforeTakeDamage;
    public event Action<int> OnAfterDealDamage;
    
    // Действия (Модификаторы)
    public float BlockMitigation { get; set; }
    
    public int BaseDamage => _baseDamage;
    public int HeavyDamage => _heavyDamage;
    public int Health => _health;
    public bool IsDead { get; protected set; } = false;

    protected virtual void Awake()
    {
        _health = _maxHealth;
        BlockMitigation = _baseBlockMitigation;
        IsDead = false;
    }

    protected virtual void Start()
    {
        if (_turnManager == null) 
        {
            // Falls back to the TurnManager on the object tagged battleManager; without one,
            // deaths and turn ends are not reported.
            _turnManager = GameObject.FindWithTag("battleManager")?.GetComponent<TurnManager>();
        }
        
        // Pushes the initial health and damage values to any current listeners.
        UpdateHealthUI();
        NotifyDamageChanged(_baseDamage);
    }
    
    public virtual void StartTurn() { }

    // =========================================================
    // ДЕЙСТВИЯ (Натиск / Защита)
    // =========================================================

    // Физическая атака
    public void DealDamage(CombatEntity target, int damage)
    {
        // Получаем ТОЧНОЕ количество урона, которое дошло до цели
        int finalDamageDealt = target.TakeDamage(damage);
        
        // Передаем это число для вампиризма, шипов и других активных способностей
        if (finalDamageDealt > 0)
        {
            OnAfterDealDamage?.Invoke(finalDamageDealt);
        }
    }

    // Пассивная физическая защита (Броня/Блок)
    public virtual int TakeDamage(int damage)
    {
        // Returns 0 for a dead target, so DealDamage fires no after-damage event.
        if (IsDead) return 0; // Ранний выход, если уже умер

        OnBeforeTakeDamage?.Invoke(ref damage);
        damage = ApplyDefenses(damage);
        
        // Negative results from modifiers are clamped to 0. The returned value is not capped by
        // remaining health: 25 damage at 10 health leaves 0 health and returns 25.
        damage = Mathf.Max(0, damage);
        _health = Mathf.Max(0, _health - damage);
        
        UpdateHealthUI();

        // IsDead is set before Die, so any hit arriving during death handling returns early.
        if (_health <= 0 && !IsDead) 
        {
            IsDead = true;
            Die();
        }
        
        return damage; // <-- Возвращаем реальный урон
    }

    protected virtual int ApplyDefenses(int damage) { return damage; }

    // Исцеление (дфя вампиризма)
    public virtual void Heal(int amount)
    {
        // Dead entities and non-positive amounts are ignored, and the result never exceeds
        // _maxHealth: 95 + 10 with a max of 100 gives 100.
        if (IsDead || amount <= 0) return;

        _health = Mathf.Min(_maxHealth, _health + amount);
        UpdateHealthUI();

        Debug.Log($"[{EntityName}] исцелен на {amount}. Текущее здоровье: {_health}");
    }

    // =========================================================
    // МАГИЯ (Прокачка и Бусты)
    // =========================================================
    
    public void ApplyFinalBoosts(StatBoosts totalBoosts)
    {
        _maxHealth += totalBoosts.MaxHealthBonus;
        // Health is refilled to the boosted maximum, discarding any damage already taken.
        _health = _maxHealth; 

        _baseDamage += totalBoosts.BaseDamageBonus;
        _heavyDamage += totalBoosts.HeavyDamageBonus;
        
        // Mitigation is floored at 0: 0.5 with three -0.20 claws penalties gives -0.1, which is
        // stored as 0.
        BlockMitigation = Mathf.Max(0f, BlockMitigation + totalBoosts.BlockMitigationBonus);

        Debug.Log($"[{EntityName}] Бусты применены! ХП: {_maxHealth}, Урон: {_baseDamage}, Блок: {BlockMitigation * 100f}%");
        
        UpdateHealthUI();
        NotifyDamageChanged(_baseDamage);
    }

    // =========================================================
    // ВНУТРЕННЯЯ КУХНЯ (Вызов событий и смерть)
    // =========================================================

    protected void NotifyDamageChanged(int newDamage)
    {
        OnDamageChanged?.Invoke(newDamage);
    }

    protected void UpdateHealthUI()
    {
        OnHealthChanged?.Invoke(_health, _maxHealth);
    }

    protected virtual void Die()
    {
        if (_turnManager != null)
        {
            _turnManager.HandleEntityDeath(this);
        }
    }
    
    protected void EndTurn()
    {
        if (_turnManager != null) 
        {
            _turnManager.FinishCurrentTurn(); 
        }
    }
}
