using UnityEngine;
using DG.Tweening;

/// <summary>
/// Показывает обучение (пузыри) ТОЛЬКО при самой первой прокачке.
/// Автоматически скрывает окно при открытии горизонтальной панели прокачки.
/// </summary>
public class FirstEpochTutorial : MonoBehaviour
{
    [Header("UI Элементы")]
    [Tooltip("Объект (Canvas или Panel), который нужно показать")]
    [SerializeField] private GameObject _tutorialCanvas;

    private void Start()
    {
        // Defaults to epoch 1 so the tutorial shows when the upgrade manager is absent.
        int currentEpoch = 1;

        // Безопасно получаем текущую эпоху
        if (ScaleUpgradeManager.Instance != null)
        {
            currentEpoch = ScaleUpgradeManager.Instance.CurrentEpoch;
        }

        // ЛОГИКА: Пузыри должны быть видны ТОЛЬКО на первой эпохе (до открытия горизонтального перехода)
        if (currentEpoch == 1)
        {
            if (_tutorialCanvas != null)
                _tutorialCanvas.SetActive(true);
        }
        else
        {
            if (_tutorialCanvas != null)
                _tutorialCanvas.SetActive(false);
        }

        // Скрипт выполнил свою задачу и выключается
        this.enabled = false;
    }
}
