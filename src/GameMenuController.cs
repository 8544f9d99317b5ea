using UnityEngine;
using UnityEngine.SceneManagement; // 1. Обязательно добавить это для работы со сценами

public class GameMenuController : MonoBehaviour
{
    // Метод для кнопки выхода из игры
    public void QuitGame()
    {
        Debug.Log("Выход из игры..."); // Просто отобразит сообщение в консоли в Play Mode
        // Application.Quit has no effect in the editor, so only the log shows there.
        Application.Quit(); // В готовой сборке закроет приложение
    }

    // Метод для кнопки рестарта уровня
    public void RestartLevel()
    {
        // Перед перезапуском возвращаем TimeScale в 1, чтобы игра работала
        Time.timeScale = 1f;

        // 2. Берем имя текущей открытой сцены и загружаем её заново
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
