/*
 * Each test seeds its own saves through PlayerPrefs, loads a scene, drives it with the base
 * class's clicks, keys and fixed 1/60 s frames, then asserts on components, the engine log or the
 * saves. The base constructor resets the engine before every test. A mid-test Restart clears
 * loaded state but keeps the saves written so far, so the second half of a test starts from them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void Turns_HigherInitiativeFirstAndFinishHandsOn()
    {
        var turns = new GameObject("Turns").AddComponent<TurnManager>();
        CombatEntity Fighter(string name, int initiative)
        {
            var fighter = new GameObject(name).AddComponent<CombatEntity>().Set("EntityName", name);
            fighter.Initiative = initiative;
            return fighter;
        }
        CombatEntity slow = Fighter("Slow", 1);
        CombatEntity fast = Fighter("Fast", 3);
        var started = new List<CombatEntity>();
        turns._onTurnStarted.AddListener(started.Add);

        // Fast has initiative 3 against Slow's 1, so it is announced first even though Slow is
        // listed first.
        turns.StartTurns(new List<CombatEntity> { slow, fast });
        Assert.Equal(new[] { fast }, started);
        turns.FinishCurrentTurn();
        Assert.Equal(new[] { fast, slow }, started);
        turns.FinishCurrentTurn();
        // Finishing Slow's turn wraps the order back to the start, so Fast is announced a second
        // time.
        Assert.Equal(new[] { fast, slow, fast }, started);
    }

    [Fact]
    public void Database_RandomAbilitiesAreDistinctAndCappedAtTheList()
    {
        AbilityDatabase database = Scenes.Database;
        List<AbilityDefinition> all = database.GetRandomAbilities(5);
        // Asking for at least as many abilities as exist returns every one of them, in list order,
        // as a new list rather than the database's own.
        Assert.Equal(database.allAbilities, all);
        Assert.NotSame(database.allAbilities, all);
        Assert.Empty(database.GetRandomAbilities(0));
        Assert.Equal(2, database.GetRandomAbilities(2).Distinct().Count());
    }

    [Fact]
    public void Upgrades_BuyInOrderWithEnoughPointsAndClampDragonhood()
    {
        PlayerPrefs.SetInt("CurrentEpoch", 9);
        PlayerPrefs.SetInt("UpgradePoints", 1);
        PlayerPrefs.SetInt("DragonhoodPoints", 24);
        Load("hr2");
        ScaleUpgradeManager manager = ScaleUpgradeManager.Instance;
        // A saved epoch of 9 still yields the settings named Эпоха V.
        Assert.Equal("Эпоха V", manager.GetCurrentEpochSettings().epochName);
        Assert.True(manager.TryBuyNextUpgrade(CharacterType.Dragon));
        // Dragonhood goes from 24 to 25 after the purchase. The single point is then gone, so the
        // Knight purchase is refused and its level stays 0.
        Assert.Equal(25, manager.CurrentDragonhoodPoints);
        Assert.False(manager.TryBuyNextUpgrade(CharacterType.Knight));
        Assert.Equal(0, manager.KnightCurrentLevel);

        // The saves from the first half stay, and the ones set next override the points.
        Restart();
        PlayerPrefs.SetInt("UpgradePoints", 20);
        PlayerPrefs.SetInt("DragonhoodPoints", 0);
        Load("hr2");
        manager = ScaleUpgradeManager.Instance;
        for (int i = 0; i < 4; i++) Assert.True(manager.TryBuyNextUpgrade(CharacterType.Knight));
        Assert.False(manager.TryBuyNextUpgrade(CharacterType.Knight));
        // Four Knight levels cost 20 − 12 = 8 points in total, and the fifth purchase is refused
        // even with points left.
        Assert.Equal(12, manager.UpgradePoints);
        Assert.Equal(0, manager.CurrentDragonhoodPoints);
    }

    [Fact]
    public void Minigame_BeastGetsTheDragonBarAndCancelsLeaveTheTurn()
    {
        PlayerPrefs.SetInt("DragonhoodPoints", 5);
        PlayerPrefs.SetInt("KnightScaleLevel", 1);
        Load("BattleScene");
        WaitUntil(() => PlayerTurn);
        Point("Enemy");
        Click();
        // With 5 dragonhood points saved, the dragon bar is shown instead of only the knight's.
        Assert.True(Shown("DragonBar"));
        Wait(0.1f);
        // Wait(0.1f) is six frames. The right click then closes the window without a hit.
        Click(1);
        Wait(0.3f);
        Assert.False(Shown("AttackWindow"));

        Point("Enemy");
        Click();
        // Knight scale level 1 gives a crit zone 80 units wide.
        Assert.Equal(80f, ((RectTransform)Find("KnightBarCrit").transform).sizeDelta.x);
        Wait(0.1f);
        // Moving the pointer away from the enemy also closes the window. Afterwards the turn, the
        // enemy's health of 50 and the blocking state must all be unchanged.
        Engine.MoveMouse(960f, 100f);
        Wait(0.3f);
        Assert.False(Shown("AttackWindow"));
        Assert.True(PlayerTurn);
        Assert.Equal(50, Get<Enemy>("Enemy").Health);
        Assert.False(Get<PlayerAttack>("Player").IsBlocking);
    }

    [Fact]
    public void Bar_ZonesDecideTheHitAndOffTheBarIsAMiss()
    {
        Load("BattleScene");
        WaitUntil(() => PlayerTurn);
        Point("Enemy");
        Click();
        var bar = Get<AttackScaleUI>("KnightBar");
        bar.SetRageZoneActive(true);
        bar.PrepareScale();
        ScaleResult StopAt(float x)
        {
            // Placing the cursor directly skips waiting for it to sweep. Each assertion below
            // stops twice so that it can read both fields.
            Find("KnightBarCursor").transform.localPosition = new Vector3(x, 0f, 0f);
            return bar.StopMovement();
        }
        Assert.Equal((1f, HitType.Critical), (StopAt(20f).damageFactor, StopAt(20f).hitType));
        Assert.Equal((0.5f, HitType.Normal), (StopAt(60f).damageFactor, StopAt(60f).hitType));
        Assert.Equal(HitType.Miss, StopAt(-150f).hitType);
        // This result needs the rage zone switched on above.
        Assert.Equal(HitType.RageReset, StopAt(150f).hitType);
        // Beyond the bar the hit is a miss with a damage factor of 0.
        Assert.Equal((0f, HitType.Miss), (StopAt(250f).damageFactor, StopAt(250f).hitType));
    }

    [Fact]
    public void Combo_GrowsOnCritsAndResetsOnAnotherHit()
    {
        PlayerPrefs.SetInt("KnightScaleLevel", 4);
        Load("BattleScene");
        var combo = Get<PlayerComboManager>("Player");
        Attack();
        WaitUntil(() => combo.CurrentComboBonus == 1);
        NextPlayerTurn();
        // A stop between 50 and 110 is a normal hit, which ends the combo.
        Attack(crit: false);
        WaitUntil(() => Logged("Комбо сброшено") != null);
        Assert.Equal(0, combo.CurrentComboBonus);
    }

    [Fact]
    public void BattleEnd_NoSurvivorsIsDefeatAndPauseIsRefusedAfter()
    {
        Load("BattleScene");
        WaitUntil(() => PlayerTurn);
        var enemy = Get<Enemy>("Enemy");
        // Restarting turns with only the enemy leaves no player side, so killing it ends the
        // battle with no survivors.
        Get<TurnManager>("battleManager").StartTurns(new List<CombatEntity> { enemy });
        enemy.TakeDamage(999);
        Assert.NotNull(Logged("ПОРАЖЕНИЕ"));
        Assert.Null(Logged("ПОБЕДА"));

        // After the battle ends, Escape must not pause: time scale stays 1 and the pause canvas
        // stays hidden.
        Key(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("PauseCanvas"));
    }

    [Fact]
    public void Defeat_DragonPlaysItsDeathInsteadOfBeingEaten()
    {
        PlayerPrefs.SetInt("DragonhoodPoints", 15);
        Load("BattleScene");
        // The change is made on the loaded instance after the scene is up, so it applies to this
        // run.
        ScaleUpgradeManager.Instance.epochsConfig[0].dragonBaseDamage = 60;
        Wait(0.5f);
        Click(1);
        WaitUntil(() => Logged("ПОРАЖЕНИЕ") != null);
        Wait(2f);
        Assert.Equal("dead", Get<Animator>("DragonForm").CurrentState);
        Assert.DoesNotContain("eating", Get<Animator>("EnemyNormal").CurrentState);
        Assert.True(Shown("Player"));
    }

    [Fact]
    public void LastEpochWin_ShowsVictoryAndNewGameResetsSaves()
    {
        PlayerPrefs.SetInt("CurrentEpoch", 5);
        PlayerPrefs.SetInt("KnightScaleLevel", 4);
        PlayerPrefs.SetInt("DragonScaleLevel", 1);
        PlayerPrefs.SetInt("DragonScaleUnlocked", 1);
        Load("BattleScene");
        // Three crits, each followed by the enemy's turn, and a fourth crit end the battle.
        for (int hit = 0; hit < 3; hit++)
        {
            Attack();
            NextPlayerTurn();
        }
        Attack();
        WaitUntil(() => Shown("VictoryCanvas"));
        // The victory shows in the battle scene itself and saves 4 upgrade points.
        Assert.Equal(4, PlayerPrefs.GetInt("UpgradePoints"));
        Assert.Equal("BattleScene", Engine.ActiveScene);

        Point("NewGame");
        Click();
        Assert.Equal(0, PlayerPrefs.GetInt("KnightScaleLevel"));
        // The battle scene appears twice in the log: the first load, then the reload by New Game.
        Assert.Equal(2, Engine.Log.Count(line => line == "[scene] BattleScene"));
        Wait(0.1f);
        Assert.Equal(50, Get<Enemy>("Enemy").Health);
    }

    [Fact]
    public void Reward_AnOwnedAbilityIsNotAddedAgain()
    {
        Load("hr2");
        Wait(0.1f);
        AbilityDefinition claws = Scenes.Database.allAbilities[0];
        // The card showing the first ability is located by its shown ability, whichever slot holds
        // it.
        int card = new[] { "Card1", "Card2", "Card3" }.ToList().FindIndex(name => Get<AbilityCardUI>(name).CurrentAbility == claws);
        Point($"Card{card + 1}Pick");
        Click();
        // Picking an ability already in the inventory leaves the count at 2 and still closes the
        // rewards.
        Assert.Equal(2, Scenes.Inventory.unlockedAbilities.Count);
        Assert.False(Shown("Rewards"));
    }
}
