/*
 * Shows one ability as a clickable card. Setup stores the ability and fills in the text and icon,
 * and a button click raises OnCardSelected with the ability that Setup stored last. Awake fills
 * any unassigned references from child objects, so it must run before Setup.
 */
using TMPro;
using UltEvents;
using UnityEngine;
using UnityEngine.UI;

public class AbilityCardUI : MonoBehaviour
{
    [Tooltip("Текстовое поле для отображения названия и описания")]
    [SerializeField] private TextMeshProUGUI infoText;
    [SerializeField] private Image iconImage;
    [SerializeField] private Button selectButton;

    public AbilityDefinition CurrentAbility { get; private set; }

    [Header("UltEvents")]
    [Tooltip("Событие при нажатии на карточку")]
    public UltEvent<AbilityDefinition> OnCardSelected;

    private void Awake()
    {
        if (infoText == null)
        {
            infoText = FindInChildOnly<TextMeshProUGUI>();
        }

        if (iconImage == null)
        {
            iconImage = FindInChildOnly<Image>();
        }

        if (selectButton == null)
        {
            selectButton = FindInChildOnly<Button>();
        }

        // Clearing listeners first leaves the lambda below as the button's only runtime click
        // handler.
        selectButton.onClick.RemoveAllListeners();

        selectButton.onClick.AddListener(() => OnCardSelected?.Invoke(CurrentAbility));
    }

    /// <summary>
    /// Searches each direct child and its descendants, inactive ones included, but never this
    /// object itself. It returns the first match in child order, or null when no child holds a T.
    /// </summary>
    T FindInChildOnly<T>() where T : Component
    {
        foreach (Transform child in this.transform)
        {
            T comp = child.GetComponentInChildren<T>(true);
            if (comp != null)
            {
                return comp;
            }
        }
        return default;
    }

    public void Setup(AbilityDefinition abilityDef)
    {
        CurrentAbility = abilityDef;
        infoText.text = $"<b>{CurrentAbility.displayName}</b>\n{CurrentAbility.description}";
        iconImage.sprite = CurrentAbility.icon;
    }
}
