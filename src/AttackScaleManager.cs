/*
 * Runs a timed-click minigame over a set of scale widgets and reports the combined result to a
 * caller. StartMinigame opens the window, picks which scales take part, applies their upgrades and
 * starts them moving, either all at once or one after another. Update turns each left mouse press
 * into a stop, and each stop adds one ScaleResult. When every active scale has stopped, a
 * coroutine waits, fades the window out, hides it and passes the average damage factor and an
 * all-critical flag to the stored callback. CancelMinigame stops play without calling the
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening; // Не забудьте подключить DOTween для анимаций

public class AttackScaleManager : MonoBehaviour
{
    public enum MinigameMode
    {
        Simultaneous,
        Sequential
    }

    [Header("Настройки менеджера")]
    [SerializeField] private MinigameMode _mode = MinigameMode.Sequential;

    [SerializeField] private List<AttackScaleUI> _scales;

    [SerializeField] private float _freezeDuration = 0.5f; // Сколько шкала "висит" на экране
    [SerializeField] private float _fadeDuration = 0.2f;   // Скорость проявления/исчезновения окна

    [Header("Визуал")]
    [Tooltip("CanvasGroup для всего окна мини-игры")]
    [SerializeField] private CanvasGroup _mainCanvasGroup;

    /// <summary>
    /// Set on each start and called only from FinishMinigameRoutine, with the average damage factor
    /// and whether every scale hit critically.
    /// </summary>
    private System.Action<float, bool> _onMinigameComplete;
    private List<ScaleResult> _results = new List<ScaleResult>();
    /// <summary>
    /// The subset of _scales chosen for the current round; _currentScaleIndex indexes into this
    /// list, not into _scales.
    /// </summary>
    private List<AttackScaleUI> _activeScales = new List<AttackScaleUI>(); // В этом списке только активные

    private bool _isPlaying;

    /// <summary>
    /// In Sequential mode, the position of the one scale that is moving now.
    /// </summary>
    private int _currentScaleIndex;

    // Гарантируем, что в начале игры окно полностью выключено
    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void StartMinigame(System.Action<float, bool> onComplete)
    {
        _onMinigameComplete = onComplete;
        _results.Clear();
        _activeScales.Clear();
        _currentScaleIndex = 0;

        // The upgrade can only force Sequential mode; without it the serialized mode stays as it
        // is.
        if (ScaleUpgradeManager.Instance != null && ScaleUpgradeManager.Instance.IsSequentialModeUnlocked)
        {
            _mode = MinigameMode.Sequential;
        }

        // --- ЛОГИКА ОТКРЫТИЯ ОКНА ---
        gameObject.SetActive(true);

        if (_mainCanvasGroup != null)
        {
            // Killing tweens here also drops a pending fade from CancelMinigame, so its OnComplete
            // cannot hide the window after the new round has opened.
            _mainCanvasGroup.DOKill(); // Убиваем прошлые анимации, чтобы цвет не был прозрачным
            _mainCanvasGroup.alpha = 1f; // Яркость 100%
        }

        // Проверяем режим дракона
        bool isDragon = false;
        if (ScaleUpgradeManager.Instance != null)
        {
            DragonhoodState state = ScaleUpgradeManager.Instance.CurrentDragonState;
            isDragon = (state == DragonhoodState.Beast || state == DragonhoodState.Dragon || ScaleUpgradeManager.Instance.IsDragonScaleUnlockedByUpgrade);
        }

        foreach (var scale in _scales)
        {
            var upgradeApplier = scale.GetComponent<ScaleUpgradeApplier>();
            // A scale set up for the Dragon fighter joins only in the Beast or Dragon state or
            // after its upgrade is unlocked; otherwise it is hidden and left out of _activeScales.
            if (upgradeApplier != null && upgradeApplier.currentFighter == CharacterType.Dragon && !isDragon)
            {
                scale.gameObject.SetActive(false);
            }
            else
            {
                scale.gameObject.SetActive(true);
                _activeScales.Add(scale);
                if (upgradeApplier != null)
                {
                    upgradeApplier.ApplyUpgrades();
                }
                scale.PrepareScale();
            }
        }

        StartCoroutine(EnableInputNextFrame());

        if (_mode == MinigameMode.Simultaneous)
        {
            foreach (var scale in _activeScales)
            {
                scale.StartMovement();
            }
        }
        else if (_mode == MinigameMode.Sequential && _activeScales.Count > 0)
        {
            _activeScales[_currentScaleIndex].StartMovement();
        }
    }

    private IEnumerator EnableInputNextFrame()
    {
        // GetMouseButtonDown stays true for the whole frame, so waiting one frame keeps a press
        // from that frame from counting as a stop.
        yield return null;
        _isPlaying = true;
    }

    private void Update()
    {
        if (!_isPlaying)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            HandleClick();
        }
    }

    private void HandleClick()
    {
        if (_mode == MinigameMode.Simultaneous)
        {
            _isPlaying = false;
            foreach (var scale in _activeScales)
            {
                _results.Add(scale.StopMovement());
            }
            StartCoroutine(FinishMinigameRoutine());
        }
        else if (_mode == MinigameMode.Sequential)
        {
            // Extra presses after the last scale has stopped are ignored, so the index never goes
            // past the list.
            if (_currentScaleIndex >= _activeScales.Count)
                return;

            _results.Add(_activeScales[_currentScaleIndex].StopMovement());
            _currentScaleIndex++;

            if (_currentScaleIndex < _activeScales.Count)
            {
                _activeScales[_currentScaleIndex].StartMovement();
            }
            else
            {
                _isPlaying = false;
                StartCoroutine(FinishMinigameRoutine());
            }
        }
    }

    private IEnumerator FinishMinigameRoutine()
    {
        yield return new WaitForSeconds(_freezeDuration);

        // Плавно затемняем весь Прайм-Канвас перед его закрытием
        if (_mainCanvasGroup != null)
        {
            yield return _mainCanvasGroup.DOFade(0f, _fadeDuration).WaitForCompletion();
        }

        gameObject.SetActive(false);

        // The guard keeps Average from running on an empty list. For example, damage factors 1.0
        // and 0.5 give 0.75.
        float averageFactor = _activeScales.Count > 0 ? _results.Average(r => r.damageFactor) : 0f;
        // This is true only if every active scale reported Critical. With no active scales it is
        // false.
        bool allCrit = _activeScales.Count > 0 && _results.Count == _activeScales.Count && _results.All(r => r.hitType == HitType.Critical);

        // A single scale that hits critically does not earn the battle bonus; it takes at least
        // two.
        if (allCrit && _activeScales.Count > 1 && ScaleUpgradeManager.Instance != null)
        {
            ScaleUpgradeManager.Instance.EarnedCritBonusThisBattle = true;
        }

        _onMinigameComplete?.Invoke(averageFactor, allCrit);
    }

    public void CancelMinigame()
    {
        // After the final stop _isPlaying is already false, so a cancel during the freeze or fade
        // does nothing and the callback still fires.
        if (!_isPlaying) return;
        _isPlaying = false;
        StopAllCoroutines();

        foreach (var scale in _activeScales)
        {
            scale.StopMovement();
        }

        if (_mainCanvasGroup != null)
        {
            _mainCanvasGroup.DOFade(0f, _fadeDuration).OnComplete(() => gameObject.SetActive(false));
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
