/*
 * Runs one battle scene. On Start it resets upgrade tracking, gathers every active CombatEntity,
 * adds the player's loadout, applies summed ability boosts and hands the list to the TurnManager.
 * The TurnManager's OnCombatantDied event drives the win/lose check. Once a side is empty,
 * _isBattleOver latches, Escape pausing stops, and a coroutine waits a side-specific delay before
 * showing a canvas or loading a scene. Pausing works through Time.timeScale, so the scaled
 * WaitForSeconds delays also stall while paused.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(TurnManager))]
public class BattleManager : MonoBehaviour
{
    [Header("Настройки сцен (Навигация)")]
    [Tooltip("Сцена с прокачкой/меню, куда возвращаемся после обычной победы")]
    public string upgradeSceneName = "hr2";
    
    [Tooltip("Сцена, которая загрузится, если Канвас Финала НЕ назначен")]
    public string gameCompletedSceneName = "VictoryScene"; 
    
    [Tooltip("Сцена, которая загрузится при поражении, если Канвас Поражения НЕ назначен")]
    public string defeatSceneName = "hr2"; 

    [Header("Настройки задержек (Время)")]
    [Tooltip("Задержка перед загрузкой сцены после обычной победы")]
    [SerializeField] private float _delayBeforeExit = 2f;
    [Tooltip("Задержка перед показом экрана ПОРАЖЕНИЯ (чтобы монстр успел съесть игрока)")]
    [SerializeField] private float _delayBeforeDefeatScreen = 2.5f; 
    [Tooltip("Задержка перед показом экрана ФИНАЛЬНОЙ ПОБЕДЫ (после 5 эпохи)")]
    [SerializeField] private float _delayBeforeVictoryScreen = 1.5f; 

    [Header("UI Настройки (Канвасы)")]
    [SerializeField] private GameObject _pauseCanvas;
    [SerializeField] private GameObject _defeatCanvas; 
    [SerializeField] private GameObject _victoryCanvas; 

    [Header("Способности игрока")]
    [SerializeField] private PlayerLoadoutApplier _loadoutApplier;

    private TurnManager _turnManager;
    private bool _isPaused = false;
    private bool _isBattleOver = false; 

    private void Awake()
    {
        _turnManager = GetComponent<TurnManager>();
        // Subscribed in Awake so the handler is in place before Start begins turns and any death
        // can fire.
        _turnManager.OnCombatantDied.AddListener(CheckWinLoseConditions);
        
        // All three canvases start hidden. A missing defeat or victory canvas is replaced by a
        // scene load in ExitBattleRoutine, and a missing pause canvas leaves only the time freeze.
        if (_pauseCanvas != null) _pauseCanvas.SetActive(false);
        if (_defeatCanvas != null) _defeatCanvas.SetActive(false);
        if (_victoryCanvas != null) _victoryCanvas.SetActive(false);
    }

    private void Start()
    {
        InitializeBattle();
    }

    private void Update()
    {
        // Escape is ignored once the battle is over, so the end-of-battle flow cannot be paused.
        if (Input.GetKeyDown(KeyCode.Escape) && !_isBattleOver)
        {
            TogglePause();
        }
    }

    private void InitializeBattle()
    {
        if (ScaleUpgradeManager.Instance != null)
        {
            ScaleUpgradeManager.Instance.ResetBattleTracking();
        }
        
        // FindObjectsOfType returns only active objects, so disabled combatants take no part.
        List<CombatEntity> allCombatants = FindObjectsOfType<CombatEntity>().ToList();
        
        if (allCombatants.Count == 0) 
        { 
            Debug.LogError("На сцене нет участников! Бой отменен."); 
            return; 
        }
        
        // The loadout is added once and the boosts applied once, before the first turn.
        if (_loadoutApplier != null) _loadoutApplier.ApplyLoadoutToPlayer();
        // Runs after the loadout so the ability components just added to the player are counted.
        BoosterManager.CalculateAndApplyBoosters(allCombatants);

        Debug.Log("--- БОЙ НАЧАЛСЯ ---");
        _turnManager.StartTurns(allCombatants);
    }
    
    private void CheckWinLoseConditions(CombatEntity deadEntity)
    {
        if (_isBattleOver) return;

        List<CombatEntity> aliveCombatants = _turnManager.AliveCombatants;
        // Both sides are counted in the still-alive list. The defeat check comes first, so if both
        // sides reach zero at once the result is a defeat.
        int playerCount = aliveCombatants.Count(e => e.IsPlayerControlled);
        int enemyCount = aliveCombatants.Count(e => !e.IsPlayerControlled);
        
        if (playerCount == 0) 
        {
            EndBattle("ПОРАЖЕНИЕ!", false);
        } 
        else if (enemyCount == 0) 
        {
            EndBattle("ПОБЕДА!", true);
        }
    }
    
    private void EndBattle(string resultMessage, bool isVictory)
    {
        // Set first so later deaths in the same battle are ignored and Escape stops toggling
        // pause.
        _isBattleOver = true; 
        
        Debug.Log($"<color=yellow>{resultMessage}</color>");
        
        bool isGameBeaten = false;
        if (isVictory && ScaleUpgradeManager.Instance != null)
        {
            // Only a victory is reported; the returned flag picks the final-victory branch over
            // the return to the upgrade scene.
            isGameBeaten = ScaleUpgradeManager.Instance.RewardBattleVictory();
        }

        StartCoroutine(ExitBattleRoutine(isGameBeaten, isVictory));
    }
    
    private IEnumerator ExitBattleRoutine(bool isGameBeaten, bool isVictory)
    {
        if (isVictory)
        {
            if (isGameBeaten)
            {
                yield return new WaitForSeconds(_delayBeforeVictoryScreen);
                // Time.timeScale persists across scene loads, so it is reset to 1 before a result
                // is shown or a scene is loaded.
                Time.timeScale = 1f;
                if (_victoryCanvas != null)
                {
                    _victoryCanvas.SetActive(true);
                }
                else
                {
                    SceneManager.LoadScene(gameCompletedSceneName); 
                }
            }
            else
            {
                yield return new WaitForSeconds(_delayBeforeExit);
                Time.timeScale = 1f; 
                SceneManager.LoadScene(upgradeSceneName);
            }
        }
        else
        {
            // Defeat waits _delayBeforeDefeatScreen, so the monster can eat the player first.
            yield return new WaitForSeconds(_delayBeforeDefeatScreen);
            Time.timeScale = 1f; 
            
            if (_defeatCanvas != null)
            {
                _defeatCanvas.SetActive(true);
            }
            else
            {
                SceneManager.LoadScene(defeatSceneName);
            }
        }
    }

    public void TogglePause()
    {
        // Each call flips the flag, so the same method both pauses and resumes.
        _isPaused = !_isPaused;
        UpdatePauseState();
    }

    private void UpdatePauseState()
    {
        if (_isPaused)
        {
            // Zero scale halts scaled time, which freezes Time.time-driven motion and
            // WaitForSeconds coroutines such as the enemy's turn.
            Time.timeScale = 0f; 
            
            if (_pauseCanvas != null)
            {
                _pauseCanvas.SetActive(true);
                return; 
            }
        }
        else
        {
            Time.timeScale = 1f; 
            
            if (_pauseCanvas != null)
            {
                _pauseCanvas.SetActive(false);
            }
        }
    }
}
