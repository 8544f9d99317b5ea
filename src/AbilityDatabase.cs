/*
 * Holds the list of ability assets and draws random subsets from it with no repeats.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// База данных способностей. Хранит список всех доступных способностей в игре.
/// </summary>
[CreateAssetMenu(fileName = "Ability Database", menuName = "Abilities/Ability Database")]
public class AbilityDatabase : ScriptableObject
{
    public List<AbilityDefinition> allAbilities;

    /// <summary>
    /// Draws from a copy, so allAbilities is untouched. Random.Range excludes its upper bound, so
    /// every index is valid. Example: with 5 abilities, count 3 gives 3 distinct ones, and count 7
    /// returns all 5 in list order. A count of zero or less returns an empty list.
    /// </summary>
    public List<AbilityDefinition> GetRandomAbilities(int count)
    {
        if (count > allAbilities.Count)
        {
            Debug.LogWarning("Запрошено больше способностей, чем есть в базе! Возвращаю все.");
            return new List<AbilityDefinition>(allAbilities);
        }

        List<AbilityDefinition> selectedAbilities = new List<AbilityDefinition>();
        List<AbilityDefinition> availableAbilities = new List<AbilityDefinition>(allAbilities);

        for (int i = 0; i < count; i++)
        {
            int randomIndex = Random.Range(0, availableAbilities.Count);
            selectedAbilities.Add(availableAbilities[randomIndex]);
            availableAbilities.RemoveAt(randomIndex); // Убираем, чтобы не выпало дубликатов
        }

        return selectedAbilities;
    }
}
