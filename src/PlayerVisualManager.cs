/*
 * Chooses which of three child visuals the player shows, based on the dragonhood stage held by the
 * ScaleUpgradeManager singleton. It then hands that visual's Animator and SpriteRenderer to
 * PlayerAttack. The choice is made once, in Awake, so a later stage change does not swap visuals
 * here.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerAttack))]
public class PlayerVisualManager : MonoBehaviour
{
    [Header("Дочерние объекты визуала")]
    [Tooltip("Объект со Спрайтом и Аниматором для формы ЧЕЛОВЕКА")]
    public GameObject humanVisual;
    [Tooltip("Объект со Спрайтом и Аниматором для формы ЗВЕРЯ")]
    public GameObject beastVisual;
    [Tooltip("Объект со Спрайтом и Аниматором для формы ДРАКОНА")]
    public GameObject dragonVisual;

    private PlayerAttack _playerAttack;

    private void Awake()
    {
        _playerAttack = GetComponent<PlayerAttack>();
        SetupVisuals();
    }

    private void SetupVisuals()
    {
        // 1. Считываем стадию интеграции
        DragonhoodState currentState = DragonhoodState.Human; // Значение по умолчанию

        // With no ScaleUpgradeManager instance present, the default Human visual is used.
        if (ScaleUpgradeManager.Instance != null)
        {
            currentState = ScaleUpgradeManager.Instance.CurrentDragonState;
            Debug.Log($"[PlayerVisualManager] Текущая стадия: {currentState}. Загружаем соответствующий визуал.");
        }

        // 2. Скрываем все версии спрайта/аниматора
        if (humanVisual != null) humanVisual.SetActive(false);
        // All three visuals are hidden first, so at most one stays active after the switch.
        // Unassigned slots are skipped.
        if (beastVisual != null) beastVisual.SetActive(false);
        if (dragonVisual != null) dragonVisual.SetActive(false);

        // 3. Выбираем и включаем нужную версию
        GameObject activeVisual = null;

        // A stage outside these three cases leaves activeVisual null and ends in the error branch.
        switch (currentState)
        {
            case DragonhoodState.Human:
                activeVisual = humanVisual;
                break;
            case DragonhoodState.Beast:
                activeVisual = beastVisual;
                break;
            case DragonhoodState.Dragon:
                activeVisual = dragonVisual;
                break;
        }

        if (activeVisual != null)
        {
            activeVisual.SetActive(true);

            // Находим компоненты внутри активного дочернего объекта
            Animator anim = activeVisual.GetComponent<Animator>();
            // Both lookups check only the chosen object itself, not its children. SetVisuals is
            // still called after the warning, so PlayerAttack may receive null references.
            SpriteRenderer spriteRend = activeVisual.GetComponent<SpriteRenderer>();

            if (anim == null || spriteRend == null)
            {
                Debug.LogWarning($"[PlayerVisualManager] На объекте {activeVisual.name} не найден Animator или SpriteRenderer!");
            }

            // 4. Передаем ссылки в PlayerAttack, чтобы он мог влиять на этот новый аниматор
            _playerAttack.SetVisuals(anim, spriteRend);
        }
        else
        {
            Debug.LogError("[PlayerVisualManager] Не назначен нужный префаб визуала в инспекторе!");
        }
    }
}
