using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake assigns itself as the shared instance and then deactivates, so a later duplicate replaces
/// the reference.
/// </summary>
public class UpgradeTooltip : MonoBehaviour
{
    public static UpgradeTooltip Instance; // Синглтон, чтобы кнопки легко к нему обращались

    [SerializeField] private Text titleText;
    [SerializeField] private Text descriptionText;
    [SerializeField] private Text costText;

    private RectTransform rectTransform;

    void Awake()
    {
        Instance = this;
        rectTransform = GetComponent<RectTransform>();
        // Hiding in Awake deactivates the object, so Update does not run until ShowTooltip
        // activates it.
        HideTooltip(); // При старте игры тултип спрятан
    }

    void Update()
    {
        // Если тултип видно — он без задержки следует за мышкой
        if (gameObject.activeSelf)
        {
            Vector2 mousePos = Input.mousePosition;
            // Смещаем на 15 пикселов от курсора, чтобы не перекрывать его самого
            rectTransform.position = mousePos + new Vector2(15f, 15f);
        }
    }

    public void ShowTooltip(UpgradeNode node, bool isBought)
    {
        gameObject.SetActive(true);

        titleText.text = node.upgradeName;
        descriptionText.text = node.description;

        if (isBought)
        {
            costText.text = "Уже куплено";
        }
        else
        {
            costText.text = node.cost > 0 ? $"Стоимость: {node.cost}" : "Бесплатно";
        }
    }

    public void HideTooltip()
    {
        gameObject.SetActive(false);
    }
}
