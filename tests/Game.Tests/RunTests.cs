// A run through GameManager and the classes it joins, on a Game scene built and wired as the scene asset holds it.
using System;
using System.IO;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static World;

public class RunTests : IDisposable
{
    public void Dispose()
    {
        SceneManager.sceneLoaded -= Loaded;
    }

    internal static void Loaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Game") Scene();
    }

    public static T Add<T>(GameObject parent, string name = "") where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    // A prefab asset: an object with the component, given at its path, out of the scene.
    public static T Asset<T>(string path) where T : Component
    {
        T c = new GameObject(Path.GetFileName(path)).AddComponent<T>();
        Resources.Give(path, c.gameObject);
        return c;
    }

    static void Pool(string name, params Component[] prefabs)
    {
        SpawnPool pool = new GameObject(name).AddComponent<SpawnPool>();
        foreach (Component prefab in prefabs) pool._perPrefabPoolOptions.Add(new PrefabPool { prefab = prefab.transform });
    }

    // The first scenes' persistent objects (the sign-in's network alert closed) and the runners Home chose, with their prefabs.
    public static GameAttribute Game(bool single = true, int leftId = 101)
    {
        GameAttribute game = World.Started();
        GameObject.Find("AlertUI(Clone)").GetComponent<UIAlertController>().OnClick();
        Wired(new GameObject("Audio").AddComponent<AudioManager>());
        LoadAsyncController loading = Wired(new GameObject("Loading").AddComponent<LoadAsyncController>());
        loading.background.alpha = 0;
        loading.background.gameObject.SetActive(false);
        (game.isSinglePlay, game.leftId, game.rightId, GameConfig.isRunning) = (single, leftId, 201, false);
        GameStateManager.Reset();
        foreach (int id in new[] { leftId, 201 })
        {
            PlayerController player = Wired(new GameObject("Player") { tag = "Player" }.AddComponent<PlayerController>());
            (player.gravity, player.jumpValue) = (40, 12);
            player.gameObject.AddComponent<Animator>();
            player.gameObject.AddComponent<Renderer>();
            player.gameObject.AddComponent<PlayerFxController>();
            Resources.Give("Prefabs/Player/Player_" + id, player.gameObject);
        }
        GameObject bike = new GameObject("Bike");
        Child(Child(bike, "jiaotache"), "jiaotache");
        Resources.Give("Prefabs/Player/Player_Bike", bike);
        EngineLoop.Frame();
        return game;
    }

    // The Game scene's pools: backdrop pieces, a coin, the chouma power-up, a moving block and the effects.
    internal static void Pools()
    {
        foreach (string name in new[] { "BackdropPool", "ht_BackdropPool", "caihong_BackdropPool" })
        {
            BackdropInfo piece = Asset<BackdropInfo>("Prefabs/Piece");
            piece.size = 20;
            Pool(name, piece);
        }
        PowerupObject coin = Asset<PowerupObject>("Prefabs/P_Coin"), chouma = Asset<PowerupObject>("Prefabs/P_Chouma");
        (coin.powerupType, chouma.powerupType) = (PowerUpType.Coin, PowerUpType.Chouma);
        ObstacleObject block = Asset<ObstacleObject>("Prefabs/O_Block");
        block.moveVertical = true;
        Pool("CoinPool", coin);
        Pool("PowerupPool", chouma);
        Pool("ObstaclePool", block);
        Pool("FxPool");
    }

    // The Game scene: camera, pools, input, the run's interface with its start shop, and the game manager.
    public static GameManager Scene()
    {
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraFollow>().transform.position = new Vector3(0, 3, -6);
        Pools();
        new GameObject("Input").AddComponent<InputController>();

        GameObject root = new GameObject("UI Root");
        root.AddComponent<UIPanel>();
        root.AddComponent<ScreenObstacleManager>().uiRoot = root.AddComponent<UIRoot>();
        UIGameRunController ui = Wired(Add<UIGameRunController>(root));
        GameObject bar = Child(ui.reward, "Bar");
        for (int i = 1; i <= 10; i++) Child(bar, string.Format("Value{0:00}", i));
        ui.reward.AddComponent<UIButton>();
        UIGameStartShopController shop = Add<UIGameStartShopController>(root);
        shop.items = new[] { Wired(Add<UIStartGamePropController>(root)), Wired(Add<UIStartGamePropController>(root)), Wired(Add<UIStartGamePropController>(root)) };
        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        GUIController gui = gm.GetComponent<GUIController>();
        (gui.rootUI, gui.runUIController, gui.startShopUI, gui.pauseUI) = (root, ui, Wired(shop).gameObject, Child(root));
        return gm;
    }

    // A scene reached within a run: the run goes on at once.
    static GameManager Running()
    {
        GameConfig.isRunning = true;
        GameManager gm = Scene();
        Frames(0.1f);
        return gm;
    }

    internal static void Frames(float seconds)
    {
        for (int i = 0; i < seconds * 60; i++) EngineLoop.Frame();
    }

    internal static bool Next(GameManager gm)
    {
        return EngineLoop.RunUntil(() => GameManager.instance != gm && GameManager.instance != null, 30);
    }

    static bool At(Vector3 camera)
    {
        return camera == Camera.main.transform.position;
    }

    [Fact]
    public void ARunStartsAfterTheShopAndGoesToTheRewardSceneAndBack()
    {
        GameAttribute game = Game();
        (game.HasSingleTutorial, game.HasShakeTutorial) = (true, true);
        SceneManager.sceneLoaded += Loaded;
        GameManager gm = Scene();
        Assert.True(EngineLoop.RunUntil(() => GameConfig.isRunning));
        Assert.Equal((Config.TAG_PAUSE, false), (game.tagBack, GUIController.instance.startShopUI.activeSelf));
        Frames(0.5f);
        Input.PressKey(KeyCode.D);
        Frames(0.5f);
        Vector3 at = gm.GetLeftPlayer().transform.position;
        Assert.Equal((1.6f, 7), (Mathf.RoundToInt(at.x * 10) / 10f, Mathf.RoundToInt(at.z)));
        Assert.True(At(new Vector3(at.x, 3, at.z - 6)));
        Assert.InRange(int.Parse(GUIController.instance.runUIController.leftScoreLabel.text), 40, GameStateManager.LeftTotalScore);

        for (int i = 0; i < 199; i++) gm.GetLeftPlayer().CollectPowerUp(PowerUpType.Coin);
        Frames(0.5f);
        Assert.Equal((false, 9), (game.isRewardScene, GUIController.instance.RewardValue));
        gm.GetLeftPlayer().CollectPowerUp(PowerUpType.Coin);
        Assert.True(Next(gm));
        gm = GameManager.instance;
        int score = GameStateManager.LeftTotalScore;
        Assert.InRange(score, 2050, 2150);
        Frames(1);
        Assert.Equal((true, 9f), (game.isRewardScene, gm.GetPlayerSpeed()));

        Assert.True(Next(gm));
        Assert.Equal((false, 200), (game.isRewardScene, GameStateManager.LeftTotalCoin));
        Assert.InRange(GameStateManager.LeftTotalScore, score + 1750, score + 1850);
    }

    [Fact]
    public void TwoRunnersShareTheCameraAndReachTheRewardSceneAt300Coins()
    {
        GameAttribute game = Game(false);
        game.HasShakeTutorial = true;
        SceneManager.sceneLoaded += Loaded;
        GameManager gm = Running();
        Frames(1);
        PlayerController left = gm.GetLeftPlayer(), right = gm.GetRightPlayer();
        Assert.Equal((-1.6f, 1.6f), (Mathf.RoundToInt(left.transform.position.x * 10) / 10f, Mathf.RoundToInt(right.transform.position.x * 10) / 10f));
        Vector3 middle = (left.transform.position + right.transform.position) * 0.5f;
        Assert.True(At(new Vector3(middle.x, 3, middle.z - 6)));
        gm.ShakeCamera();
        EngineLoop.Frame();
        Assert.False(At(new Vector3(0, 3, left.transform.position.z - 6)));
        Frames(0.4f);
        Assert.True(At(new Vector3(0, 3, left.transform.position.z - 6)));

        for (int i = 0; i < 150; i++) left.CollectPowerUp(PowerUpType.Coin);
        for (int i = 0; i < 149; i++) right.CollectPowerUp(PowerUpType.Coin);
        Frames(0.5f);
        Assert.Equal((false, 9), (game.isRewardScene, GUIController.instance.RewardValue));
        right.CollectPowerUp(PowerUpType.Coin);
        Assert.True(Next(gm));
        Frames(0.5f);
        (left, right) = (GameManager.instance.GetLeftPlayer(), GameManager.instance.GetRightPlayer());
        Assert.Equal((true, false, left.transform), (left.IsHost, right.IsHost, right.transform.parent));
        Assert.True(At(new Vector3(0, 3, left.transform.position.z - 6)));
    }

    [Fact]
    public void TrackItemsAreSpawnedCollectedAndDespawnedAndChoumaDoublesCoinsFor12s()
    {
        GameAttribute game = Game();
        game.HasSingleTutorial = true;
        game.ChangeNormalValue(401, 1);
        PatternSource pattern = Asset<PatternSource>("PatternSource/Hutong/Single/Veasy/p");
        pattern.size = 200;
        foreach (var (type, z) in new[] { ("P_Chouma", 2), ("P_Coin", 10), ("P_Coin", 11), ("O_Block", 25) })
            pattern.objectInfoList.Add(new PatternSource.ObjectInfo { type = type, position = new Vector3(0, 0.5f, z), rotation = Quaternion.identity });
        GameManager gm = Running();
        PlayerController left = gm.GetLeftPlayer();
        Transform block = PoolManager.Pools["ObstaclePool"].transform.Find("O_Block(Clone)");
        Assert.Equal(55f, block.position.z);
        Assert.True(EngineLoop.RunUntil(() => left.GetCurPowerUpType() == PowerUpType.Chouma));
        float collected = Time.time;
        Assert.True(EngineLoop.RunUntil(() => left.transform.position.z > 42));
        Assert.Equal((2, 4), (gm.coinMultiply, left.Coin));
        Assert.False(PoolManager.Pools["CoinPool"].transform.Find("P_Coin(Clone)").gameObject.activeSelf);
        Frames(1.6f);
        Assert.True(block.position.z < 54f);
        Assert.True(EngineLoop.RunUntil(() => gm.coinMultiply == 1, 30));
        Assert.InRange(Time.time - collected, 11.9f, 12.1f);
        Assert.True(EngineLoop.RunUntil(() => !block.gameObject.activeSelf, 30));
        Assert.True(left.transform.position.z - block.position.z > 30);
    }

    [Fact]
    public void PowerupDurationsComeFromTheItemLevelsAndTheSkin()
    {
        GameAttribute game = Game(true, 203);
        game.ChangeNormalValue(402, 2);
        game.ChangeNormalValue(203, 1);
        game.ChangeNormalValue(401, 3);
        PlayerController left = Running().GetLeftPlayer();
        left.CollectPowerUp(PowerUpType.Fangdumianju);
        Assert.Equal((20f, 2), (left.GetPowerupDuration(), left.life));
        left.CollectPowerUp(PowerUpType.Zhangyu);
        Assert.Equal((10f, 1), (left.GetPowerupDuration(), left.life));
        left.CollectPowerUp(PowerUpType.Chouma);
        Assert.Equal(20f, left.GetPowerupDuration());
    }

    // The runner rolls (S) until the animator picks the second roll, each roll clip ending back in the run as the animator ends it.
    [Fact]
    public void ALaneChangeKeepsTheSecondRollAndARollingRunnerIsNotHurt()
    {
        Game();
        PlayerController left = Running().GetLeftPlayer();
        Animator animator = left.GetComponent<Animator>();
        for (int i = 0; i < 50 && animator.GetCurrentAnimatorStateInfo(0).nameHash != NameHashUtil.rollHash2; i++)
        {
            animator.Play(NameHashUtil.runHash);
            Input.PressKey(KeyCode.S);
            Frames(0.1f);
        }
        Input.PressKey(KeyCode.D);
        Frames(0.1f);
        new GameObject("Hit").AddComponent<RollHurtTrigger>().SendMessage("OnTriggerEnter", left.GetComponent<Collider>());
        Assert.Equal((NameHashUtil.rollHash2, 1), (animator.GetCurrentAnimatorStateInfo(0).nameHash, left.life));
    }

    // The pieces on show in a backdrop pool lie end to end, each at the scene's height.
    static void EndToEnd(string pool, float y)
    {
        BackdropInfo[] pieces = PoolManager.Pools[pool].GetComponentsInChildren<BackdropInfo>();
        Array.Sort(pieces, (a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
        Assert.True(pieces.Length > 3);
        for (int i = 0; i < pieces.Length; i++)
        {
            Vector3 at = pieces[i].transform.position;
            Assert.Equal((y, i == 0 ? at.z : pieces[i - 1].transform.position.z + pieces[i - 1].size), (at.y, at.z));
        }
    }

    // R swaps the scenery (hutong, reward, city, hutong) while pieces of two sizes are on show, and new reward pieces follow on.
    [Fact]
    public void ScenerySwapsAndNewPiecesLieEndToEndAtTheSceneHeight()
    {
        Game();
        Running();
        EndToEnd("ht_BackdropPool", 0.1f);
        PoolManager.Pools["ht_BackdropPool"]._perPrefabPoolOptions[0].prefab.GetComponent<BackdropInfo>().size = 30;
        Frames(3);
        foreach (var (pool, y) in new[] { ("caihong_BackdropPool", -0.08f), ("BackdropPool", -0.08f), ("ht_BackdropPool", 0.1f) })
        {
            Input.PressKey(KeyCode.R);
            Frames(0.1f);
            EndToEnd(pool, y);
            if (pool == "caihong_BackdropPool")
            {
                Frames(3);
                EndToEnd(pool, y);
            }
        }
    }

    // Seconds the runner takes to land once it is 0.1 s into a jump (W), with S pressed then or not.
    static float Landing(PlayerController runner, bool down)
    {
        Input.PressKey(KeyCode.W);
        Frames(0.1f);
        Assert.True(runner.transform.position.y > 0.5f);
        if (down) Input.PressKey(KeyCode.S);
        float start = Time.time;
        Assert.True(EngineLoop.RunUntil(() => runner.transform.position.y == 0));
        return Time.time - start;
    }

    [Fact]
    public void WJumpsFromTheGroundAndSInTheAirLandsSooner()
    {
        Game();
        PlayerController left = Running().GetLeftPlayer();
        Assert.Equal(0f, left.transform.position.y);
        Assert.InRange(Landing(left, false), 0.4f, 0.55f);
        Frames(0.1f);
        Assert.InRange(Landing(left, true), 0f, 0.1f);
    }

    [Fact]
    public void ASprintBoughtInTheStartShopShowsTheOpeningIconUntilItEnds()
    {
        GameAttribute game = Game();
        (game.HasSingleTutorial, game.HasShakeTutorial) = (true, true);
        game.ChangeChargeValue(ItemType.E_COIN, 300);
        GameManager gm = Scene();
        Assert.True(EngineLoop.RunUntil(() => GUIController.instance != null && GUIController.instance.startShopUI.activeSelf));
        EngineLoop.Frame();
        UIGameRunController ui = GUIController.instance.runUIController;
        GUIController.instance.startShopUI.GetComponent<UIGameStartShopController>().items[0].BuyProp();
        Assert.True(EngineLoop.RunUntil(() => gm.GetLeftPlayer().GetCurOpeningPowerUpType() == OpeningPowerUpType.Opening_Sprint));
        Assert.Equal((true, "daoju_501"), (ui.leftPlayerBuffObj.activeSelf, ui.leftItemSprite.spriteName));
        Assert.True(EngineLoop.RunUntil(() => gm.GetLeftPlayer().GetCurOpeningPowerUpType() == OpeningPowerUpType.None));
        Assert.False(ui.leftPlayerBuffObj.activeSelf);
    }

    [Fact]
    public void SprintThenShieldAndHitsUntilTheRunEnds()
    {
        GameAttribute game = Game();
        GameManager gm = Running();
        PlayerController left = gm.GetLeftPlayer();
        gm.UseOpeningSprint();
        gm.endOpeningSprintDelegate += gm.LeftPlayerUseOpeningShield;
        Frames(1);
        Assert.Equal((20f, true), (gm.GetPlayerSpeed(), left.ageless));
        Assert.True(EngineLoop.RunUntil(() => left.life == 2));
        Assert.Equal(300f, gm.GetDisplayDistance(), 0.1f);
        Frames(0.4f);
        Assert.Equal((8f, GameLevel.Easy), (gm.GetPlayerSpeed(), gm.GetCurGameLevel()));

        RollHurtTrigger hit = new GameObject("Hit").AddComponent<RollHurtTrigger>();
        Assert.True(EngineLoop.RunUntil(() => !left.ageless));
        hit.SendMessage("OnTriggerEnter", left.GetComponent<Collider>());
        hit.SendMessage("OnTriggerEnter", left.GetComponent<Collider>());
        Assert.Equal((1, true, OpeningPowerUpType.None), (left.life, left.ageless, left.GetCurOpeningPowerUpType()));
        Assert.True(EngineLoop.RunUntil(() => !left.ageless));
        hit.SendMessage("OnTriggerEnter", left.GetComponent<Collider>());
        Frames(0.1f);
        Assert.Equal((0, true, true, Config.TAG_NOTHING), (left.life, left.isDead, gm.isGameOver, game.tagBack));
    }
}
