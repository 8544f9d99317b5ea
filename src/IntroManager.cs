using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// Убеждается, что на объекте есть AudioSource для воспроизведения "Бум"
[RequireComponent(typeof(AudioSource))]
public class IntroManager : MonoBehaviour
{
    [Header("Объекты для появления")]
    [Tooltip("Перетащи сюда тексты или картинки в том порядке, в котором они должны появляться")]
    [SerializeField] private List<GameObject> _introObjects;

    [Header("Настройки сцены")]
    [Tooltip("Имя сцены, которая загрузится после интро")]
    [SerializeField] private string _nextSceneName = "BattleScene";

    [Header("Тайминги")]
    [SerializeField] private float _startDelay = 1f; // Пауза перед началом
    [SerializeField] private float _delayBetweenReveals = 1.5f; // Пауза между появлением объектов

    [SerializeField] private float _delayBeforeSceneLoad = 2f; // Через сколько секунд после последнего объекта переходим в сцену

    [Header("Звук")]
    [Tooltip("Звук 'БУМ' или 'Удар' при появлении объекта")]
    [SerializeField] private AudioClip _revealSound;

    private AudioSource _audioSource;

    /// <summary>
    /// Hiding happens in Awake so nothing shows for a frame before the sequence starts.
    /// </summary>
    private void Awake()
    {
        // Подготовка звукового компонента
        _audioSource = GetComponent<AudioSource>();
        // Set in code so the inspector's play-on-awake setting cannot play a clip before the first
        // reveal.
        _audioSource.playOnAwake = false;

        // При старте сцены все объекты должны быть СКРЫТЫ
        foreach (GameObject obj in _introObjects)
        {
            if (obj != null)
                obj.SetActive(false);
        }
    }

    private void Start()
    {
        // Запускаем нашу красивую последовательность
        StartCoroutine(PlayIntroRoutine());
    }

    /// <summary>
    /// Total time is startDelay + count × delayBetweenReveals + delayBeforeSceneLoad; example with
    /// 3 objects: 1 + 4.5 + 2 = 7.5 s.
    /// </summary>
    private IEnumerator PlayIntroRoutine()
    {
        // 1. Пауза перед первым появлением
        yield return new WaitForSeconds(_startDelay);

        // 2. Цикл появления объектов
        foreach (GameObject obj in _introObjects)
        {
            if (obj != null)
            {
                obj.SetActive(true); // Показываем объект

                // Воспроизводим звук "Бум"
                if (_revealSound != null)
                {
                    _audioSource.PlayOneShot(_revealSound);
                }

                // The wait is only after objects that exist, so null entries add no delay.
                yield return new WaitForSeconds(_delayBetweenReveals);
            }
        }

        // 3. Отсчет времени перед уходом со сцены
        yield return new WaitForSeconds(_delayBeforeSceneLoad);

        // 4. ЗАГРУЗКА ОСНОВНОЙ СЦЕНЫ
        SceneManager.LoadScene(_nextSceneName);
    }
}
