/*
 * Base for abilities on a CombatEntity's GameObject: subclasses either return stat boosts from
 * GetBoosts or hook the owner's events, which are subscribed on enable and unsubscribed on disable
 * only when an owner was found.
 */
using UnityEngine;

public abstract class AbilityBase : MonoBehaviour
{
    protected CombatEntity Owner { get; private set; } 

    protected virtual void Awake()
    {
        Owner = GetComponent<CombatEntity>();
    }

    protected virtual void OnEnable()
    {
        if (Owner == null) return;

        SubscribeToEvents();
    }

    protected virtual void OnDisable()
    {
        if (Owner == null) return;

        UnsubscribeFromEvents();
    }

    public virtual StatBoosts GetBoosts()
    {
        return new StatBoosts(); // Возвращаем 0 "пустых" бонусов
    }

    protected virtual void SubscribeToEvents() { }
    protected virtual void UnsubscribeFromEvents() { }
}
