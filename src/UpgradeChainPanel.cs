/*
 * Manages one character's chain of child UpgradeButtonUI buttons, backed by ScaleUpgradeManager.
 * Start pairs the child buttons with that character's upgrade list by index, hides the surplus,
 * and colours each one from the current level. A button click returns through
 * OnUpgradeButtonClicked, which attempts the purchase and recolours on success. Hover info is
 * written into infoText rather than a tooltip.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class UpgradeChainPanel : MonoBehaviour
{
    [Header("Настройки")]
    [Tooltip("Для какого персонажа эта цепочка?")]
    public CharacterType characterType;

    [Header("UI Элементы")]
    [Tooltip("Текстовое поле на сцене, где будет писаться инфа о способности")]
    public TextMeshProUGUI infoText; // <-- ВОТ СЮДА ПЕРЕТАЩИТЬ ТЕКСТ В ИНСПЕКТОРЕ

    private UpgradeButtonUI[] buttons;
    private List<UpgradeNode> chainData;

    void Start()
    {
        if (infoText != null) infoText.text = ""; // В начале текст пустой

        // Buttons come back in hierarchy order, so button i maps to chainData[i].
        buttons = GetComponentsInChildren<UpgradeButtonUI>();

        // Every type other than Knight reads the dragon list.
        if (characterType == CharacterType.Knight)
        {
            chainData = ScaleUpgradeManager.Instance.knightUpgrades;
        }
        else
        {
            chainData = ScaleUpgradeManager.Instance.dragonUpgrades;
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            // For example, with 5 buttons and 3 nodes, buttons 3 and 4 are deactivated.
            if (i < chainData.Count)
            {
                // Кнопка получает не только данные, но и ссылку на эту панель
                buttons[i].Setup(chainData[i], this);
            }
            else
            {
                buttons[i].gameObject.SetActive(false);
            }
        }

        RefreshVisuals();
    }

    public void OnUpgradeButtonClicked()
    {
        // A failed purchase leaves both the colours and the info text unchanged.
        if (ScaleUpgradeManager.Instance.TryBuyNextUpgrade(characterType))
        {
            RefreshVisuals();
            HideUpgradeInfo(); // Просто стираем текст, когда купили, чтобы он не висел "синим"
        }
    }

    private void RefreshVisuals()
    {
        // The level counts the upgrades already bought, so it doubles as the index of the next
        // one.
        int currentLevel = (characterType == CharacterType.Knight)
            ? ScaleUpgradeManager.Instance.KnightCurrentLevel
            : ScaleUpgradeManager.Instance.DragonCurrentLevel;

        for (int i = 0; i < buttons.Length; i++)
        {
            if (!buttons[i].gameObject.activeSelf) continue;

            // With level 2, buttons 0 and 1 show Bought, button 2 shows Available, and the rest
            // are Locked. Once level equals the chain length, every button shows Bought.
            if (i < currentLevel)
            {
                buttons[i].SetState(UpgradeButtonState.Bought);
            }
            else if (i == currentLevel)
            {
                buttons[i].SetState(UpgradeButtonState.Available);
            }
            else
            {
                buttons[i].SetState(UpgradeButtonState.Locked);
            }
        }
    }

    // Управляют обычным UI-текстом вместо всплывающего тултипа
    public void ShowUpgradeInfo(UpgradeNode node, bool isBought)
    {
        if (infoText == null || node == null) return;

        // Any cost of 0 or below is shown as free.
        string statusText = isBought ? "Уже куплено" : (node.cost > 0 ? $"Стоимость: {node.cost}" : "Бесплатно");

        // TextMeshPro rich-text tags render the name in bold and the status in italics.
        infoText.text = $"<b>{node.upgradeName}</b>\n\n" +
                        $"{node.description}\n\n" +
                        $"<i>{statusText}</i>";
    }

    public void HideUpgradeInfo()
    {
        if (infoText == null) return;
        infoText.text = ""; // Очищаем текст, если мышка ушла с кнопки
    }
}
