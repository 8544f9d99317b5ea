/*
 * Stores, as a ScriptableObject asset, the abilities the player has unlocked and those chosen for
 * the current fight.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Player Ability Inventory",
    menuName = "Abilities/Player Inventory")]
public class PlayerAbilityInventory : ScriptableObject {
    [Header("Все способности, которые игрок открыл")]
    public List<AbilityDefinition> unlockedAbilities;

    [Header("Способности, выбранные для текущего боя")]
    public List<AbilityDefinition> activeLoadout;

    public void AddUnlockedAbility(AbilityDefinition newAbility) {
        // Duplicates are ignored, so an already unlocked ability changes nothing and logs nothing.
        if (!unlockedAbilities.Contains(newAbility)) {
            unlockedAbilities.Add(newAbility);
            Debug.Log($"<color=cyan>Способность '{newAbility.displayName}' добавлена в инвентарь!</color>");

            string abilityNames = string.Join(", ", unlockedAbilities.Select(a => a.displayName));
            Debug.Log($"<color=cyan>Текущий инвентарь: [{abilityNames}]</color>");
        }
    }

    public void SetActiveLoadout(List<AbilityDefinition> selectedAbilities) {
        // Replaces rather than merges, so the loadout ends up equal to the passed list.
        activeLoadout.Clear();
        activeLoadout.AddRange(selectedAbilities);
    }

    public void Reset() {
        unlockedAbilities.Clear();
        activeLoadout.Clear();
    }
}
