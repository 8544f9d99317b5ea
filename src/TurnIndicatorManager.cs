/*
 * Shows the indicator for the side whose turn has started and hides both when a round starts.
 * Listeners are added on enable and removed on disable.
 */
using UnityEngine;

public class TurnIndicatorManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TurnManager _turnManager;
    
    [Header("Indicators")]
    [SerializeField] private GameObject _playerIndicator;
    [SerializeField] private GameObject _enemyIndicator;

    private void OnEnable()
    {
        // _turnManager must be assigned before this runs, and the matching removals in OnDisable
        // keep a single registration per enable.
        _turnManager._onTurnStarted.AddListener(UpdateIndicators);
        _turnManager.OnRoundStarted.AddListener(HideAll);
    }

    private void OnDisable()
    {
        _turnManager._onTurnStarted.RemoveListener(UpdateIndicators);
        _turnManager.OnRoundStarted.RemoveListener(HideAll);
    }

    private void UpdateIndicators(CombatEntity currentEntity)
    {
        if (currentEntity == null) return;
        
        if (_playerIndicator == null) { Debug.LogError("TurnIndicatorManager: _playerIndicator is NULL!"); return; }
        if (_enemyIndicator == null) { Debug.LogError("TurnIndicatorManager: _enemyIndicator is NULL!"); return; }
        
        Debug.Log($"Updating indicator for: {currentEntity.EntityName}, IsPlayer: {currentEntity.IsPlayerControlled}");

        bool isPlayer = currentEntity.IsPlayerControlled;
        
        // The two indicators are set as opposites, so after a valid turn exactly one of them is
        // shown.
        _playerIndicator.SetActive(isPlayer);
        _enemyIndicator.SetActive(!isPlayer);
    }

    public void HideAll()
    {
        // Unlike UpdateIndicators, a missing indicator is skipped here without logging.
        if (_playerIndicator != null) _playerIndicator.SetActive(false);
        if (_enemyIndicator != null) _enemyIndicator.SetActive(false);
    }
}
