/*
 * Heals the owner by a floored fraction of each hit it lands, as reported by DealDamage. With
 * 0.10, 25 damage heals 2 and 9 damage heals nothing.
 */
using UnityEngine;

public class VampirismAbility : AbilityBase
{
    [SerializeField] private float _lifestealPercent = 0.10f;

    protected override void SubscribeToEvents()
    {
        Owner.OnAfterDealDamage += HandleDamageDealt;
    }

    protected override void UnsubscribeFromEvents()
    {
        Owner.OnAfterDealDamage -= HandleDamageDealt;
    }

    private void HandleDamageDealt(int damageDealt)
    {
        int healAmount = Mathf.FloorToInt(damageDealt * _lifestealPercent);

        if (healAmount > 0)
        {
            Owner.Heal(healAmount);
            Debug.Log($"[{Owner.EntityName}] 'Вампиризм' восстановил {healAmount} ХП!");
        }
    }
}
