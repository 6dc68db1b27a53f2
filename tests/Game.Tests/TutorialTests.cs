// The first run's tutorial, the loading scenes, the back key and the version check.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static World;

public class TutorialTests : IDisposable
{
    public void Dispose()
    {
        SceneManager.sceneLoaded -= RunTests.Loaded;
        SceneManager.sceneLoaded -= LoadScene;
    }

    static void LoadScene(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "LoadScene") Wired(new GameObject("Loading").AddComponent<LoadSceneController>());
    }

    static GameObject Gesture(string name)
    {
        SlideGestureController slide = Wired(new GameObject(name).AddComponent<SlideGestureController>());
        Resources.Give("Prefabs/Tutorial/" + name, slide.gameObject);
        return slide.gameObject;
    }

    // The single-player tutorial prefab: its controller, gesture prefabs and two trigger zones along the track.
    static void Tutorial()
    {
        TutorialController tc = new GameObject("Tutorial").AddComponent<TutorialController>();
        (tc.slideGesturePrefab, tc.slideGestureLeftHandPrefab) = (Gesture("Slide"), Gesture("SlideLeft"));
        GestureTrigger right = RunTests.Add<GestureTrigger>(tc.gameObject, "Right");
        (right.showGesture, right.leftAcceptDirection) = (new EventDelegate(tc, "ShowRightGesture"), DirectionInput.Right);
        RunTests.Add<GestureTrigger>(tc.gameObject, "End").showGesture = new EventDelegate(tc, "EndTutorial");
        Resources.Give("Prefabs/Tutorial/tutorial_single_gesture", tc.gameObject);
    }

    static UIAlertController Alert()
    {
        return GameObject.Find("AlertUI(Clone)").GetComponent<UIAlertController>();
    }

    [Fact]
    public void FirstRunTeachesTheMovesAndSavesTheTutorial()
    {
        StringMapper text = StringManager.Instance.stringMapper;
        GameAttribute game = RunTests.Game();
        Tutorial();
        GameManager gm = RunTests.Scene();
        EngineLoop.Frame();
        Assert.Equal(text.teach_ing, World.Alert());
        Alert().OnConfirm();
        RunTests.Frames(0.5f);
        Transform tutorial = TutorialController.Current.transform;
        Collider runner = gm.GetLeftPlayer().GetComponent<Collider>();
        Assert.Equal((true, 30f), (GameConfig.isRunning, tutorial.position.z));

        tutorial.Find("Right").SendMessage("OnTriggerEnter", runner);
        Assert.Equal((0.2f, text.teach_right), (Time.timeScale, GUIController.instance.runUIController.messageLabel.text));
        Assert.NotNull(GameObject.Find("Slide(Clone)"));
        tutorial.Find("Right").SendMessage("OnTriggerExit", runner);
        Assert.Equal(0f, Time.timeScale);
        Input.PressKey(KeyCode.A);
        RunTests.Frames(0.2f);
        Input.PressKey(KeyCode.D);
        RunTests.Frames(0.5f);
        Assert.Equal((1f, 1.6f), (Time.timeScale, Mathf.RoundToInt(runner.transform.position.x * 10) / 10f));
        Assert.Null(GameObject.Find("Slide(Clone)"));

        tutorial.Find("End").SendMessage("OnTriggerEnter", runner);
        Assert.Equal((0f, text.teach_over), (Time.timeScale, World.Alert()));
        Alert().OnConfirm();
        Input.PressKey(KeyCode.A);
        RunTests.Frames(0.5f);
        Assert.Equal((1f, true, true, null), (Time.timeScale, game.HasSingleTutorial, game.HasTwoPlayersTutorial, TutorialController.Current));
        Assert.Equal(0f, runner.transform.position.x, 0.05f);
    }

    [Fact]
    public void SkippingTheTutorialReloadsTheGameWithTheStartShop()
    {
        GameAttribute game = RunTests.Game();
        Tutorial();
        SceneManager.sceneLoaded += RunTests.Loaded;
        GameManager gm = RunTests.Scene();
        EngineLoop.Frame();
        Alert().OnClick();
        Assert.True(game.HasSingleTutorial);
        Assert.True(RunTests.Next(gm));
        EngineLoop.Frame();
        Assert.Equal((true, null), (GUIController.instance.startShopUI.activeSelf, TutorialController.Current));
    }

    [Fact]
    public void BackKeyAsksToQuitAtHomeAndPausesARun()
    {
        GameAttribute game = RunTests.Game();
        game.tagBack = Config.TAG_QUIT;
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Frame();
        Assert.Equal(StringManager.Instance.stringMapper.sure_to_quit, World.Alert());
        Alert().OnConfirm();
        Assert.True((bool)typeof(Application).GetField("quitting", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));

        game.HasSingleTutorial = true;
        GameManager gm = RunTests.Scene();
        Assert.True(EngineLoop.RunUntil(() => GameConfig.isRunning));
        RunTests.Frames(0.5f);
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Frame();
        float z = gm.GetCurDistance();
        RunTests.Frames(1);
        Assert.Equal((true, true, z, null), (gm.isPause, GUIController.instance.pauseUI.activeSelf, gm.GetCurDistance(), World.Alert()));
        gm.Resume();
        RunTests.Frames(2.5f);
        Assert.True(gm.isPause);
        RunTests.Frames(1);
        Assert.Equal((false, false, Config.TAG_PAUSE), (gm.isPause, GUIController.instance.pauseUI.activeSelf, game.tagBack));
        Assert.True(gm.GetCurDistance() > z);
    }

    [Fact]
    public void ScenesLoadThroughTheLoadingScenes()
    {
        GameAttribute game = RunTests.Game();
        game.HasSingleTutorial = true;
        GameStateManager.leftPlayerState.PlusScore(500);
        SceneManager.sceneLoaded += LoadScene;
        SceneManager.sceneLoaded += RunTests.Loaded;
        Application.LoadLevel("LoadScene");
        Assert.True(EngineLoop.RunUntil(() => GameConfig.isRunning));
        Assert.Equal(("Game", 0), (Application.loadedLevelName, GameStateManager.leftPlayerState.Score));
        RunTests.Frames(1);
        GameManager gm = GameManager.instance;
        LoadAsyncController loading = LoadAsyncController.instance;
        Input.PressKey(KeyCode.K);
        RunTests.Frames(0.1f);
        int score = GameStateManager.LeftTotalScore;
        Assert.Equal((true, true), (loading.IsLoading, loading.background.gameObject.activeSelf));
        Assert.True(new Vector3(0, 3, -6) == Camera.main.transform.position);
        Assert.True(RunTests.Next(gm));
        Assert.True(loading.background.alpha >= 0.95f);
        Assert.True(EngineLoop.RunUntil(() => !loading.background.gameObject.activeSelf));
        Assert.Equal((false, 0f), (loading.IsLoading, loading.background.alpha));
        Assert.True(GameStateManager.LeftTotalScore >= score && score > 0);
    }
}
