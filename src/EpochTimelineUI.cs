using UnityEngine;
using UnityEngine.UI; // Не забываем про UI !
using DG.Tweening;
using System.Collections.Generic;

public class EpochTimelineUI : MonoBehaviour
{
    // Вместо одной картинки используем Список (List). 
    // В скрипт добавятся поля для перетаскивания сразу всех иконок.
    [Header("Все иконки эпох (по порядку)")]
    [Tooltip("Перетащите сюда все Image компоненты (Иконка 0 = Эпоха 2, Иконка 1 = Эпоха 3 и т.д.)")]
    public List<Image> epochIcons;

    [Header("Цвета состояний")]
    public Color passedColor = new Color(0.5f, 0.5f, 0.5f, 1f); // Пройденные - серые
    public Color currentColor = Color.white;                    // Текущая - яркая
    public Color futureColor = new Color(0.2f, 0.2f, 0.2f, 0.5f); // Будущие - темные/призрачные

    [Header("Размеры иконок")]
    public float normalScale = 1f;
    public float activeScale = 1.2f; // Текущая иконка будет больше остальных
    public float animDuration = 0.5f;

    void Start()
    {
        UpdateTimeline();
    }

    /// <summary>
    /// Rebuilds every icon from the current epoch each call, so it can be called again after any
    /// epoch change. Returns early when the upgrade manager is absent, leaving icons as they were.
    /// </summary>
    public void UpdateTimeline()
    {
        if (ScaleUpgradeManager.Instance == null) return;

        int currentEpoch = ScaleUpgradeManager.Instance.CurrentEpoch;

        // ВАЖНО: Горизонтальная иконка отображает Эпоху 2 (первый переход), 
        // поэтому отнимаем 2, чтобы правильно сопоставить индексы массива и номера эпох.
        int currentIconIndex = currentEpoch - 2;

        // Проходимся циклом по ВСЕМ назначенным в массив иконкам
        for (int i = 0; i < epochIcons.Count; i++)
        {
            // Example: epoch 4 gives index 2, so icons 0 and 1 are passed, icon 2 is current and
            // the rest are future.
            Image iconToUpdate = epochIcons[i];
            if (iconToUpdate == null) continue;

            // Killing running tweens first stops an earlier scale tween from fighting the new
            // target when this is called in quick succession.
            iconToUpdate.transform.DOKill(); // Сбрасываем старые твины анимации

            // In epoch 1 the computed index is -1, so this branch keeps every icon dim at normal
            // scale with no tween.
            if (currentEpoch == 1)
            {
                // Переход в графической панели еще не открыт
                iconToUpdate.color = futureColor;
                iconToUpdate.transform.localScale = Vector3.one * normalScale;
            }
            else if (i < currentIconIndex)
            {
                // ПРОЙДЕННЫЕ ИКОНКИ (серые)
                iconToUpdate.color = passedColor;
                iconToUpdate.transform.DOScale(normalScale, animDuration);
            }
            else if (i == currentIconIndex)
            {
                // ТЕКУЩАЯ ИКОНКА (яркая и немного увеличенная)
                iconToUpdate.color = currentColor;
                iconToUpdate.transform.DOScale(activeScale, animDuration).SetEase(Ease.OutBack);
            }
            else
            {
                // БУДУЩИЕ ИКОНКИ (призрачные)
                iconToUpdate.color = futureColor;
                iconToUpdate.transform.DOScale(normalScale, animDuration);
            }
        }
    }
}
