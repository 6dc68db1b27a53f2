// The end of a run (respawn for diamonds, sharing), and the stats screen (score and coin bonuses of the
// characters, high score, coins credited), on a Game scene wired as the scene asset wires it.
using Tools;
using UnityEngine;
using Xunit;
using static World;

public class GameEndTests : System.IDisposable
{
    GameAttribute game;
    GameManager manager;

    public void Dispose()
    {
        GameConfig.isRunning = false;
        System.Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
    }

    // A run of the given characters (right 0: single) started from its tutorial alert, until the left runner dies.
    void RunUntilDeath(int leftId, int rightId)
    {
        HomeTests.Offline();
        game = GameAttribute.instance;
        (game.leftId, game.rightId, game.isSinglePlay) = (leftId, rightId, rightId == 0);
        game.currentMode = rightId == 0 ? GameAttribute.Mode.Single : GameAttribute.Mode.TwoPlayers;
        (Config.isNeedShowRespawnAlert, Config.hasShare2Weixin, GameConfig.isRunning) = (false, false, false);
        GameStateManager.Reset();
        foreach (string tutorial in new[] { "single", "multi" }) Resources.Give("Prefabs/Tutorial/tutorial_" + tutorial + "_gesture", new GameObject("Tutorial"));
        foreach (int id in new[] { leftId, rightId })
        {
            GameObject player = new GameObject("Player_" + id);
            player.AddComponent<Animator>();
            player.AddComponent<PlayerController>().shadow = Child(player, "Shadow").transform;
            Child(player, "Body").AddComponent<MeshRenderer>();
            Resources.Give("Prefabs/Player/Player_" + id, player);
            GameObject model = new GameObject("UI_Player2_" + id);
            model.AddComponent<Animator>();
            Resources.Give("Prefabs/UI/UI_Player2_" + id, model);
        }
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<CameraFollow>().gameObject.AddComponent<Camera>();
        RunTests.Pools();
        GameObject root = new GameObject("UI Root");
        root.AddComponent<UIPanel>();
        root.AddComponent<InputController>();
        root.AddComponent<ScreenObstacleManager>().uiRoot = root.AddComponent<UIRoot>();
        Child(root, "Camera").AddComponent<Camera>();
        UIGameRunController run = Child(root, "RunUI").AddComponent<UIGameRunController>();
        run.reward = Child(run.gameObject, "Reward");
        run.reward.AddComponent<UIButton>();
        GameObject bar = Child(run.reward, "Bar");
        for (int i = 1; i <= 10; i++) Child(bar, string.Format("Value{0:00}", i));
        Wired(run);
        manager = new GameObject("GameManager").AddComponent<GameManager>();
        (manager.GetComponent<GUIController>().rootUI, manager.GetComponent<GUIController>().runUIController) = (root, run);

        UIGameEndController end = new GameObject("EndUI").AddComponent<UIGameEndController>();
        UIShareController share = Child(end.gameObject, "panelShare").AddComponent<UIShareController>();
        share.panelShare = end.panelShare = share.gameObject;
        Wired(share);
        share.gameObject.SetActive(false);
        Wired(end);
        Resources.Give("Prefabs/UI/EndUI", end.gameObject);
        UIGameStatsController stats = new GameObject("StatsUI").AddComponent<UIGameStatsController>();
        Wired(stats);
        (stats.leftPlayer, stats.rightPlayer) = (null, null);
        stats.panelCheer.SetActive(false);
        Resources.Give("Prefabs/UI/StatsUI", stats.gameObject);

        EngineLoop.Frame();
        HomeTests.Shown().OnConfirm();
        for (int i = 0; i < 10; i++) EngineLoop.Frame();
        manager.GetLeftPlayer().life = 0;
        Assert.True(EngineLoop.RunUntil(() => manager.isGameOver));
    }

    static void Earned(PlayerController player, int score, int coins)
    {
        (player.scoreStr, player.coinStr) = (EncryptUtil.EncryptDES(score), EncryptUtil.EncryptDES(coins));
    }

    [Fact]
    public void RespawnIsRefusedWithoutDiamondsAndBoughtWithThem()
    {
        RunUntilDeath(101, 0);
        PlayerController left = manager.GetLeftPlayer();
        Earned(left, 1200, 30);
        HomeTests.Settle();
        UIGameEndController end = UIGameEndController.instance;
        Assert.Equal(("1200", true), (end.pointsLabel.text, end.respawnBtnObj.activeSelf));

        end.Respawn();
        Assert.Equal(("Not enough diamonds", 0, 0), (World.Alert(), game.GetChargeValue(ItemType.RMB), left.respawnTimes));
        HomeTests.Shown().OnClick();

        game.ChangeChargeValue(ItemType.RMB, 10);
        end.Respawn();
        Assert.Equal("Respawn for 2 diamonds?", World.Alert());
        HomeTests.Shown().OnConfirm();
        Assert.Equal((8, 1, false), (game.GetChargeValue(ItemType.RMB), left.respawnTimes, left.isDead));
        HomeTests.Settle();
        Assert.Equal((false, false), (UIGameEndController.instance != null, manager.isGameOver));
    }

    // On Android the score picture goes to WeChat; its success answer, sent here as WeChat sends it, respawns for free once.
    [Fact]
    public void AShareOnAndroidRespawnsOnceWhenWeChatAnswers()
    {
        System.Environment.SetEnvironmentVariable("GAME_PLATFORM", "Android");
        RunUntilDeath(101, 0);
        PlayerController left = manager.GetLeftPlayer();
        Earned(left, 1200, 30);
        HomeTests.Settle();
        UIGameEndController.instance.Share();
        UIShareController share = UIGameEndController.instance.panelShare.GetComponent<UIShareController>();
        share.Share2Circle();
        HomeTests.Settle();
        Assert.Equal(("1200", true, false), (share.labelPoints.text, left.isDead, Config.hasShare2Weixin));

        WeiXinManager.Instance.OnResq("0");
        HomeTests.Settle();
        Assert.Equal((true, false, 0, false), (Config.hasShare2Weixin, left.isDead, left.respawnTimes, UIGameEndController.instance != null));

        left.life = 0;
        Assert.True(EngineLoop.RunUntil(() => UIGameEndController.instance != null));
        WeiXinManager.Instance.OnResq("0");
        HomeTests.Settle();
        Assert.Equal((true, true), (left.isDead, UIGameEndController.instance != null));
    }

    [Fact]
    public void StatsAddTheCharacterBonusesAndCreditTheCoinsOnce()
    {
        RunUntilDeath(102, 202);
        game.ChangeNormalValue(102, 1);
        game.ChangeNormalValue(202, 1);
        Earned(manager.GetLeftPlayer(), 1000, 40);
        Earned(manager.GetRightPlayer(), 500, 60);
        HomeTests.Settle();
        Assert.Equal("1600", UIGameEndController.instance.pointsLabel.text);

        UIGameEndController.instance.DiscardRespawn();
        HomeTests.Settle();
        UIGameStatsController stats = GameObject.Find("StatsUI(Clone)").GetComponent<UIGameStatsController>();
        Assert.Equal(("1600", "106", "40", "66"), (stats.totalPointsLabel.text, stats.totalEMoneyLabel.text, stats.leftEMoneyLabel.text, stats.rightEMoneyLabel.text));
        Assert.Equal((1600, "1600", true), (game.GetHighScore(GameAttribute.Mode.TwoPlayers), stats.highScoreLabel.text, stats.panelCheer.activeSelf));
        Assert.Equal(106, game.GetChargeValue(ItemType.E_COIN));

        stats.Confirm();
        HomeTests.Settle();
        Assert.Equal(("Home", 106), (Application.loadedLevelName, game.GetChargeValue(ItemType.E_COIN)));
    }
}
