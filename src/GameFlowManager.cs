using UnityEngine;
using UnityEngine.SceneManagement;

public class GameFlowManager : MonoBehaviour
{
    // Синглтон: делает так, что к менеджеру можно обратиться из любой кнопки в любой сцене
    public static GameFlowManager Instance { get; private set; }

    [Header("Настройки сцен")]
    [Tooltip("Точное название сцены с боем")]
    public string battleSceneName = "BattleScene";
    
    [Tooltip("Точное название сцены с прокачкой/меню")]
    public string upgradeSceneName = "UpgradeScene";

    private void Awake()
    {
        // Если мы еще не создавали этот менеджер
        if (Instance == null)
        {
            // The first instance is kept; copies arriving with a reloaded scene are destroyed, so
            // scene-placed settings on duplicates are ignored.
            Instance = this;
            // ВАЖНО: Помечаем объект как "бессмертный" при переходе между сценами!
            DontDestroyOnLoad(gameObject);
        }
        // Если этот менеджер уже есть (например, при перезапуске сцены), то новый дубликат уничтожаем
        else
        {
            Destroy(gameObject);
        }
    }

    // Переход в бой
    public void LoadBattleScene()
    {
        // Resets time scale so a scene left while paused does not load frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene(battleSceneName);
    }

    // Переход к прокачке
    public void LoadUpgradeScene()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(upgradeSceneName);
    }
}
