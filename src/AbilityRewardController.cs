/*
 * Offers random abilities as reward cards and records the player's pick. Awake collects the card
 * slots once, and Start fills them through ShowNewRewards. SelectAbility adds the chosen ability
 * to the shared inventory asset and hides this whole panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityRewardController : MonoBehaviour {
    [Header("Ссылки на данные")] [SerializeField]
    private AbilityDatabase abilityDatabase;

    [SerializeField] private PlayerAbilityInventory playerInventory;

    [Header("UI Элементы")] [Tooltip("Родительский объект, в котором лежат все карточки-слоты для способностей")] [SerializeField]
    private Transform slotsParent;
    
    private List<AbilityCardUI> _abilityCardSlots = new List<AbilityCardUI>();
    private List<AbilityDefinition> _currentChoices;

    private void Awake() {
        if (slotsParent == null) return;
        // Passing true also finds inactive slots, so cards hidden in an earlier round are still
        // collected.
        _abilityCardSlots.AddRange(slotsParent.GetComponentsInChildren<AbilityCardUI>(true));
    }
    
    private void Start() {
        ShowNewRewards();
    }
    
    public void ShowNewRewards() {
        if (_abilityCardSlots.Count == 0) return;

        // Asks for one ability per slot; if fewer come back, e.g. 2 for 3 slots, the third slot is
        // hidden.
        _currentChoices = abilityDatabase.GetRandomAbilities(_abilityCardSlots.Count);
        
        for (int i = 0; i < _abilityCardSlots.Count; i++) {
            if (i < _currentChoices.Count) {
                _abilityCardSlots[i].Setup(_currentChoices[i]);
                _abilityCardSlots[i].gameObject.SetActive(true);
            } else {
                _abilityCardSlots[i].gameObject.SetActive(false);
            }
        }
    }
    
    public void SelectAbility(AbilityDefinition chosenAbility) {
        Debug.Log("Игрок выбрал способность: " + chosenAbility.displayName);
        playerInventory.AddUnlockedAbility(chosenAbility);
        gameObject.SetActive(false);
    }
}
