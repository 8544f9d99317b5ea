/*
 * Keeps a flat damage bonus for the player's attacks. While enabled, each critical adds
 * bonusDamagePerCombo, and with resetOnMiss any other hit clears it. Whether it is enabled comes
 * from the knight upgrade path. PlayerAttack calls RegisterAttack first and then reads
 * CurrentComboBonus.
 */
using UnityEngine;
using System.Collections.Generic;
public class PlayerComboManager : MonoBehaviour
{
    [Header("Настройки Комбо")]
    [Tooltip("Включена ли система комбо (управляется апгрейдами)")]
    public bool isComboSystemEnabled = false;

    [Tooltip("На сколько увеличивается урон при Идеальном Крите")]
    public int bonusDamagePerCombo = 1;

    [Tooltip("Сбрасывать ли комбо, если удар не был Идеальным Критом?")]
    public bool resetOnMiss = true;

    private int _currentComboBonus = 0;

    public int CurrentComboBonus => _currentComboBonus;

    private void Start()
    {
        CheckForComboUpgrade();
    }

    public void CheckForComboUpgrade()
    {
        if (ScaleUpgradeManager.Instance == null) return;

        int currentLevel = ScaleUpgradeManager.Instance.KnightCurrentLevel;
        List<UpgradeNode> upgradesPath = ScaleUpgradeManager.Instance.knightUpgrades;

        bool hasComboUpgrade = false;
        // Only nodes already reached are scanned, so level 3 checks indices 0 to 2.
        for (int i = 0; i < currentLevel; i++)
        {
            if (upgradesPath[i].upgradeType == UpgradeType.UnlockCritCombo)
            {
                hasComboUpgrade = true;
                break;
            }
        }

        if (hasComboUpgrade)
        {
            EnableComboSystem();
        }
        else
        {
            // Disabling also clears the bonus, so none is left over.
            DisableComboSystem();
        }
    }

    public void EnableComboSystem()
    {
        isComboSystemEnabled = true;
    }

    public void DisableComboSystem()
    {
        isComboSystemEnabled = false;
        ResetCombo(); // Гарантированно обнуляем бонус при отключении
    }

    /// <summary>
    /// Регистрация атаки игрока. Вызывается из PlayerAttack ПОСЛЕ остановки шкалы.
    /// </summary>
    /// <param name="isPerfectCrit">Был ли удар критическим</param>
    public void RegisterAttack(bool isPerfectCrit)
    {
        // While disabled, the bonus stays unchanged.
        if (!isComboSystemEnabled) return;

        if (isPerfectCrit)
        {
            // Example: with 1 per combo, three criticals in a row give +3.
            _currentComboBonus += bonusDamagePerCombo;
            Debug.Log($"[Combo System] Идеальный крит! Комбо растет. Текущий бонус к урону: +{_currentComboBonus}");
        }
        else
        {
            // With resetOnMiss off, a non-critical hit keeps the current bonus.
            if (resetOnMiss)
            {
                ResetCombo();
                Debug.Log("[Combo System] Обычный удар. Комбо сброшено.");
            }
        }
    }

    public void ResetCombo()
    {
        _currentComboBonus = 0;
    }
}
