/*
 * Adds one ability component to the object tagged Player for each entry in the inventory's active
 * loadout, using the type of the AbilityBase found on that entry's prefab.
 */
using UnityEngine;

public class PlayerLoadoutApplier : MonoBehaviour
{
    [SerializeField] private PlayerAbilityInventory playerInventory;

    /// <summary>
    /// Добавляет компоненты выбранных способностей на игрока перед началом боя.
    /// </summary>
    public void ApplyLoadoutToPlayer()
    {
        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
        
        if (playerObject == null)
        {
            Debug.LogError("Не найден объект игрока с тегом 'Player'!");
            return;
        }

        Debug.Log("--- Применение активных способностей игрока ---");
        
        // Entries with no prefab or no AbilityBase are skipped with a warning; the rest are still
        // added.
        foreach (var ability in playerInventory.activeLoadout)
        {
            if (ability.abilityPrefab == null)
            {
                Debug.LogWarning($"У способности '{ability.displayName}' не назначен префаб!");
                continue;
            }

            AbilityBase prefabComponent = ability.abilityPrefab.GetComponent<AbilityBase>();

            if (prefabComponent == null)
            {
                Debug.LogWarning($"На префабе способности '{ability.displayName}' не найден компонент, унаследованный от AbilityBase!");
                continue;
            }
            
            System.Type abilityType = prefabComponent.GetType();
            
            // AddComponent creates a new component of that type with its class defaults, so
            // inspector values set on the prefab are not carried over. A type listed twice is
            // added twice.
            if (playerObject.AddComponent(abilityType) != null)
            {
                Debug.Log($"На игрока добавлена способность: {ability.displayName}");
            }
        }
    }
}
