/*
 * Represents one button in an upgrade chain. UpgradeChainPanel first calls Setup to give it its
 * node and the panel, then SetState to colour it. currentState holds the base state, so a hover
 * highlight can always be undone by reapplying it. Pointer events forward hover info to the panel,
 * and a click on an Available button asks the panel to buy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UpgradeButtonUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [Header("Цвета состояний")]
    [SerializeField] private Color lockedColor = Color.gray;
    [SerializeField] private Color availableColor = Color.white;
    [SerializeField] private Color boughtColor = Color.yellow;
    [SerializeField] private Color hoverColor = new Color(0.8f, 1f, 0.8f);

    private Image buttonImage;
    private UpgradeNode myNode; // Ссылка на данные прокачки
    private UpgradeButtonState currentState;
    private UpgradeChainPanel parentPanel; // Ссылка на родительскую панель

    void Awake()
    {
        // Awake runs before the panel's Start, so the image exists by the time SetState is first
        // called.
        buttonImage = GetComponent<Image>();
    }

    // Метод, чтобы панель передала этой кнопке её данные и себя
    public void Setup(UpgradeNode node, UpgradeChainPanel panel)
    {
        myNode = node;
        parentPanel = panel;
    }

    // Принимаем состояние и красим
    public void SetState(UpgradeButtonState state)
    {
        currentState = state;
        // A state with no case here leaves the previous colour in place.
        switch (currentState)
        {
            case UpgradeButtonState.Locked:
                buttonImage.color = lockedColor;
                break;
            case UpgradeButtonState.Available:
                buttonImage.color = availableColor;
                break;
            case UpgradeButtonState.Bought:
                buttonImage.color = boughtColor;
                break;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Подсветка при наведении
        if (currentState != UpgradeButtonState.Locked)
        {
            // Locked buttons get no highlight, but they still send their info below.
            buttonImage.color = hoverColor;
        }

        // Отправляем инфу родителю
        if (myNode != null && parentPanel != null)
        {
            // The bought flag makes the panel show "already bought" instead of the cost.
            parentPanel.ShowUpgradeInfo(myNode, currentState == UpgradeButtonState.Bought);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Reapplying the stored state restores the base colour after the hover highlight.
        SetState(currentState);

        if (parentPanel != null)
        {
            parentPanel.HideUpgradeInfo();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Вызываем покупку только если это доступный апгрейд
        if (currentState == UpgradeButtonState.Available)
        {
            // No node is passed. The panel buys the character's next level, which matches this
            // button because only the button at index == level is Available.
            parentPanel.OnUpgradeButtonClicked();
        }
    }
}
