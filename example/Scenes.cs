using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds each scene the way its scene file holds it: objects, components, field values, button
/// wiring, prefabs and animator controllers.
/// </summary>
public static class Scenes
{
    #region Helpers
    public static void Register()
    {
        Engine.Scenes["Menu"] = Menu;
        Engine.Scenes["Controls"] = Controls;
        Engine.Scenes["Credits"] = Credits;
        Engine.Scenes["Exit"] = Exit;
        Engine.Scenes["Level1"] = Level1;
    }

    static GameObject Obj(string name, Transform parent = null)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent);
        return o;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, UnityAction click = null)
    {
        Button button = Add<Button>(name, parent);
        if (click != null)
        {
            button.onClick.AddListener(click);
        }
        return button;
    }

    static T Box<T>(string name, Vector3 position, Vector3 size, bool trigger = false) where T : Component
    {
        GameObject o = Obj(name);
        o.transform.position = position;
        BoxCollider box = o.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return o.GetComponent<T>() ?? o.AddComponent<T>();
    }

    /// <summary>
    /// A private [SerializeField], as the scene file sets it.
    /// </summary>
    static void Serialized(object target, string field, object value)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.SetValue(target, value);
        }
    }

    static HpBar Bar(Transform parent)
    {
        HpBar bar = Add<HpBar>("HpBar", parent);
        GameObject fill = new GameObject("Fill");
        fill.AddComponent<RectTransform>();
        fill.transform.SetParent(bar.transform);
        bar.hpBar = fill.AddComponent<Image>();
        return bar;
    }

    static MenuButton MenuBtn(Transform panel)
    {
        MenuButton menu = Add<MenuButton>("Menu", panel);
        menu.gameObject.AddComponent<Button>().onClick.AddListener(menu.Menu);
        return menu;
    }
    #endregion

    #region Menus
    static ButtonController MenuScreen(bool shown)
    {
        ButtonController controller = Add<ButtonController>("ButtonController");
        controller.menuScreen = Obj("MenuScreen").transform;
        controller.menuScreen.gameObject.SetActive(shown);
        Label("Title", controller.menuScreen, "MAIN MENU");
        controller.play = Btn("Play", controller.menuScreen, controller.PlayButton);
        controller.ctrl = Btn("Controls", controller.menuScreen, controller.ControlsButton);
        controller.creds = Btn("Credits", controller.menuScreen, controller.CreditsButton);
        controller.exit = Btn("Exit", controller.menuScreen, controller.ExitButton);
        return controller;
    }

    static void Menu()
    {
        MenuScreen(true);
    }

    static void Exit()
    {
        ButtonController controller = MenuScreen(false);
        controller.exitScreen = Obj("ExitScreen").transform;
        Label("Question", controller.exitScreen, "Are you sure?");
        Btn("Yes", controller.exitScreen, controller.ExitYes);
        Btn("No", controller.exitScreen, controller.ExitNo);
    }

    static void Controls()
    {
        Back back = Add<Back>("Controls");
        Label("Help", null, "Move: arrows. Attack: Q. Spear: W. Area: E. Pause: P.");
        Btn("Back", null, back.Credits);
    }

    static void Credits()
    {
        GameObject credits = Obj("Credits");
        credits.AddComponent<Back>();
        Manager manager = credits.AddComponent<Manager>();
        Label("Legal", null, "Legal info: a student game. All rights reserved by its authors.");
        Btn("Back", null, manager.backMenu);
        Btn("Close", null, manager.closeApp);
    }
    #endregion

    #region Level1
    static RuntimeAnimatorController PlayerController()
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController()
            .State("Layer.Movement.Idle", 1)
            .State("Layer.Movement.Movement", 1)
            .State("Layer.Attack", 1, (1f, "AttackEventEnd"))
            .State("Layer.Spear", 1, (1f, "SpearEventEnd"))
            .State("Layer.AOE", 1, (1f, "AOEEventEnd"))
            .State("Layer.Dead", 1)
            .Transition(null, "Layer.Dead", "Dead");
        foreach (string from in new[] { "Layer.Movement.Idle", "Layer.Movement.Movement" })
        {
            controller.Transition(from, "Layer.Attack", "Attack").Transition(from, "Layer.Spear", "Spear").Transition(from, "Layer.AOE", "AOE");
        }
        return controller
            .Transition("Layer.Movement.Idle", "Layer.Movement.Movement", "Moving")
            .Transition("Layer.Movement.Movement", "Layer.Movement.Idle", "Moving", false);
    }

    /// <summary>
    /// A "damages" trigger that hurts the player by its SkillDmg for a short while.
    /// </summary>
    static GameObject Hit(string name, float size)
    {
        SkillDmg hit = Box<SkillDmg>(name, Vector3.zero, new Vector3(size, 2, size), true);
        hit.tag = "damages";
        hit.gameObject.layer = 2;
        hit.gameObject.AddComponent<LifeTimeDestroyer>().maxLifeTime = 0.5f;
        return Engine.Prefab(hit.gameObject);
    }

    static GameObject Effect<T>(string name, float lifeTime) where T : Component
    {
        T effect = Add<T>(name);
        effect.gameObject.AddComponent<LifeTimeDestroyer>().maxLifeTime = lifeTime;
        return Engine.Prefab(effect.gameObject);
    }

    static T Golem<T>(string attack, params (float, string)[] events) where T : EnemyGround
    {
        T golem = Add<T>(typeof(T).Name);
        golem.gameObject.AddComponent<CapsuleCollider>().size = new Vector3(1, 2, 1);
        golem.tag = "enemy";
        golem.gameObject.layer = 2;
        golem.gameObject.AddComponent<NavMeshAgent>().stoppingDistance = 1.5f;
        golem.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
            .State("Base Layer.Idle", 1)
            .State("Base Layer.FlyForward", 1)
            .State("Base Layer." + attack, 1, events)
            .State("Base Layer.Die", 1)
            .Transition(null, "Base Layer.Die", "hasDied");
        GameObject wave = Obj("Wave", Obj("RigPelvis", golem.transform).transform);
        wave.AddComponent<ParticleSystem>();
        wave.AddComponent<Renderer>();
        Serialized(golem, "bodyGolem", Add<SkinnedMeshRenderer>("Body", golem.transform).transform);
        Serialized(golem, "hpBar", Bar(golem.transform));
        Engine.Prefab(golem.gameObject);
        return golem;
    }

    static void Level1()
    {
        // Floor: 7 x 7 tiles of 2 units, the player's tile at the origin, tops at y 0.5.
        Transform origin = null;
        for (int row = 3; row >= -3; row--)
        {
            for (int col = -3; col <= 3; col++)
            {
                SquareBehaviour square = Box<SquareBehaviour>("Tile", new Vector3(2 * col, 0, 2 * row), Vector3.one);
                square.gameObject.AddComponent<Renderer>();
                square.tag = "Floor";
                square.gameObject.layer = 10;
                square.transform.localScale = new Vector3(2, 1, 2);
                square.speedDebuff = 0.5f;
                square.speedBuff = 1.5f;
                square.damageBuff = 2;
                origin = col == 0 && row == 0 ? square.transform : origin;
            }
        }
        Box<BoxCollider>("Below", new Vector3(0, -30, 0), new Vector3(100, 1, 100));
        Box<RenderGolemActivator>("RenderGolemActivator", new Vector3(0, 1.5f, 0), new Vector3(14, 4, 14), true).gameObject.layer = 2;

        Text waveText = Label("WaveText", null, "");
        Text nextWaveText = Label("NextWaveText", null, "");
        PlayerButton[] skills = new PlayerButton[3];
        for (int i = 0; i < 3; i++)
        {
            skills[i] = Add<PlayerButton>("QWE".Substring(i, 1));
            skills[i].skillId = i + 1;
            skills[i].gameObject.AddComponent<Button>().onClick.AddListener(skills[i].activateSkill);
        }

        Player player = Add<Player>("Player");
        player.transform.position = new Vector3(0, 1.5f, 0);
        player.gameObject.AddComponent<CapsuleCollider>().size = new Vector3(1, 2, 1);
        player.tag = "Player";
        player.gameObject.layer = 2;
        player.gameObject.AddComponent<Rigidbody>();
        player.gameObject.AddComponent<Animator>().runtimeAnimatorController = PlayerController();
        player.diagonalMaxTimer = 5;
        player.diagonalToAxisMaxTimer = 5;
        player.square = origin;
        player.hpBarPlayer = Bar(player.transform);
        player.buttonQ = skills[0];
        player.panelButtonW = Obj("Cooldown", skills[1].transform).transform;
        player.panelButtonE = Obj("Cooldown", skills[2].transform).transform;
        player.explosionFX = Effect<ExplosionSkill>("Explosion", 1);
        player.projectileFX = Effect<SpearSkill>("Spear", 1.5f);

        CameraDampening cam = Add<CameraDampening>("Main Camera");
        cam.player = player.gameObject;
        cam.offset = new Vector3(-10, 14, -10);

        SquaresManager squares = Add<SquaresManager>("SquaresManager");
        squares.player = player;
        squares.timeIdleDefaultColor = 5;
        squares.timeBlink = 2;
        squares.timeIdleWithColor = 5;
        squares.randBlack = 5;
        squares.randBlue = 20;
        squares.randGreen = 35;
        squares.randRed = 50;
        squares.randWhite = 90;
        squares.randYellow = 100;

        EnemyManager enemies = Add<EnemyManager>("EnemyManager");
        enemies.player = player.transform;
        enemies.waveText = waveText;
        enemies.nextWaveText = nextWaveText;
        enemies.spawnPoints = new Transform[3];
        Vector3[] spawns = { new Vector3(14, 1.5f, 0), new Vector3(-14, 1.5f, 0), new Vector3(0, 1.5f, 14) };
        for (int i = 0; i < 3; i++)
        {
            Box<BoxCollider>("Platform", spawns[i] - new Vector3(0, 1.5f, 0), new Vector3(3, 1, 3));
            enemies.spawnPoints[i] = Obj("SpawnPoint").transform;
            enemies.spawnPoints[i].position = spawns[i];
        }
        enemies.wavePrefab = Engine.Prefab(Add<Wave>("Wave").gameObject);
        BlueGolem blue = Golem<BlueGolem>("RightPunchAttack", (0.3f, "ActivateFistCollider"), (0.6f, "DeactivateFistCollider"), (1f, "ChooseIdleOrMovingToPlayer"));
        blue.fistCollider = Obj("Fist", blue.transform).AddComponent<BoxCollider>();
        blue.fistCollider.transform.localPosition = new Vector3(0, 0, 1);
        blue.fistCollider.size = new Vector3(0.8f, 0.8f, 1.2f);
        blue.fistCollider.isTrigger = true;
        blue.fistCollider.enabled = false;
        blue.fistCollider.tag = "damages";
        blue.fistCollider.gameObject.layer = 2;
        GreenGolem green = Golem<GreenGolem>("SpinAttack", (0.5f, "CreateSpinAttack"), (1f, "ChooseIdleOrMovingToPlayer"));
        green.spintAttack = Hit("SpinAttack", 4);
        RedGolem red = Golem<RedGolem>("ShockwaveAttack", (0.2f, "SetShockwavePos"), (0.7f, "CreateExplosionFX"), (1f, "ChooseIdleOrMovingToPlayer"));
        red.explosionFX = Hit("Shockwave", 2);
        enemies.blueGolemPrefab = blue.gameObject;
        enemies.greenGolemPrefab = green.gameObject;
        enemies.redGolemPrefab = red.gameObject;
        enemies.blueGolemMaxLife = enemies.greenGolemMaxLife = enemies.redGolemMaxLife = 30;
        enemies.baseBlueDmg = enemies.baseGreenDmg = enemies.baseRedDmg = 5;

        LostManagement lost = Add<LostManagement>("LostManagement");
        lost.enemyManager = enemies;
        lost.squaresManager = squares;
        lost.lostText = Label("LostText", null, "GAME OVER");
        lost.lostPanel = Obj("LostPanel").transform;
        lost.finishText = Label("FinishText", lost.lostPanel, "YOU LOST");
        RestartButton restart = Add<RestartButton>("Restart", lost.lostPanel);
        restart.lostPanel = lost.lostPanel;
        restart.player = player;
        lost.restart = restart.gameObject.AddComponent<Button>();
        lost.restart.onClick.AddListener(restart.Restart);
        lost.menu = MenuBtn(lost.lostPanel).GetComponent<Button>();
        enemies.lostManager = lost;
        player.lostManagement = lost;

        Pause pause = Add<Pause>("Pause");
        pause.player = player;
        pause.lostManager = lost;
        pause.pause = Obj("PausePanel");
        ResumeButton resume = Add<ResumeButton>("Resume", pause.pause.transform);
        resume.pause = pause.pause;
        resume.player = player;
        pause.resume = resume.gameObject.AddComponent<Button>();
        pause.resume.onClick.AddListener(resume.Resume);
        pause.menu = MenuBtn(pause.pause.transform).GetComponent<Button>();
    }
    #endregion
}
