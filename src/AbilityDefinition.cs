/*
 * Data asset describing one ability: the name, description and icon that a card displays, plus a
 * prefab reference that this code only stores and never reads.
 */
using UnityEngine;

/// <summary>
/// ScriptableObject, определяющий способность.
/// </summary>
[CreateAssetMenu(fileName = "New Ability Definition", menuName = "Abilities/Ability Definition")]
public class AbilityDefinition : ScriptableObject
{
    [Tooltip("Название, которое видит игрок")]
    public string displayName;

    [Tooltip("Описание для игрока")]
    [TextArea(3, 5)]
    public string description;

    [Tooltip("Иконка, которая будет отображаться в UI")]
    public Sprite icon;

    [Tooltip("Префаб с компонентом нужной способности (например, пустой GameObject с прикрепленным скриптом 'ExtraStrengthAbility')")]
    public GameObject abilityPrefab;
}
