/*
 * Keeps persistent progression: upgrade points, each fighter's bought level, the epoch, unlock
 * flags and a dragonhood score. One instance survives scene loads. It loads its state from
 * PlayerPrefs in Awake and saves after each victory reward or purchase. RewardBattleVictory grants
 * points and advances the epoch, and TryBuyNextUpgrade spends points on a fighter's next node.
 * Both may shift dragonhood, which maps to Human, Beast or Dragon. Listeners hear of changes
 * through OnPointsChanged and OnDragonhoodChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EpochSettings {
    public string epochName = "Эпоха";
    public int baseRewardPoints = 1;

    [Tooltip("Базовый урон Дракона-врага в этой эпохе")]
    public int dragonBaseDamage = 3;
    
    [Tooltip("Максимальное здоровье Дракона-врага в этой эпохе")]
    public int dragonMaxHealth = 50;
}

[Serializable]
public class DragonhoodSettings {
    [Tooltip("Сколько очков нужно, чтобы стать Зверем")]
    public int pointsForBeast = 5;
    [Tooltip("Сколько очков нужно, чтобы стать полноценным Драконом")]
    public int pointsForDragon = 15;
    [Tooltip("Максимальное количество очков (предел шкалы)")]
    public int maxDragonPoints = 25;
}

public class ScaleUpgradeManager : MonoBehaviour {
    [Header("--- НАСТРОЙКИ ЭПОХ ---")]
    public List<EpochSettings> epochsConfig;

    [Header("--- НАСТРОЙКИ ДРАКОНИСТОСТИ ---")]
    public DragonhoodSettings dragonhoodConfig;

    [Header("--- ПРОКАЧКА: РЫЦАРЬ ---")]
    public List<UpgradeNode> knightUpgrades;

    [Header("--- ПРОКАЧКА: ДРАКОН ---")]
    public List<UpgradeNode> dragonUpgrades;

    /// <summary>
    /// Set by the first instance to wake; later copies destroy themselves in Awake.
    /// </summary>
    public static ScaleUpgradeManager Instance { get; private set; }
    public int KnightCurrentLevel { get; private set; }
    public int DragonCurrentLevel { get; private set; }
    /// <summary>
    /// A one-based epoch number that stays on the last epoch once it is cleared.
    /// </summary>
    public int CurrentEpoch { get; private set; } = 1;
    public int UpgradePoints { get; private set; }

    public event Action OnPointsChanged;
    public bool IsSequentialModeUnlocked { get; private set; }
    public bool IsDragonScaleUnlockedByUpgrade { get; private set; }

    public int CurrentDragonhoodPoints { get; private set; }

    /// <summary>
    /// The Dragon threshold is tested first; with thresholds 5 and 15, a score of 20 gives Dragon,
    /// 7 gives Beast and 3 gives Human.
    /// </summary>
    public DragonhoodState CurrentDragonState {
        get {
            if (CurrentDragonhoodPoints >= dragonhoodConfig.pointsForDragon) return DragonhoodState.Dragon;
            if (CurrentDragonhoodPoints >= dragonhoodConfig.pointsForBeast) return DragonhoodState.Beast;
            return DragonhoodState.Human;
        }
    }
    
    /// <summary>
    /// When true, RewardBattleVictory adds one extra point; ResetBattleTracking clears it.
    /// </summary>
    public bool EarnedCritBonusThisBattle { get; set; }

    public event Action<int, DragonhoodState> OnDragonhoodChanged;

    private void Awake() {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            LoadProgress();
        } else {
            Destroy(gameObject);
        }
    }

    private void LoadProgress() {
        KnightCurrentLevel = PlayerPrefs.GetInt("KnightScaleLevel", 0);
        DragonCurrentLevel = PlayerPrefs.GetInt("DragonScaleLevel", 0);
        CurrentEpoch = PlayerPrefs.GetInt("CurrentEpoch", 1);
        UpgradePoints = PlayerPrefs.GetInt("UpgradePoints", 0);
        IsSequentialModeUnlocked = PlayerPrefs.GetInt("SequentialModeUnlocked", 0) == 1;
        IsDragonScaleUnlockedByUpgrade = PlayerPrefs.GetInt("DragonScaleUnlocked", 0) == 1;
        CurrentDragonhoodPoints = PlayerPrefs.GetInt("DragonhoodPoints", 0);

        // A missing or empty epoch list becomes one default epoch, so GetCurrentEpochSettings has
        // an entry to return.
        if (epochsConfig == null || epochsConfig.Count == 0) {
            epochsConfig = new List<EpochSettings> { new EpochSettings() };
        }
    }

    private void SaveProgress() {
        PlayerPrefs.SetInt("KnightScaleLevel", KnightCurrentLevel);
        PlayerPrefs.SetInt("DragonScaleLevel", DragonCurrentLevel);
        PlayerPrefs.SetInt("CurrentEpoch", CurrentEpoch);
        PlayerPrefs.SetInt("UpgradePoints", UpgradePoints);
        PlayerPrefs.SetInt("SequentialModeUnlocked", IsSequentialModeUnlocked ? 1 : 0);
        PlayerPrefs.SetInt("DragonScaleUnlocked", IsDragonScaleUnlockedByUpgrade ? 1 : 0);
        PlayerPrefs.SetInt("DragonhoodPoints", CurrentDragonhoodPoints);
        PlayerPrefs.Save();
    }
    
    [ContextMenu("Сбросить сохранения")]
    public void ResetProgress() {
        // Deletes every PlayerPrefs key, reloads defaults and notifies dragonhood listeners;
        // OnPointsChanged is not raised here.
        PlayerPrefs.DeleteAll();
        LoadProgress();
        OnDragonhoodChanged?.Invoke(CurrentDragonhoodPoints, CurrentDragonState);
    }

    public EpochSettings GetCurrentEpochSettings() {
        // Clamping maps an out-of-range epoch to a valid entry; epoch 7 with 4 entries returns the
        // fourth.
        int epochIndex = Mathf.Clamp(CurrentEpoch - 1, 0, epochsConfig.Count - 1);
        return epochsConfig[epochIndex];
    }

    public void ResetBattleTracking() {
        EarnedCritBonusThisBattle = false;
    }

    /// <summary>
    /// Returns true for a win in the last epoch; points are still granted, but the epoch and
    /// dragonhood stay unchanged.
    /// </summary>
    public bool RewardBattleVictory() {
        int rewardForBattle = GetCurrentEpochSettings().baseRewardPoints;

        if (EarnedCritBonusThisBattle) {
            rewardForBattle += 1;
        }

        UpgradePoints += rewardForBattle;
        OnPointsChanged?.Invoke();

        bool isGameCompleted = false;

        // With 3 epochs, a win in epoch 2 moves to 3 and adds one dragonhood point.
        if (CurrentEpoch < epochsConfig.Count) {
            CurrentEpoch++;
            ModifyDragonhood(1);
        } else {
            isGameCompleted = true;
        }

        SaveProgress();
        return isGameCompleted;
    }

    /// <summary>
    /// Buys only the fighter's next node. It returns false with nothing changed when the list is
    /// used up, points fall short or the type is neither Knight nor Dragon.
    /// </summary>
    public bool TryBuyNextUpgrade(CharacterType character) {
        if (character == CharacterType.Knight) {
            if (KnightCurrentLevel < knightUpgrades.Count) {
                UpgradeNode nextUpgrade = knightUpgrades[KnightCurrentLevel];
                if (UpgradePoints >= nextUpgrade.cost) {
                    UpgradePoints -= nextUpgrade.cost;
                    OnPointsChanged?.Invoke();
                    KnightCurrentLevel++;
                    ApplySpecialUpgrades(nextUpgrade);
                    ModifyDragonhood(nextUpgrade.dragonhoodModifier);
                    SaveProgress();
                    return true;
                }
            }
        } else if (character == CharacterType.Dragon) {
            if (DragonCurrentLevel < dragonUpgrades.Count) {
                UpgradeNode nextUpgrade = dragonUpgrades[DragonCurrentLevel];
                if (UpgradePoints >= nextUpgrade.cost) {
                    UpgradePoints -= nextUpgrade.cost;
                    OnPointsChanged?.Invoke();
                    DragonCurrentLevel++;
                    ApplySpecialUpgrades(nextUpgrade);
                    ModifyDragonhood(nextUpgrade.dragonhoodModifier);
                    SaveProgress();
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Only sets unlock flags; crit stats are applied by ScaleUpgradeApplier from the bought level.
    /// </summary>
    private void ApplySpecialUpgrades(UpgradeNode node) {
        if (node.upgradeType == UpgradeType.UnlockSequentialMode) {
            IsSequentialModeUnlocked = true;
        }
        if (node.upgradeType == UpgradeType.UnlockDragonScale) {
            IsDragonScaleUnlockedByUpgrade = true;
        }
    }

    /// <summary>
    /// Clamps to 0..maxDragonPoints, so 24 + 3 with a cap of 25 gives 25. A zero change returns
    /// without logging or raising the event.
    /// </summary>
    private void ModifyDragonhood(int amount) {
        if (amount == 0) return;

        CurrentDragonhoodPoints += amount;
        if (CurrentDragonhoodPoints < 0) CurrentDragonhoodPoints = 0;
        if (CurrentDragonhoodPoints > dragonhoodConfig.maxDragonPoints) CurrentDragonhoodPoints = dragonhoodConfig.maxDragonPoints;

        Debug.Log($"Драконистость изменена. Текущее значение: {CurrentDragonhoodPoints} (Стадия: {CurrentDragonState})");
        OnDragonhoodChanged?.Invoke(CurrentDragonhoodPoints, CurrentDragonState);
    }
}
