using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartGameLogic : MonoBehaviour
{
    [Header("Настройки перезапуска")]
    [Tooltip("Точное имя сцены, в которой происходит бой (первая эпоха)")]
    [SerializeField] 
    private string _battleSceneName = "BattleScene";

    /// <summary>
    /// Полностью сбрасывает все сохранения игрока (характеристики, текущую эпоху) 
    /// и перезапускает игру с самого начала.
    /// </summary>
    public void RestartGameAndResetSaves()
    {
        // Paused gameplay (timeScale 0) would otherwise carry over into the reloaded battle scene.
        Time.timeScale = 1f;

        // Only one reset path runs; the PlayerPrefs wipe below clears every key, not just progress
        // keys.
        if (ScaleUpgradeManager.Instance != null)
        {
            // Используем встроенный в менеджер метод очистки прогресса
            ScaleUpgradeManager.Instance.ResetProgress();
        }
        else
        {
            // Фоллбэк на случай, если менеджера почему-то нет в сцене
            PlayerPrefs.DeleteAll();
            // Writes the wipe to disk now so a crash before quit cannot restore the old saves.
            PlayerPrefs.Save();
        }

        Debug.Log("Сохранения сброшены. Загрузка новой игры...");

        // Загружаем сцену с боем заново
        SceneManager.LoadScene(_battleSceneName);
    }
}
