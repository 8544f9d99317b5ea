/*
 * Cuts each incoming hit before ApplyDefenses by multiplying it by 1 − _defenseMultiplier and
 * rounding; with 0.90, 30 damage becomes 3.
 */
using UnityEngine;

public class ScalesAbility : AbilityBase
{
    [SerializeField] private float _defenseMultiplier = 0.90f;

    protected override void SubscribeToEvents()
    {
        Owner.OnBeforeTakeDamage += HandleIncomingDamage;
    }

    protected override void UnsubscribeFromEvents()
    {
        Owner.OnBeforeTakeDamage -= HandleIncomingDamage;
    }

    private void HandleIncomingDamage(ref int damage)
    {
        float multiplier = 1f - _defenseMultiplier;
        damage = Mathf.RoundToInt(damage * multiplier);
    }
}
