/*
 * Rebuilds the attack scale's stats from the upgrades bought for currentFighter. ApplyUpgrades
 * first restores the AttackScaleUI base stats. It then walks the first N nodes of that fighter's
 * list in ScaleUpgradeManager, where N is the bought level, applying crit changes. Finally it
 * switches the rage zone on or off.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AttackScaleUI))]
public class ScaleUpgradeApplier : MonoBehaviour {
    public CharacterType currentFighter;
    private AttackScaleUI _attackScaleUI;

    private void Awake() {
        _attackScaleUI = GetComponent<AttackScaleUI>();
    }

    public void ApplyUpgrades() {
        // Resetting first keeps repeated calls from stacking bonuses; without the manager the
        // scale stays at base stats.
        ResetToDefaultStats();

        if (ScaleUpgradeManager.Instance == null) {
            Debug.LogWarning("Менеджер прокачки не найден. Используются базовые статы шкалы.");
            return;
        }

        List<UpgradeNode> upgradesToApply;
        int purchasedCount;

        // Any value other than Knight uses the dragon list and level.
        if (currentFighter == CharacterType.Knight) {
            upgradesToApply = ScaleUpgradeManager.Instance.knightUpgrades;
            purchasedCount = ScaleUpgradeManager.Instance.KnightCurrentLevel;
        } else {
            upgradesToApply = ScaleUpgradeManager.Instance.dragonUpgrades;
            purchasedCount = ScaleUpgradeManager.Instance.DragonCurrentLevel;
        }
        
        Debug.Log($"Применяем {purchasedCount} апгрейдов для {currentFighter}");

        bool isRageUnlocked = false;

        // Purchases go in order, so a level of 3 means nodes 0, 1 and 2 are bought.
        for (int i = 0; i < purchasedCount; i++) {
            UpgradeNode node = upgradesToApply[i];
            Debug.Log($"-- Апгрейд #{i + 1} ({node.upgradeName}): Тип={node.upgradeType}, Значение={node.value}");

            switch (node.upgradeType) {
                case UpgradeType.CritDamageIncrease:
                    _attackScaleUI.AdjustCritDamage(node.value);
                    break;
                case UpgradeType.CritZoneExpand:
                    // This only warns; a value such as 5 is still applied as given.
                    if (Mathf.Abs(node.value) >= 1f) {
                        Debug.LogWarning($"Возможно, неверное значение для CritZoneExpand: {node.value}. Ожидается значение от 0.0 до 1.0 (например, 0.05 для 5%).");
                    }
                    _attackScaleUI.AdjustCritZoneSize(node.value);
                    break;
                case UpgradeType.UnlockRageReset:
                    isRageUnlocked = true;
                    break;
            }
        }
        _attackScaleUI.SetRageZoneActive(isRageUnlocked);
    }
    
    private void ResetToDefaultStats() {
        if (_attackScaleUI != null) {
            _attackScaleUI.ResetStatsToBase();
        }
    }
}
