/*
 * Sends a mouse click on this object to the scene manager, tagged with its character.
 */
using UnityEngine;

public class ObjectClicker : MonoBehaviour
{
    [Tooltip("Кто этот объект: Дракон или Рыцарь?")]
    public CharacterType character;

    private void OnMouseDown()
    {
        _GameSceneManager.Instance.OnCharacterClicked(character);
    }
}
