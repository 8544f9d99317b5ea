/*
 * Plays the example game through its scenes, one test per job, using the Play base class to load
 * scenes, advance scaled time, move the pointer, press buttons and keys and read what is shown.
 * PlayerPrefs values set before Load stand in for saved progress, and a test that needs a second
 * setup calls Restart first and then writes its preferences and loads again. The assertions read
 * UI texts, active objects, Animator states, image colors and fills, and Engine.Log lines, so they
 * check behaviour the player sees. Their waits are chosen to land on either side of the delays the
 * scenes keep.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of the game, played through the example's scenes.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void Job01_IntroRevealsTextsThenLoadsBattle()
    {
        Load("Intro");
        // At 1.1 seconds only the first line has appeared; by 4.1 seconds all three have, each
        // with its own boom sound.
        Wait(1.1f);
        Assert.True(Shown("Line1"));
        Assert.False(Shown("Line2"));
        Wait(3f);
        Assert.True(Shown("Line1") && Shown("Line2") && Shown("Line3"));
        Assert.Equal(3, Engine.Log.Count(line => line == "[sound] boom"));
        // The intro requests BattleScene between 4.1 and 7.6 seconds after it loads.
        Wait(3.5f);
        Assert.Equal("BattleScene", Engine.ActiveScene);
    }

    [Fact]
    public void Job02_BattleStartsWithLoadoutAndRunsTurnsByInitiative()
    {
        Load("BattleScene");
        Wait(1f);
        GameObject player = Find("Player");
        Assert.Single(player.transform.GetComponents<ClawsBooster>());
        Assert.Single(player.transform.GetComponents<VampirismAbility>());
        // The loadout is applied only once, as one ClawsBooster, one VampirismAbility and a single
        // boost log line.
        Assert.Single(Engine.Log, line => line.StartsWith("[Игрок] Бусты применены!"));
        Assert.Equal("13", Text("PlayerDamage"));
        Assert.Equal("40", Text("PlayerHealth"));
        Assert.Equal("50", Text("EnemyHealth"));
        Assert.Equal("3", Text("EnemyDamage"));
        Assert.NotNull(Logged("[Дракон] планирует атаку. Урон: 3"));
        Assert.True(Shown("PlayerTurn"));
        Assert.False(Shown("EnemyTurn"));

        // Click(1) is the block input; Job04 shows that it sets IsBlocking, and here it also hands
        // the turn to the enemy.
        Click(1);
        Assert.True(Shown("EnemyTurn"));
        Assert.False(Shown("PlayerTurn"));
    }

    [Fact]
    public void Job03_BarsTurnIntoDamageBetweenBaseAndHeavy()
    {
        Load("BattleScene");
        // A normal hit takes the enemy from 50 to 32, so 18 damage, which lies between base damage
        // 13 and heavy damage 23 shown in Job11.
        Attack(crit: false);
        Assert.True(Shown("KnightBar"));
        Assert.False(Shown("DragonBar"));
        WaitUntil(() => Text("EnemyHealth") != "50");
        // The extra half second lets the health text settle after its first change, so a value
        // still on its way would fail the check.
        Wait(0.5f);
        Assert.Equal("32", Text("EnemyHealth"));
        Assert.Contains("Урон: 18", Logged("Игрок: Удар!"));
        Assert.False(Shown("AttackWindow"));
    }

    [Fact]
    public void Job04_BlockCutsTheEnemysNextHit()
    {
        Load("BattleScene");
        Wait(0.5f);
        Click(1);
        Assert.True(Get<PlayerAttack>("Player").IsBlocking);
        Wait(2f);
        // 3 damage with the block at 0.5 - 0.2 for the claws: round(2.1) = 2.
        Assert.Equal("38", Text("PlayerHealth"));
    }

    [Fact]
    public void Job05_EnemyHitsAfterItsDelayThenEndsItsTurn()
    {
        // Epoch 3 gives an enemy whose blocked hit takes the player from 40 to 36 and plays
        // strong_attack with a 1.5 camera impulse.
        PlayerPrefs.SetInt("CurrentEpoch", 3);
        Load("BattleScene");
        Wait(0.5f);
        Click(1);
        // At 0.9 seconds into the enemy turn the animator is still idle; by 1.4 seconds the strike
        // has played.
        Wait(0.9f);
        Assert.Equal("idle", Get<Animator>("EnemyNormal").CurrentState);
        Wait(0.5f);
        Assert.Equal("strong_attack", Get<Animator>("EnemyNormal").CurrentState);
        Assert.NotNull(Logged("[impulse] 1.5"));
        Assert.Equal(36, Get<PlayerAttack>("Player").Health);
        Wait(1f);
        Assert.True(Get<TurnManager>("battleManager").IsPlayerTurn);

        // A second hit during the first hit's punch leaves the size as it was.
        foreach (CombatEntity fighter in new CombatEntity[] { Get<PlayerAttack>("Player"), Get<Enemy>("Enemy") })
        {
            string size = fighter.transform.localScale.ToString();
            fighter.TakeDamage(1);
            Wait(0.1f);
            fighter.TakeDamage(1);
            Wait(1f);
            Assert.Equal(size, fighter.transform.localScale.ToString());
        }
    }

    [Fact]
    public void Job06_RageRisesOnHitsFallsOnBlocksAtRoundStart()
    {
        Load("BattleScene");
        // One landed hit raises rage to 1 of 3, a fill of 0.33, and raises the enemy's planned
        // damage from 3 to 8 for the next round.
        Attack();
        NextPlayerTurn();
        Wait(0.5f);
        Assert.Equal("1/3", Text("RageText"));
        Assert.Equal(0.33f, Get<Image>("RageBar").fillAmount, 2);
        Assert.Equal("8", Text("EnemyDamage"));

        // Blocking for a round brings rage back to 0 of 3, and the planned damage returns to 3.
        Click(1);
        NextPlayerTurn();
        Wait(0.5f);
        Assert.Equal("0/3", Text("RageText"));
        Assert.Equal("3", Text("EnemyDamage"));
    }

    [Fact]
    public void Job07_VictoryRewardsSavesAndLoadsUpgrades()
    {
        Load("BattleScene");
        // Three attacks, with a turn between each, bring the 50-health enemy down.
        Attack();
        NextPlayerTurn();
        Attack();
        NextPlayerTurn();
        Attack();
        WaitUntil(() => Logged("ПОБЕДА") != null);
        // Victory grants one upgrade point and one dragonhood point, and moves the epoch from 1 to
        // 2.
        Assert.Equal(1, PlayerPrefs.GetInt("UpgradePoints"));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentEpoch"));
        Assert.Equal(1, PlayerPrefs.GetInt("DragonhoodPoints"));
        // The switch to hr2 comes between 1.9 and 2.1 seconds after the victory check passes.
        Wait(1.9f);
        Assert.Equal("BattleScene", Engine.ActiveScene);
        Wait(0.2f);
        Assert.Equal("hr2", Engine.ActiveScene);
    }

    [Fact]
    public void Job08_DefeatedHumanIsEatenAndDefeatScreenWaitsItsDelay()
    {
        Load("BattleScene");
        // With block mitigation 0.3, a 60-damage hit still deals 60 * 0.7 = 42, more than the
        // player's 40 health, so the first enemy turn ends the battle.
        ScaleUpgradeManager.Instance.epochsConfig[0].dragonBaseDamage = 60;
        Wait(0.5f);
        Click(1);
        WaitUntil(() => Logged("ПОРАЖЕНИЕ") != null);
        // The knight is eaten 1.1 seconds after the defeat and gone by 1.4 seconds, and the defeat
        // canvas appears only between 2.4 and 2.6 seconds.
        Wait(1.1f);
        Assert.Equal("eating_knight", Get<Animator>("EnemyNormal").CurrentState);
        Wait(0.3f);
        Assert.False(Shown("Player"));
        Wait(1f);
        Assert.False(Shown("DefeatCanvas"));
        Wait(0.2f);
        Assert.True(Shown("DefeatCanvas"));

        // Retry restores the enemy to 50 health and shows the player again.
        Point("Retry");
        Click();
        Wait(0.1f);
        Assert.Equal("50", Get<Enemy>("Enemy").Health.ToString());
        Assert.True(Shown("Player"));
    }

    [Fact]
    public void Job09_EscapePausesAndResumes()
    {
        Load("BattleScene");
        Wait(0.5f);
        Key(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("PauseCanvas"));
        // With timeScale at 0, scaled time must not move across a one-second wait.
        float paused = Time.time;
        Wait(1f);
        Assert.Equal(paused, Time.time);

        Point("Resume");
        Click();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("PauseCanvas"));
    }

    [Fact]
    public void Job10_VisualsFollowTheDragonhoodStageAndEpoch()
    {
        // Five dragonhood points give the beast stage while the enemy keeps its normal form.
        PlayerPrefs.SetInt("DragonhoodPoints", 5);
        Load("BattleScene");
        Assert.True(Shown("Beast"));
        Assert.False(Shown("Human"));
        Assert.True(Shown("EnemyNormal"));

        Restart();
        // After Restart, 15 points and epoch 5 give the dragon form and the enemy's true form
        // instead.
        PlayerPrefs.SetInt("DragonhoodPoints", 15);
        PlayerPrefs.SetInt("CurrentEpoch", 5);
        Load("BattleScene");
        Assert.True(Shown("DragonForm"));
        Assert.True(Shown("EnemyTrueForm"));
        Assert.False(Shown("EnemyNormal"));
    }

    [Fact]
    public void Job11_AbilitiesChangeStatsHitsAndHealing()
    {
        Load("BattleScene");
        Wait(0.5f);
        var player = Get<PlayerAttack>("Player");
        // With the claws, heavy damage is base damage plus 10, and block mitigation is 0.3.
        Assert.Equal(13, player.BaseDamage);
        Assert.Equal(23, player.HeavyDamage);
        Assert.Equal(0.3f, player.BlockMitigation, 3);

        Click(1);
        // The blocked hit takes 40 to 38; the heavy attack then takes the enemy from 50 to 27 (23
        // damage), and the player's health is healed back to 40.
        WaitUntil(() => player.Health == 38);
        Attack();
        WaitUntil(() => Get<Enemy>("Enemy").Health == 27);
        Assert.Equal(40, player.Health);

        Restart();
        // Adding the ability at index 1, the scales card in Job12, makes the blocked enemy hit
        // leave health at 40.
        Scenes.Inventory.activeLoadout.Add(Scenes.Database.allAbilities[1]);
        Load("BattleScene");
        Wait(0.5f);
        Click(1);
        Wait(2f);
        Assert.Equal(40, Get<PlayerAttack>("Player").Health);
    }

    [Fact]
    public void Job12_RewardPanelDealsDistinctCardsAndAddsThePick()
    {
        Load("hr2");
        Wait(0.1f);
        var cards = new[] { "Card1", "Card2", "Card3" }.Select(Get<AbilityCardUI>).ToList();
        Assert.Equal(3, cards.Select(c => c.CurrentAbility).Distinct().Count());
        AbilityDefinition scales = Scenes.Database.allAbilities[1];
        // Card names are numbered from 1, so the index of the card showing the scales is shifted
        // by one.
        string pick = "Card" + (cards.FindIndex(c => c.CurrentAbility == scales) + 1);
        Assert.Contains("Чешуя", Text(pick + "Info"));

        Point(pick + "Pick");
        Click();
        // A pick adds the ability exactly once and closes the reward panel.
        Assert.Equal(1, Scenes.Inventory.unlockedAbilities.Count(a => a == scales));
        Assert.False(Shown("Rewards"));
    }

    [Fact]
    public void Job13_HeroScreensAndCanvasSwitcherOpenAndClose()
    {
        Load("hr2");
        Wait(0.1f);
        Point("Knight");
        Click();
        Assert.True(Shown("KnightCanvas"));
        Assert.False(Shown("Dragon"));
        // The pointer is still on the knight, so this second click closes the knight screen again
        // and brings back the dragon and main canvas.
        Click();
        Assert.False(Shown("KnightCanvas"));
        Assert.True(Shown("Dragon") && Shown("MainCanvas"));

        Point("Book");
        Click();
        Assert.True(Shown("BookCanvas"));
        Assert.False(Shown("MainCanvas") || Shown("Dragon") || Shown("Knight"));
        Point("Back");
        Click();
        Assert.False(Shown("BookCanvas"));
        Assert.True(Shown("MainCanvas") && Shown("Dragon") && Shown("Knight"));
    }

    [Fact]
    public void Job14_BuyingUpgradesSpendsPointsAndMovesDragonhood()
    {
        // Four points are spent on the dragon upgrades clicked below, leaving 1.
        PlayerPrefs.SetInt("UpgradePoints", 4);
        Load("hr2");
        Wait(0.1f);
        Point("Dragon");
        Click();
        Point("DragonUp1");
        Assert.Contains("Драконья шкала", Text("DragonInfo"));
        Assert.Contains("Стоимость: 1", Text("DragonInfo"));
        Click();
        Point("DragonUp2");
        Click();
        Point("DragonUp4");
        Click();
        Wait(0.6f);
        Assert.Equal("1", Text("Points"));
        // Up1 is yellow, Up3 white and Up4 gray after the buys; Up4 was clicked but still shows
        // gray.
        Assert.Equal(Color.yellow.ToString(), Get<Image>("DragonUp1").color.ToString());
        Assert.Equal(Color.white.ToString(), Get<Image>("DragonUp3").color.ToString());
        Assert.Equal(Color.gray.ToString(), Get<Image>("DragonUp4").color.ToString());
        // The human bar stays full while the beast bar shows 0.1, and only the beast icon is left
        // white.
        Assert.Equal(1f, Get<Image>("HumanBar").fillAmount);
        Assert.Equal(0.1f, Get<Image>("BeastBar").fillAmount, 3);
        Assert.Equal(Color.white.ToString(), Get<Image>("BeastIcon").color.ToString());
        Assert.NotEqual(Color.white.ToString(), Get<Image>("HumanIcon").color.ToString());
    }

    [Fact]
    public void Job15_BoughtUpgradesShapeTheBarsInBattle()
    {
        PlayerPrefs.SetInt("KnightScaleLevel", 4);
        PlayerPrefs.SetInt("DragonScaleLevel", 2);
        PlayerPrefs.SetInt("SequentialModeUnlocked", 1);
        PlayerPrefs.SetInt("DragonScaleUnlocked", 1);
        Load("BattleScene");
        Attack();
        // Knight level 4 widens the crit zone to 80 and shows the rage-reset zone; dragon scale
        // unlock shows the second bar.
        Assert.Equal(80f, ((RectTransform)Find("KnightBarCrit").transform).sizeDelta.x);
        Assert.True(Shown("KnightBarRageReset"));
        Assert.True(Shown("DragonBar"));
        // Stopping the dragon bar must leave the knight bar's cursor where it stopped.
        float stopped = Cursor("KnightBar");
        StopBar("DragonBar", -20f, 20f);
        Assert.Equal(stopped, Cursor("KnightBar"));
        WaitUntil(() => Logged("Игрок: Удар!") != null);
        // Crit factors 1.25 and 1 average 1.125: 13 + 10 * 1.125 = 24, and the combo adds 1.
        Assert.Contains("Урон: 25", Logged("Игрок: Удар!"));
        Assert.True(ScaleUpgradeManager.Instance.EarnedCritBonusThisBattle);
    }

    [Fact]
    public void Job16_TimelineMarksEpochsAndTutorialShowsInEpochOne()
    {
        Load("hr2");
        Wait(0.1f);
        Assert.True(Shown("TutorialCanvas"));

        Restart();
        PlayerPrefs.SetInt("CurrentEpoch", 3);
        Load("hr2");
        Wait(1f);
        Assert.False(Shown("TutorialCanvas"));
        var timeline = Get<EpochTimelineUI>("Timeline");
        Assert.Equal(timeline.passedColor.ToString(), Get<Image>("Epoch2").color.ToString());
        Assert.Equal(timeline.currentColor.ToString(), Get<Image>("Epoch3").color.ToString());
        Assert.Equal(1.2f, Find("Epoch3").transform.localScale.x, 2);
        Assert.Equal(timeline.futureColor.ToString(), Get<Image>("Epoch4").color.ToString());
    }

    [Fact]
    public void Job17_ProgressIsSavedAndMenusMoveBetweenScenes()
    {
        // The preferences are saved to a temporary file so that the second load reads them back.
        string file = System.IO.Path.GetTempFileName();
        PlayerPrefs.FilePath = file;
        PlayerPrefs.SetInt("UpgradePoints", 2);
        Load("hr2");
        Wait(0.1f);
        Point("Knight");
        Click();
        Point("KnightUp1");
        Click();

        Restart();
        // Setting FilePath drops the values held in memory, so the reads that follow come from the
        // file written in the first phase.
        PlayerPrefs.FilePath = file;
        Load("hr2");
        Wait(0.1f);
        // The knight upgrade bought earlier cost 1 of the 2 points and is kept at level 1.
        Assert.Equal("1", Text("Points"));
        Assert.Equal(1, ScaleUpgradeManager.Instance.KnightCurrentLevel);
        System.IO.File.Delete(file);

        Point("ToBattle");
        Click();
        Assert.Equal("BattleScene", Engine.ActiveScene);
        Wait(0.5f);
        Key(KeyCode.Escape);
        Point("Restart");
        Click();
        // Loading BattleScene from the menu and restarting it from the pause screen each log one
        // scene load.
        Assert.Equal(2, Engine.Log.Count(line => line == "[scene] BattleScene"));
        Key(KeyCode.Escape);
        Point("Menu");
        Click();
        Assert.Equal("hr2", Engine.ActiveScene);
        Point("ToBattle");
        Click();
        Key(KeyCode.Escape);
        Point("Quit");
        Click();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Job18_HoverStatesAndCameraDrift()
    {
        Load("BattleScene");
        Point("Enemy");
        // Hovering the enemy flags its normal form only, not the human form.
        Assert.True(Get<Animator>("EnemyNormal").GetBool("isHovered"));
        Assert.False(Get<Animator>("Human").GetBool("isHovered"));
        Vector3 target = Find("LookTarget").transform.position;
        Vector3 sway = Find("Sway").transform.position;
        // Moving the mouse to the far screen corner ends the hover, moves the look target more
        // than 1.5 to the right and moves the sway.
        Engine.MoveMouse(1920f, 1080f);
        Wait(1f);
        Assert.False(Get<Animator>("EnemyNormal").GetBool("isHovered"));
        Assert.True(Find("LookTarget").transform.position.x > target.x + 1.5f);
        Assert.NotEqual(sway.ToString(), Find("Sway").transform.position.ToString());

        Restart();
        Load("hr2");
        Point("Knight");
        Assert.Equal(Color.yellow.ToString(), Get<SpriteRenderer>("Knight").color.ToString());
        Click();
        Point("KnightUp1");
        Assert.True(Get<Animator>("KnightUp1Glow").GetBool("isHovered"));
        // With the knight screen open and an upgrade hovered, the knight sprite is green instead
        // of the yellow it shows on hover.
        Assert.Equal(Color.green.ToString(), Get<SpriteRenderer>("Knight").color.ToString());
        Point("Knight");
        Click();
        Point("Book");
        Assert.Equal(Color.yellow.ToString(), Get<SpriteRenderer>("Book").material.color.ToString());
        // Moving away from the book returns its material color to white within 0.1 seconds.
        Engine.MoveMouse(1900f, 1000f);
        Wait(0.1f);
        Assert.Equal(Color.white.ToString(), Get<SpriteRenderer>("Book").material.color.ToString());
    }

    [Fact]
    public void Job19_PublicCallsWithNoCallerWork()
    {
        Load("BattleScene");
        Wait(0.5f);
        var turns = Get<TurnManager>("battleManager");
        // Raising the enemy's initiative by 5 makes it move first in the new round that starts
        // after the block.
        turns.AlterEntityInitiative(Get<Enemy>("Enemy"), 5);
        Click(1);
        WaitUntil(() => Engine.Log.Count(line => line.Contains("Начало нового раунда")) == 2);
        Assert.False(turns.IsPlayerTurn);

        var tooltip = new GameObject("Tooltip", typeof(RectTransform)).AddComponent<UpgradeTooltip>();
        Text Line(string name) => new GameObject(name).AddComponent<Text>();
        tooltip.Set("titleText", Line("Title")).Set("descriptionText", Line("Description")).Set("costText", Line("Cost"));
        tooltip.ShowTooltip(ScaleUpgradeManager.Instance.knightUpgrades[1], false);
        Engine.MoveMouse(100f, 200f);
        // The tooltip is placed 15 units to the right of and above the mouse: (100, 200) becomes
        // (115, 215).
        Engine.RunFrame(Frame);
        Assert.Equal("(115.00, 215.00, 0.00)", tooltip.transform.position.ToString());
        Assert.Equal("Точный удар", Text("Title"));
        Assert.Equal("Стоимость: 2", Text("Cost"));
        tooltip.HideTooltip();
        Assert.False(Shown("Tooltip"));

        PlayerAbilityInventory inventory = Scenes.Inventory;
        // SetActiveLoadout replaces the loadout rather than adding to it, and Reset empties the
        // unlocked abilities.
        inventory.SetActiveLoadout(new List<AbilityDefinition> { Scenes.Database.allAbilities[1] });
        Assert.Equal(new[] { Scenes.Database.allAbilities[1] }, inventory.activeLoadout);
        inventory.Reset();
        Assert.Empty(inventory.unlockedAbilities);

        Restart();
        Load("hr2");
        Wait(0.1f);
        Point("Knight");
        Click();
        // After ResetSelection and moving the pointer away, the knight sprite goes back to white.
        Get<HoverSpriteColorChange>("Knight").ResetSelection();
        Engine.MoveMouse(0f, 0f);
        Engine.RunFrame(Frame);
        Assert.Equal(Color.white.ToString(), Get<SpriteRenderer>("Knight").color.ToString());

        var rewards = Get<AbilityRewardController>("Rewards");
        // Removing the ability at index 2 leaves two to deal, so only two cards show.
        Scenes.Database.allAbilities.RemoveAt(2);
        rewards.ShowNewRewards();
        Assert.True(Shown("Card2"));
        Assert.False(Shown("Card3"));

        // A victory called directly moves the epoch to 2; after the timeline refreshes, epoch 2 is
        // drawn as current at scale 1.2.
        ScaleUpgradeManager.Instance.RewardBattleVictory();
        Get<EpochTimelineUI>("Timeline").UpdateTimeline();
        Wait(0.6f);
        Assert.Equal(1.2f, Find("Epoch2").transform.localScale.x, 2);
    }
}
