using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs rounds in which every combatant in _allCombatants acts once, highest Initiative first,
/// until one side has no members left.
/// </summary>
public class TurnManager : MonoBehaviour
{
    public enum TurnState { ActiveTurn, Busy, Stopped }

    [SerializeField] private TurnState _currentState = TurnState.Stopped;

    [Header("Участники сражения")]
    [SerializeField] private List<CombatEntity> _allCombatants = new List<CombatEntity>();
    private List<CombatEntity> _turnQueue = new List<CombatEntity>();
    private CombatEntity _currentEntity;

    // Флаг, который блокирует старт нового раунда при окончании боя
    private bool _isBattleOver = false;

    [Header("События")]
    public UnityEvent<CombatEntity> _onTurnStarted = new UnityEvent<CombatEntity>();
    public UnityEvent OnRoundStarted = new UnityEvent();
    public UnityEvent<CombatEntity> OnCombatantDied = new UnityEvent<CombatEntity>();

    public bool IsPlayerTurn => _currentEntity != null && _currentEntity.IsPlayerControlled && _currentState == TurnState.ActiveTurn;
    /// <summary>
    /// Dead combatants are removed from _allCombatants in HandleEntityDeath, so this list holds
    /// only the living.
    /// </summary>
    public List<CombatEntity> AliveCombatants => _allCombatants;

    public void StartTurns(List<CombatEntity> combatants)
    {
        // A copy is kept so removals on death do not change the caller's list.
        _allCombatants = new List<CombatEntity>(combatants);
        _isBattleOver = false;
        _currentState = TurnState.Busy;
        StartNewRound();
    }

    private void StartNewRound()
    {
        // Если бой уже закончен, выходим и не начинаем новый раунд!
        if (_isBattleOver) return;

        OnRoundStarted?.Invoke(); // Уведомляем подписчиков о начале раунда
        // Each round rebuilds the queue from the current survivors, so a death only shortens later
        // rounds.
        _turnQueue = new List<CombatEntity>(_allCombatants);
        SortQueue(); // Сортировка по Initiative

        Debug.Log("--- Начало нового раунда ---");
        NextTurn();
    }

    private void NextTurn()
    {
        if (_isBattleOver) return;

        // Если в очереди текущего раунда не осталось ходов
        if (_turnQueue.Count == 0)
        {
            // An empty roster stops the battle here instead of starting empty rounds.
            if (_allCombatants.Count > 0)
            {
                StartNewRound(); // Начинаем новый раунд
            }
            else
            {
                StopBattle();    // Если список пуст — бой завершен
            }
            return;
        }

        // Берем первого участника из очереди
        _currentEntity = _turnQueue[0];
        // Taking the entity off the queue first means the recursive call below moves on to the
        // next entry.
        _turnQueue.RemoveAt(0);

        // Проверка на случай, если существо умерло до подхода своей очереди
        if (_currentEntity.IsDead)
        {
            // Skipping recurses once per dead entry; the queue shrinks each time, so this ends.
            NextTurn();
            return;
        }

        _currentState = TurnState.ActiveTurn;
        _currentEntity.StartTurn();
        _onTurnStarted?.Invoke(_currentEntity);
    }

    // Вызывать в конце хода (например, когда все действия исчерпаны или по нажатию кнопки "Завершить ход")
    public void FinishCurrentTurn()
    {
        // Calls outside an active turn are ignored, so a second finish on the same turn cannot
        // skip the next combatant.
        if (_currentState != TurnState.ActiveTurn || _isBattleOver) return;

        Debug.Log($"[{_currentEntity.EntityName}] завершил ход.");
        _currentState = TurnState.Busy;
        NextTurn();
    }

    // === ОБРАБОТКА СМЕРТИ УЧАСТНИКОВ БОЯ ===
    public void HandleEntityDeath(CombatEntity entity)
    {
        // Если бой уже закончен (например, убиты все одной атакой), выходим
        if (_isBattleOver) return;

        // 1. Удаляем умирающего из списков
        if (_allCombatants.Contains(entity)) _allCombatants.Remove(entity);
        // Removed from the queue so it never gets a turn later this round.
        if (_turnQueue.Contains(entity)) _turnQueue.Remove(entity);

        // Вызываем событие смерти, чтобы подписчики могли отреагировать на гибель участника
        OnCombatantDied?.Invoke(entity);

        // 2. Проверяем, остались ли живые ВРАГИ и живой ИГРОК
        int playersAlive = _allCombatants.Count(e => e.IsPlayerControlled);
        int enemiesAlive = _allCombatants.Count(e => !e.IsPlayerControlled);

        // The battle ends as soon as either side is empty, before the turn is handed on.
        if (playersAlive == 0 || enemiesAlive == 0)
        {
            StopBattle(); // Бой окончен, блокируем всё!
            return;
        }

        // 3. Если умер тот, кто прямо сейчас ходит — передаем ход
        if (_currentEntity == entity && _currentState == TurnState.ActiveTurn)
        {
            Debug.Log($"Текущий участник [{entity.EntityName}] погиб во время своего хода!");
            // Busy is set before NextTurn so a FinishCurrentTurn from the dead entity is ignored
            // and does not advance twice.
            _currentState = TurnState.Busy;
            NextTurn();
        }
    }

    public void StopBattle()
    {
        // Repeat calls do nothing, so the end-of-battle log and reset happen once.
        if (_isBattleOver) return;

        _isBattleOver = true;
        _currentState = TurnState.Stopped;
        _turnQueue.Clear();
        Debug.Log("--- Бой завершен! Очередь ходов остановлена. ---");
    }

    /// <summary>
    /// OrderByDescending is stable, so combatants with equal Initiative keep the order they had in
    /// the queue.
    /// </summary>
    public void SortQueue()
    {
        // Сортируем по убыванию инициативности
        _turnQueue = _turnQueue.OrderByDescending(entity => entity.Initiative).ToList();
    }

    // Способность: Лидер
    public void AlterEntityInitiative(CombatEntity entity, int newInitiative)
    {
        entity.Initiative = newInitiative;
        // Only resorts entities still waiting this round; an entity that has already acted gets
        // the new value next round.
        if (_turnQueue.Contains(entity)) SortQueue();
    }
}
