/*
 * Sums the StatBoosts from every AbilityBase component on each combatant and applies the total
 * once through ApplyFinalBoosts. StatBoosts is a field-wise sum whose default value adds nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BoosterManager
{
    public static void CalculateAndApplyBoosters(IEnumerable<CombatEntity> allEntitiesInBattle)
    {
        foreach (var entity in allEntitiesInBattle)
        {
            ApplyBoostersToEntity(entity);
        }
    }

    private static void ApplyBoostersToEntity(CombatEntity entity)
    {
        // GetComponents also returns disabled components, so their boosts count too.
        var abilities = entity.GetComponents<AbilityBase>();
        StatBoosts totalBoosts = new StatBoosts();

        foreach (var ability in abilities)
        {
            totalBoosts += ability.GetBoosts();
        }
        
        entity.ApplyFinalBoosts(totalBoosts);
    }
}

[System.Serializable]
public struct StatBoosts
{
    public int MaxHealthBonus;
    public int BaseDamageBonus;
    public int HeavyDamageBonus;
    public float BlockMitigationBonus;

    // Перегрузка оператора для удобного сложения бустов
    public static StatBoosts operator +(StatBoosts a, StatBoosts b)
    {
        // Each field is added separately; for example, two claws boosts of +3 damage and -0.20
        // block give +6 damage and -0.40 block.
        return new StatBoosts
        {
            MaxHealthBonus = a.MaxHealthBonus + b.MaxHealthBonus,
            BaseDamageBonus = a.BaseDamageBonus + b.BaseDamageBonus,
            HeavyDamageBonus = a.HeavyDamageBonus + b.HeavyDamageBonus,
            BlockMitigationBonus = a.BlockMitigationBonus + b.BlockMitigationBonus
        };
    }
}
