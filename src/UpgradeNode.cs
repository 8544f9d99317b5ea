/*
 * Serializable data for one upgrade with a cost: its type, value, and a signed dragonhood
 * modifier, where 0 means no effect.
 */
using UnityEngine;

[System.Serializable]
public class UpgradeNode
{
    public string upgradeName;
    [TextArea(2, 4)] public string description;
    public UpgradeType upgradeType;
    public float value;
    public int cost;

    [Header("Влияние на Драконистость")]
    [Tooltip("Сколько очков добавляет (+) или отнимает (-). Оставьте 0, если не влияет.")]
    public int dragonhoodModifier;
}
