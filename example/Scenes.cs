/*
 * Builds the game's three scenes in code, plus the ability assets they share. Register makes the
 * assets and gives the engine one build method per scene name. Each build method creates that
 * scene's objects and wires components together, mostly through SceneKit.Set, which writes
 * serialized fields by name. The battle and upgrade scenes both begin with AddManagers, so each
 * holds its own GameFlowManager and ScaleUpgradeManager, filled with the same epoch and upgrade
 * tables. Database and Inventory are static, so every scene build refers to the same asset
 * objects.
 */
using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UltEvents;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The game's scenes (Intro, BattleScene, hr2) as the engine would load them from their scene
/// files, and the ability assets that they share. Art and sound are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set by MakeAssets. The upgrade scene's reward controller reads both, and the battle's
    /// loadout applier reads Inventory, so both scenes share one inventory object.
    /// </summary>
    public static AbilityDatabase Database { get; private set; }
    public static PlayerAbilityInventory Inventory { get; private set; }

    /// <summary>
    /// Used for the rage bar, the rage reset zone and the beast stage bar.
    /// </summary>
    private static readonly Color Orange = new Color(1f, 0.5f, 0f);

    /// <summary>
    /// Makes the assets once and registers the scenes under the names the scripts load.
    /// </summary>
    public static void Register()
    {
        // MakeAssets runs first so Database and Inventory are set before any build method can run.
        MakeAssets();
        Engine.RegisterScene("Intro", BuildIntro);
        Engine.RegisterScene("BattleScene", BuildBattle);
        Engine.RegisterScene("hr2", BuildUpgrades);
    }

    private static void MakeAssets()
    {
        // Each ability is an AbilityDefinition asset whose abilityPrefab is a hidden object
        // carrying the component T. For example, Ability<ClawsBooster> yields a ClawsPrefab
        // holding a ClawsBooster. The asset name is the first argument; displayName and
        // description are the text shown to the player.
        AbilityDefinition Ability<T>(string name, string displayName, string description) where T : AbilityBase
        {
            // A prefab is an asset, not a scene object: it stays inactive and outlives scene loads.
            var prefab = new GameObject(name + "Prefab");
            prefab.SetActive(false);
            Object.DontDestroyOnLoad(prefab);
            prefab.AddComponent<T>();
            var definition = ScriptableObject.CreateInstance<AbilityDefinition>();
            definition.name = name;
            definition.displayName = displayName;
            definition.description = description;
            definition.icon = new Sprite { name = name + "Icon" };
            definition.abilityPrefab = prefab;
            return definition;
        }

        AbilityDefinition claws = Ability<ClawsBooster>("Claws", "Когти", "+3 к урону, но блок слабее на 20%.");
        AbilityDefinition scales = Ability<ScalesAbility>("Scales", "Чешуя", "Каждый удар по вам слабее на 90%.");
        AbilityDefinition vampirism = Ability<VampirismAbility>("Vampirism", "Вампиризм", "Лечит на 10% нанесённого урона.");

        // The database lists all three abilities in this order.
        Database = ScriptableObject.CreateInstance<AbilityDatabase>();
        Database.allAbilities = new List<AbilityDefinition> { claws, scales, vampirism };

        Inventory = ScriptableObject.CreateInstance<PlayerAbilityInventory>();
        // Scales is in the database but starts neither unlocked nor in the loadout. The two lists
        // are separate objects, so changing one does not change the other.
        Inventory.unlockedAbilities = new List<AbilityDefinition> { claws, vampirism };
        Inventory.activeLoadout = new List<AbilityDefinition> { claws, vampirism };
    }

    /// <summary>
    /// The managers that every game scene holds; the first of each survives scene loads.
    /// </summary>
    private static GameFlowManager AddManagers()
    {
        // Every load of either scene makes a new pair of manager objects. BuildBattle keeps the
        // returned flow manager to bind its menu buttons.
        GameFlowManager flow = new GameObject("GameFlow").AddComponent<GameFlowManager>();
        // This is the name under which Register registered BuildUpgrades.
        flow.upgradeSceneName = "hr2";

        ScaleUpgradeManager upgrades = new GameObject("Upgrades").AddComponent<ScaleUpgradeManager>();
        // Five epochs in order. Epoch takes reward, damage and health, so the third gives
        // baseRewardPoints 2, dragonBaseDamage 5 and dragonMaxHealth 70. Rewards run 1, 1, 2, 2, 3
        // and dragon health 50 up to 100.
        upgrades.epochsConfig = new List<EpochSettings>
        {
            Epoch("Эпоха I", 1, 3, 50),
            Epoch("Эпоха II", 1, 4, 60),
            Epoch("Эпоха III", 2, 5, 70),
            Epoch("Эпоха IV", 2, 6, 85),
            Epoch("Эпоха V", 3, 8, 100),
        };
        upgrades.dragonhoodConfig = new DragonhoodSettings { pointsForBeast = 5, pointsForDragon = 15, maxDragonPoints = 25 };
        // Knight nodes cost 1, 2, 2 and 3, each with a dragonhood modifier of -1. The unlock nodes
        // carry value 0.
        upgrades.knightUpgrades = new List<UpgradeNode>
        {
            Node("Твёрдая рука", "Зона крита шире на 5%.", UpgradeType.CritZoneExpand, 0.05f, 1, -1),
            Node("Точный удар", "Крит бьёт на 25% сильнее.", UpgradeType.CritDamageIncrease, 0.25f, 2, -1),
            Node("Холодная голова", "На шкале появляется зона сброса ярости.", UpgradeType.UnlockRageReset, 0f, 2, -1),
            Node("Серия", "Каждый крит подряд добавляет урон.", UpgradeType.UnlockCritCombo, 0f, 3, -1),
        };
        // Dragon nodes cost 1, 2, 2 and 3 with modifiers 3, 3, 4 and 5. Both lists hold four
        // nodes, matching the four buttons BuildUpgrades makes per chain.
        upgrades.dragonUpgrades = new List<UpgradeNode>
        {
            Node("Драконья шкала", "В бою появляется вторая шкала.", UpgradeType.UnlockDragonScale, 0f, 1, 3),
            Node("Инстинкт", "Шкалы останавливаются по очереди.", UpgradeType.UnlockSequentialMode, 0f, 2, 3),
            Node("Зоркость", "Зона крита драконьей шкалы шире на 5%.", UpgradeType.CritZoneExpand, 0.05f, 2, 4),
            Node("Пламя", "Крит драконьей шкалы бьёт на 50% сильнее.", UpgradeType.CritDamageIncrease, 0.5f, 3, 5),
        };
        return flow;
    }

    /// <summary>
    /// The argument order is reward, damage, health, as assigned in the initializer.
    /// </summary>
    private static EpochSettings Epoch(string name, int reward, int damage, int health) =>
        new EpochSettings { epochName = name, baseRewardPoints = reward, dragonBaseDamage = damage, dragonMaxHealth = health };

    private static UpgradeNode Node(string name, string description, UpgradeType type, float value, int cost, int dragonhood) =>
        new UpgradeNode { upgradeName = name, description = description, upgradeType = type, value = value, cost = cost, dragonhoodModifier = dragonhood };

    private static void AddCamera()
    {
        // Tagged MainCamera so Camera.main finds it. It sits at z -10, behind the z 0 plane where
        // World places objects.
        GameObject camera = World("Main Camera", null, 0f, 0f, 0f, 0f, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0f, 0f, -10f);
    }

    private static void BuildIntro()
    {
        AddCamera();
        Transform canvas = Canvas("IntroCanvas").transform;
        var lines = new List<GameObject>
        {
            Label("Line1", canvas, 960f, 700f, "Рыцарь пошёл убить дракона.").gameObject,
            Label("Line2", canvas, 960f, 600f, "Кровь дракона попала на него.").gameObject,
            Label("Line3", canvas, 960f, 500f, "С каждой победой в нём всё больше дракона.").gameObject,
        };
        new GameObject("Intro").AddComponent<IntroManager>()
            .Set("_introObjects", lines)
            .Set("_revealSound", new AudioClip { name = "boom" });
    }

    private static void BuildBattle()
    {
        // Managers come first, then the camera, then MouseLookTarget and CameraSwayInterference,
        // each on its own empty object at the origin.
        GameFlowManager flow = AddManagers();
        AddCamera();
        World("LookTarget", null, 0f, 0f, 0f, 0f, typeof(MouseLookTarget));
        World("Sway", null, 0f, 0f, 0f, 0f, typeof(CameraSwayInterference));

        // Tagged battleManager. BattleManager is added to this same object near the end of the
        // method.
        var battle = new GameObject("battleManager", typeof(TurnManager)) { tag = "battleManager" };
        TurnManager turns = battle.GetComponent<TurnManager>();

        // The HUD listens before the fighters send their first values.
        Transform hud = Canvas("HUD").transform;
        // Each display is a label with an EntityStatsUI that knows its stat type and its label.
        // The fighter it follows is set further down, once both fighters exist. Player stats sit
        // at x 300, enemy stats at x 1620, with health 50 pixels above damage.
        EntityStatsUI Stat(string name, float x, float y, EntityStatsUI.StatType type)
        {
            TextMeshProUGUI label = Label(name, hud, x, y);
            return label.gameObject.AddComponent<EntityStatsUI>().Set("_statType", type).Set("_text", label);
        }
        EntityStatsUI playerHealth = Stat("PlayerHealth", 300f, 1000f, EntityStatsUI.StatType.Health);
        EntityStatsUI playerDamage = Stat("PlayerDamage", 300f, 950f, EntityStatsUI.StatType.Damage);
        EntityStatsUI enemyHealth = Stat("EnemyHealth", 1620f, 1000f, EntityStatsUI.StatType.Health);
        EntityStatsUI enemyDamage = Stat("EnemyDamage", 1620f, 950f, EntityStatsUI.StatType.Damage);

        // The rage bar starts empty, with its text label 40 pixels below it.
        EnemyRageUI rageUi = Ui("Rage", hud, 1620f, 880f, 0f, 0f, typeof(RectTransform)).AddComponent<EnemyRageUI>();
        Image rageBar = Picture("RageBar", rageUi.transform, 0f, 0f, 300f, 30f, Orange);
        rageBar.fillAmount = 0f;
        rageUi.Set("_rageFillImage", rageBar).Set("_rageText", Label("RageText", rageUi.transform, 0f, -40f));

        new GameObject("TurnIndicator").AddComponent<TurnIndicatorManager>()
            .Set("_turnManager", turns)
            .Set("_playerIndicator", Label("PlayerTurn", hud, 300f, 880f, "Ваш ход").gameObject)
            .Set("_enemyIndicator", Label("EnemyTurn", hud, 1620f, 820f, "Ход врага").gameObject);

        // One window holds both timing bars and its own CanvasGroup, and starts in Simultaneous
        // mode.
        AttackScaleManager window = Ui("AttackWindow", hud, 960f, 860f, 0f, 0f, typeof(RectTransform), typeof(CanvasGroup)).AddComponent<AttackScaleManager>();
        // Each bar is a 400 pixel gray track with a 6 by 40 white cursor. The crit, miss and rage
        // reset zones start at zero width. The rage zone starts hidden, and its share is set to
        // 0.1.
        AttackScaleUI Bar(string name, float y, CharacterType fighter)
        {
            GameObject bar = Ui(name, window.transform, 0f, y, 0f, 0f, typeof(RectTransform));
            RectTransform Part(string part, float x, float width, float height, Color color) =>
                (RectTransform)Picture(name + part, bar.transform, x, 0f, width, height, color).transform;
            RectTransform track = Part("Track", 0f, 400f, 30f, Color.gray);
            RectTransform crit = Part("Crit", 0f, 0f, 30f, Color.yellow);
            RectTransform miss = Part("Miss", -140f, 0f, 30f, Color.red);
            RectTransform rageZone = Part("RageReset", 150f, 0f, 30f, Orange);
            rageZone.gameObject.SetActive(false);
            RectTransform cursor = Part("Cursor", 0f, 6f, 40f, Color.white);
            // AttackScaleUI is fetched below, not added, so it must already be on the bar by then;
            // otherwise Set gets a null target and throws.
            bar.AddComponent<ScaleUpgradeApplier>().currentFighter = fighter;
            return bar.GetComponent<AttackScaleUI>()
                .Set("_barRect", track).Set("_cursorRect", cursor)
                .Set("_critZoneRect", crit).Set("_missZoneRect", miss).Set("_rageResetZoneRect", rageZone)
                .Set("_rageResetZonePercent", 0.1f);
        }
        // The knight bar sits 50 pixels above the window centre and the dragon bar 50 below. The
        // list order is knight, then dragon.
        window.Set("_scales", new List<AttackScaleUI> { Bar("KnightBar", 50f, CharacterType.Knight), Bar("DragonBar", -50f, CharacterType.Dragon) })
            .Set("_mainCanvasGroup", window.GetComponent<CanvasGroup>())
            .Set("_mode", AttackScaleManager.MinigameMode.Simultaneous);

        // The player is at (-4, -0.5) with a 2 by 3 box; the enemy is at (4, 0.5) with a 3 by 3
        // box. These boxes are what Physics.Raycast can hit.
        GameObject player = World("Player", null, -4f, -0.5f, 2f, 3f);
        player.tag = "Player";
        // The player gets 40 health, 10 base damage, 20 heavy damage and initiative 2, against the
        // enemy's initiative 1. Set also reaches Initiative through a property backing field if no
        // plain field has that name.
        PlayerAttack attack = player.AddComponent<PlayerAttack>()
            .Set("_maxHealth", 40).Set("_baseDamage", 10).Set("_heavyDamage", 20).Set("Initiative", 2)
            .Set("_turnManager", turns).Set("_attackScaleManager", window);
        PlayerVisualManager playerVisuals = player.AddComponent<PlayerVisualManager>();
        playerVisuals.humanVisual = Visual("Human", player.transform);
        playerVisuals.beastVisual = Visual("Beast", player.transform);
        playerVisuals.dragonVisual = Visual("DragonForm", player.transform);
        player.AddComponent<HoverAnimation>();
        // The action camera is a child of the player, so it follows the player.
        attack.Set("_comboManager", player.AddComponent<PlayerComboManager>())
            .Set("_actionCamera", World("ActionCamera", player.transform, 0f, 0f, 0f, 0f, typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>())
            .Set("_impulseSource", player.AddComponent<CinemachineImpulseSource>());

        GameObject enemyObject = World("Enemy", null, 4f, 0.5f, 3f, 3f);
        Enemy enemy = enemyObject.AddComponent<Enemy>().Set("Initiative", 1).Set("_turnManager", turns);
        EnemyVisualManager enemyVisuals = enemyObject.AddComponent<EnemyVisualManager>();
        enemyVisuals.normalVisual = Visual("EnemyNormal", enemyObject.transform);
        enemyVisuals.trueDragonVisual = Visual("EnemyTrueForm", enemyObject.transform);
        EnemyRage rage = enemyObject.AddComponent<EnemyRage>();
        enemyObject.AddComponent<HoverAnimation>();
        enemy.Set("_impulseSource", enemyObject.AddComponent<CinemachineImpulseSource>());

        // The player's attack event calls the enemy's IncreasingRage and its defend event calls
        // ReducingRage. ApplyPendingRage also runs on every OnRoundStarted.
        attack.Set("_onAttackEvent", new UltEvent().AddPersistentCall(rage.IncreasingRage))
            .Set("_onDefendEvent", new UltEvent().AddPersistentCall(rage.ReducingRage));
        turns.OnRoundStarted.AddListener(rage.ApplyPendingRage);
        // The stat displays get their fighters only now that both fighters exist.
        playerHealth.Set("_target", attack);
        playerDamage.Set("_target", attack);
        enemyHealth.Set("_target", enemy);
        enemyDamage.Set("_target", enemy);
        rageUi.Set("_enemyRage", rage);

        // This is the same Inventory object that the upgrade scene's reward controller gets.
        PlayerLoadoutApplier loadout = new GameObject("Loadout").AddComponent<PlayerLoadoutApplier>().Set("playerInventory", Inventory);

        // Added last, so the battle starts after every fighter and display has started.
        BattleManager manager = battle.AddComponent<BattleManager>();
        // Resume goes to the battle manager and Restart and Quit to GameMenuController. Menu goes
        // to this scene's own GameFlowManager.
        GameObject pause = Canvas("PauseCanvas");
        GameMenuController menu = pause.AddComponent<GameMenuController>();
        Label("PauseTitle", pause.transform, 960f, 700f, "Пауза");
        Button("Resume", pause.transform, 960f, 600f, "Продолжить", manager.TogglePause);
        Button("Restart", pause.transform, 960f, 520f, "Заново", menu.RestartLevel);
        Button("Menu", pause.transform, 960f, 440f, "Меню", flow.LoadUpgradeScene);
        Button("Quit", pause.transform, 960f, 360f, "Выход", menu.QuitGame);

        // Defeat offers only a retry. Victory offers a new game through RestartGameLogic, which
        // lives on the victory canvas.
        GameObject defeat = Canvas("DefeatCanvas");
        Label("DefeatTitle", defeat.transform, 960f, 700f, "Вас съели");
        Button("Retry", defeat.transform, 960f, 440f, "Ещё раз", flow.LoadBattleScene);

        GameObject victory = Canvas("VictoryCanvas");
        RestartGameLogic restart = victory.AddComponent<RestartGameLogic>();
        Label("VictoryTitle", victory.transform, 960f, 700f, "Дракон повержен");
        Button("NewGame", victory.transform, 960f, 440f, "Новая игра", restart.RestartGameAndResetSaves);

        // None of the three canvases is deactivated in this method.
        manager.Set("_pauseCanvas", pause).Set("_defeatCanvas", defeat).Set("_victoryCanvas", victory).Set("_loadoutApplier", loadout);
    }

    private static void BuildUpgrades()
    {
        // The flow manager is not kept here; the battle button below goes through
        // _GameSceneManager instead.
        AddManagers();
        AddCamera();

        GameObject mainCanvas = Canvas("MainCanvas");
        GameObject dragonCanvas = Canvas("DragonCanvas");
        GameObject knightCanvas = Canvas("KnightCanvas");
        // Each hero gets a 2 by 3 box for clicks, an ObjectClicker told its CharacterType, and a
        // hover colour change. The dragon is at x -4 and the knight at x 4.
        GameObject Hero(string name, float x, CharacterType character)
        {
            GameObject hero = World(name, null, x, 0f, 2f, 3f, typeof(SpriteRenderer));
            hero.AddComponent<ObjectClicker>().character = character;
            hero.AddComponent<HoverSpriteColorChange>();
            return hero;
        }
        GameObject dragon = Hero("Dragon", -4f, CharacterType.Dragon);
        GameObject knight = Hero("Knight", 4f, CharacterType.Knight);

        _GameSceneManager screens = new GameObject("GameScene").AddComponent<_GameSceneManager>();
        screens.mainCanvas = mainCanvas;
        screens.dragonCanvas = dragonCanvas;
        screens.knightCanvas = knightCanvas;
        screens.dragonObject = dragon;
        screens.knightObject = knight;

        // Builds four buttons on the hero's canvas, stepping down 120 pixels from y 900 (900, 780,
        // 660, 540). Each button has a Glow child with an Animator. The info label sits below them
        // at y 340.
        void Chain(GameObject canvas, string hero, CharacterType character, float x)
        {
            UpgradeChainPanel panel = Ui(hero + "Chain", canvas.transform, 0f, 0f, 0f, 0f, typeof(RectTransform)).AddComponent<UpgradeChainPanel>();
            panel.characterType = character;
            for (int i = 0; i < 4; i++)
            {
                GameObject button = Ui($"{hero}Up{i + 1}", panel.transform, x, 900f - i * 120f, 200f, 80f,
                    typeof(RectTransform), typeof(Image), typeof(UpgradeButtonUI), typeof(SimpleHoverAnimation));
                Ui($"{hero}Up{i + 1}Glow", button.transform, 0f, 0f, 0f, 0f, typeof(RectTransform), typeof(Animator));
            }
            panel.infoText = Label(hero + "Info", canvas.transform, x, 340f);
        }
        // The dragon chain sits at the left edge (x 200) and the knight chain at the right (x
        // 1720).
        Chain(dragonCanvas, "Dragon", CharacterType.Dragon, 200f);
        Chain(knightCanvas, "Knight", CharacterType.Knight, 1720f);

        TextMeshProUGUI points = Label("Points", mainCanvas.transform, 960f, 1020f);
        // AnimatedPointsUI writes into the same label it sits on.
        points.gameObject.AddComponent<AnimatedPointsUI>().Set("_pointsText", points);

        // Three bars 100 pixels apart in white, orange and red, with an icon 40 pixels under each.
        DragonhoodUI hood = Ui("Dragonhood", mainCanvas.transform, 300f, 1000f, 0f, 0f, typeof(RectTransform)).AddComponent<DragonhoodUI>();
        hood.humanBar = Picture("HumanBar", hood.transform, -100f, 0f, 90f, 20f, Color.white);
        hood.beastBar = Picture("BeastBar", hood.transform, 0f, 0f, 90f, 20f, Orange);
        hood.dragonBar = Picture("DragonBar", hood.transform, 100f, 0f, 90f, 20f, Color.red);
        hood.humanIcon = Picture("HumanIcon", hood.transform, -100f, -40f, 40f, 40f, Color.white);
        hood.beastIcon = Picture("BeastIcon", hood.transform, 0f, -40f, 40f, 40f, Color.white);
        hood.dragonIcon = Picture("DragonIcon", hood.transform, 100f, -40f, 40f, 40f, Color.white);

        EpochTimelineUI timeline = Ui("Timeline", mainCanvas.transform, 1500f, 1000f, 0f, 0f, typeof(RectTransform)).AddComponent<EpochTimelineUI>();
        timeline.epochIcons = new List<Image>();
        // Four icons, for epochs 2 to 5, centred on the timeline: (epoch - 3.5) * 80 gives x -120,
        // -40, 40 and 120.
        for (int epoch = 2; epoch <= 5; epoch++)
        {
            timeline.epochIcons.Add(Picture("Epoch" + epoch, timeline.transform, (epoch - 3.5f) * 80f, 0f, 60f, 60f, Color.white));
        }

        GameObject tutorialCanvas = Canvas("TutorialCanvas");
        Label("TutorialText", tutorialCanvas.transform, 960f, 120f, "Нажмите на рыцаря или дракона, чтобы открыть прокачку.");
        // The tutorial canvas starts active; FirstEpochTutorial gets it.
        new GameObject("Tutorial").AddComponent<FirstEpochTutorial>().Set("_tutorialCanvas", tutorialCanvas);

        Button("ToBattle", mainCanvas.transform, 1760f, 80f, "В бой", screens.LoadBattleScene);

        AbilityRewardController rewards = Ui("Rewards", mainCanvas.transform, 960f, 800f, 0f, 0f, typeof(RectTransform)).AddComponent<AbilityRewardController>();
        GameObject slots = Ui("Slots", rewards.transform, 0f, 0f, 0f, 0f, typeof(RectTransform));
        // Three cards 300 pixels apart (x -300, 0, 300). Each has an info label, an icon and a
        // Pick button with no listener added here.
        for (int i = 0; i < 3; i++)
        {
            string name = $"Card{i + 1}";
            AbilityCardUI card = Ui(name, slots.transform, (i - 1) * 300f, 0f, 260f, 160f, typeof(RectTransform)).AddComponent<AbilityCardUI>();
            card.Set("infoText", Label(name + "Info", card.transform, 0f, 40f))
                .Set("iconImage", Picture(name + "Icon", card.transform, -100f, 40f, 40f, 40f, Color.white))
                .Set("selectButton", Button(name + "Pick", card.transform, 0f, -40f, "Выбрать"));
            // An AbilityDefinition sent through a card's OnCardSelected goes to the controller's
            // SelectAbility.
            card.OnCardSelected = new UltEvent<AbilityDefinition>().AddPersistentCall(rewards.SelectAbility);
        }
        rewards.Set("abilityDatabase", Database).Set("playerInventory", Inventory).Set("slotsParent", slots.transform);

        // A 2 by 1.5 box below the heroes. Its CanvasSwitcher shows the book canvas in place of
        // the main canvas and lists both heroes as sceneObjects; Back calls CloseCanvas.
        GameObject book = World("Book", null, 0f, -3f, 2f, 1.5f, typeof(SpriteRenderer));
        CanvasSwitcher switcher = book.AddComponent<CanvasSwitcher>();
        book.AddComponent<HoverColorChange>();
        GameObject bookCanvas = Canvas("BookCanvas");
        Label("BookText", bookCanvas.transform, 960f, 700f, "Летопись: пять эпох, и в конце дракон.");
        Button("Back", bookCanvas.transform, 1500f, 80f, "Назад", switcher.CloseCanvas);
        // The book canvas starts hidden, unlike every other canvas in this scene.
        bookCanvas.SetActive(false);
        switcher.canvasToShow = bookCanvas;
        switcher.canvasToHide = mainCanvas;
        switcher.sceneObjects = new[] { dragon, knight };
    }
}
