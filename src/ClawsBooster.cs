/*
 * Passive ability whose boosts raise both base and heavy damage by _attackBonus and lower block
 * mitigation by _blockPenalty, which ApplyFinalBoosts floors at zero.
 */
using UnityEngine;

public class ClawsBooster : AbilityBase
{
    [SerializeField] private int _attackBonus = 3;
    [SerializeField] private float _blockPenalty = -0.20f;

    public override StatBoosts GetBoosts()
    {
        return new StatBoosts
        {
            BaseDamageBonus = _attackBonus, HeavyDamageBonus = _attackBonus, BlockMitigationBonus = _blockPenalty
        };
    }
}
