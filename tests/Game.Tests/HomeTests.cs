// The home screen (wallet, one or two players, characters and skins, the unlock check at start)
// and the settings it opens (sound and music, tabs), on a Home scene wired as the scene asset wires it.
using System.Reflection;
using UnityEngine;
using Xunit;
using static World;

public class HomeTests
{
    HomeController home;
    GameAttribute game;
    AudioManager audio;

    // GameAttribute started with no server (the network-error alert closed) and the first scene's audio manager.
    internal static AudioManager Offline()
    {
        World.Started();
        Assert.True(EngineLoop.RunUntil(() => World.Alert() != null));
        Shown().OnConfirm();
        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        (audio.sourceMusic, audio.sourceSound) = (audio.gameObject.AddComponent<AudioSource>(), audio.gameObject.AddComponent<AudioSource>());
        (audio.sourceButton, audio.sourceCoin) = (audio.gameObject.AddComponent<AudioSource>(), audio.gameObject.AddComponent<AudioSource>());
        audio.listMusic.Add(new AudioClip { name = "level" });
        return audio;
    }

    internal static UIAlertController Shown()
    {
        return GameObject.Find("AlertUI(Clone)").GetComponent<UIAlertController>();
    }

    internal static void Settle()
    {
        for (int i = 0; i < 40; i++) EngineLoop.Frame(0.1f);
    }

    static void Click(Component widget)
    {
        widget.SendMessage("OnClick");
        if (widget is UIButton) EngineLoop.Frame();
    }

    static UIToggle Skin(GameObject skins, int index)
    {
        return skins.transform.GetChild(index).GetComponent<UIToggle>();
    }

    // Home after a fresh start: left index 0, a model per character, three skin buttons a side.
    void OpenHome()
    {
        audio = Offline();
        game = GameAttribute.instance;
        typeof(HomeController).GetField("_leftIndex", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        foreach (int id in new[] { 101, 102, 201, 202, 203, 301 })
        {
            GameObject model = new GameObject("UI_Player_" + id);
            model.AddComponent<Animator>();
            Resources.Give(HomeController.UIKey + id, model);
        }
        Resources.Give("Prefabs/UI/UI_Alpaca", new GameObject("UI_Alpaca"));
        home = new GameObject("Home").AddComponent<HomeController>();
        foreach (string side in new[] { "left", "right" })
        {
            GameObject view = Child(home.gameObject, side + "SkinView");
            view.AddComponent<UIPanel>();
            view.AddComponent<UIScrollView>();
            GameObject skins = Child(view, side + "Skins");
            for (int i = 0; i < 3; i++)
            {
                UIToggle toggle = Child(skins, "Skin" + i).AddComponent<UIToggle>();
                (toggle.group, toggle.activeSprite) = (side.Length, Child(toggle.gameObject, "Active").AddComponent<UISprite>());
                toggle.gameObject.AddComponent<UISprite>();
                toggle.onChange.Add(new EventDelegate(toggle.gameObject.AddComponent<UISkinButtonController>().OnToggle));
            }
            typeof(HomeController).GetField(side + "SkinContainer").SetValue(home, skins);
        }
        Wired(home);
        home.leftTip.AddComponent<TweenAlpha>();
        home.rightTip.AddComponent<TweenAlpha>();
        foreach (GameObject b in new[] { home.leftSkinBtn, home.rightSkinBtn })
        {
            b.AddComponent<UISprite>();
            b.AddComponent<UIButton>();
        }
        foreach (GameObject b in new[] { home.onePlayerBtn, home.twoPlayersBtn })
        {
            UIToggle toggle = b.AddComponent<UIToggle>();
            toggle.group = 9;
            toggle.onChange.Add(new EventDelegate(home.OnToggle));
        }
        home.goBtn.onClick.Add(new EventDelegate(home.StartGame));
    }

    [Fact]
    public void HomeShowsTheWalletAndStartsTwoPlayersWithTheChosenSkin()
    {
        OpenHome();
        game.ChangeChargeValue(ItemType.RMB, 20);
        game.ChangeNormalValue(202, 1);
        Settle();
        Assert.Equal(("20", "0", "level", true), (home.labelRmb.text, home.labelEcoin.text, audio.currentMusic, audio.sourceMusic.isPlaying));
        game.ChangeChargeValue(ItemType.E_COIN, 300);
        Assert.Equal("300", home.labelEcoin.text);

        home.ChangeLeftPlayer();
        Settle();
        Click(home.twoPlayersBtn.GetComponent<UIToggle>());
        Settle();
        Assert.Equal((GameAttribute.Mode.TwoPlayers, "Best (two players)"), (game.currentMode, home.labelHighScoreTip.text));
        Click(Skin(home.leftSkinContainer, 1));
        Settle();
        Assert.Equal((true, false), (GameObject.Find("UI_Player_202(Clone)") != null, home.leftLockBtn.activeSelf));

        Click(home.goBtn);
        Assert.Equal((false, 202, 101, "LoadScene"), (game.isSinglePlay, game.leftId, game.rightId, Application.loadedLevelName));
    }

    [Fact]
    public void ALockedCharacterOnEitherSideShowsTheNoClothesAlert()
    {
        OpenHome();
        Settle();
        Click(Skin(home.leftSkinContainer, 1));
        Settle();
        Click(home.goBtn);
        Assert.Equal((true, "You do not own this outfit yet", "Home"), (home.leftLockBtn.activeSelf, World.Alert(), Application.loadedLevelName));
        Shown().OnClick();

        Click(Skin(home.leftSkinContainer, 0));
        Click(home.twoPlayersBtn.GetComponent<UIToggle>());
        Settle();
        Click(Skin(home.rightSkinContainer, 2));
        Settle();
        Click(home.goBtn);
        Assert.Equal((true, "You do not own this outfit yet", "Home"), (home.rightLockBtn.activeSelf, World.Alert(), Application.loadedLevelName));
    }

    [Fact]
    public void SettingsSaveSoundAndMusicAndSwitchTabs()
    {
        OpenHome();
        GameObject prefab = new GameObject("SettingUI");
        UISettingController tabs = prefab.AddComponent<UISettingController>();
        for (int i = 0; i < 4; i++)
        {
            tabs.uiToggles[i] = Child(prefab, "Tab" + i).AddComponent<UIToggle>();
            tabs.uiToggles[i].group = 4;
            tabs.uiToggles[i].onChange.Add(new EventDelegate(tabs, "OnTabChanged"));
            tabs.container[i] = Child(prefab, "Container_" + i);
            tabs.container[i].SetActive(i == 0);
        }
        UISettingContainer_0 sound = tabs.container[0].AddComponent<UISettingContainer_0>();
        for (int i = 0; i < 2; i++)
        {
            sound.toggles[i] = Child(tabs.container[0], "Toggle_" + i).AddComponent<UIToggle>();
            sound.toggles[i].onChange.Add(new EventDelegate(sound, "OnToggleChanged"));
        }
        Wired(tabs.container[1].AddComponent<UISettingContainer_1>());
        tabs.container[1].transform.Find("scrollView").gameObject.AddComponent<UIPanel>();
        Wired(tabs.container[2].AddComponent<UISettingContainer_2>());
        Resources.Give("Prefabs/UI/SettingUI", prefab);
        Settle();

        home.ShowSetting();
        EngineLoop.Frame();
        tabs = GameObject.Find("SettingUI(Clone)").GetComponent<UISettingController>();
        sound = tabs.GetComponentInChildren<UISettingContainer_0>();
        Click(sound.toggles[0]);
        Click(sound.toggles[1]);
        Assert.Equal((0, 0, false, false, false), (PlayerPrefs.GetInt("setting_sound"), PlayerPrefs.GetInt("setting_music"), audio.isSoundEnable, audio.isMusicEnable, audio.sourceMusic.isPlaying));
        Click(sound.toggles[1]);
        Assert.Equal((1, true, true), (PlayerPrefs.GetInt("setting_music"), audio.isMusicEnable, audio.sourceMusic.isPlaying));

        Click(tabs.uiToggles[1]);
        EngineLoop.Frame();
        UISettingContainer_1 help = tabs.GetComponentInChildren<UISettingContainer_1>();
        help.GoRight();
        Assert.Equal((false, "2/3"), (tabs.container[0].activeSelf, help.labelPage.text));
        Click(tabs.uiToggles[2]);
        EngineLoop.Frame();
        UISettingContainer_2 feedback = tabs.GetComponentInChildren<UISettingContainer_2>();
        feedback.input.value = "hello";
        feedback.OnInputChanged();
        Assert.Equal((false, "5"), (help.gameObject.activeInHierarchy, feedback.labelCount.text));
    }
}
