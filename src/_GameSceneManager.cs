/*
 * Switches the menu between three views (main, dragon and knight) by toggling canvases and
 * character objects, and records the active view in currentState. It also starts the battle scene.
 * Instance is set in Awake, and Start always opens on the main view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class _GameSceneManager : MonoBehaviour
{
    /// <summary>
    /// The last instance to run Awake replaces any earlier one.
    /// </summary>
    public static _GameSceneManager Instance;

    [Header("Название сцены битвы")]
    [Tooltip("Точное название сцены с боем")]
    public string battleSceneName = "BattleScene";

    [Header("Канвасы")]
    public GameObject mainCanvas;
    public GameObject dragonCanvas;
    public GameObject knightCanvas;

    [Header("Объекты на сцене")]
    public GameObject dragonObject;
    public GameObject knightObject;

    private GameState currentState;

    void Awake() { Instance = this; }

    void Start() { ShowMainScreen(); }

    // === УНИВЕРСАЛЬНЫЙ МЕТОД КЛИКА ===
    // Принимает CharacterType (Dragon или Knight) из инспектора
    public void OnCharacterClicked(CharacterType clickedCharacter)
    {
        // Если нажали на Дракона (Character 0)
        if (clickedCharacter == CharacterType.Dragon)
        {
            // Clicking the selected character again returns to the main view. Clicking the other
            // character switches straight to its view from any state.
            if (currentState == GameState.DragonSelected)
            {
                ShowMainScreen(); // Слайд НАЗАД в главное меню
            }
            else
            {
                ShowDragonScreen(); // Слайд ВПЕРЕД на окно дракона
            }
        }
        // Если нажали на Рыцаря (Character 1)
        else if (clickedCharacter == CharacterType.Knight)
        {
            if (currentState == GameState.KnightSelected)
            {
                ShowMainScreen(); // Слайд НАЗАД в главное меню
            }
            else
            {
                ShowKnightScreen(); // Слайд ВПЕРЕД на окно рыцаря
            }
        }
    }

    public void ShowMainScreen()
    {
        currentState = GameState.Main;
        // Only the main view shows both characters together.
        mainCanvas.SetActive(true);
        dragonObject.SetActive(true);
        knightObject.SetActive(true);

        dragonCanvas.SetActive(false);
        knightCanvas.SetActive(false);
    }

    private void ShowDragonScreen()
    {
        currentState = GameState.DragonSelected;
        dragonObject.SetActive(true);
        // While one character is selected, the other is hidden and only its canvas is visible.
        knightObject.SetActive(false);

        dragonCanvas.SetActive(true);
        knightCanvas.SetActive(false);
    }

    private void ShowKnightScreen()
    {
        currentState = GameState.KnightSelected;
        dragonObject.SetActive(false);
        knightObject.SetActive(true);

        dragonCanvas.SetActive(false);
        knightCanvas.SetActive(true);
    }

    public void LoadBattleScene()
    {
        // Time.timeScale carries over between scene loads, so a paused value would freeze the
        // battle.
        Time.timeScale = 1f;
        // The name must match a scene included in the build.
        SceneManager.LoadScene(battleSceneName);
    }
}
