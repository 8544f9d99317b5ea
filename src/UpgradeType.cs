/// <summary>
/// Upgrades that can be bought.
/// </summary>
public enum UpgradeType
{
    /// <summary>
    /// Unity stores enum fields as integers, so renumbering changes saved references; append new
    /// members instead.
    /// </summary>
    CritDamageIncrease   = 0,
    CritZoneExpand       = 1,
    UnlockRageReset      = 2,
    NormalDamageIncrease = 3,
    UnlockSequentialMode = 4,
    UnlockDragonScale    = 5,
    UnlockCritCombo      = 6,
}
