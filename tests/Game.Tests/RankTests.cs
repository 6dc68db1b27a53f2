// The leaderboard and nickname through UIRankController and LoginManager against the server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using GameServer;
using Protocols;
using Protocols.Util;
using UnityEngine;
using Xunit;
using static World;

public class RankTests : IDisposable
{
    UIRankController rank;
    UIToggle[] tabs = new UIToggle[2];
    StringMapper text = StringManager.Instance.stringMapper;

    public void Dispose()
    {
        Server.Stop();
    }

    // A second player on another device, named and scored by messages sent straight to the server stand-in.
    static void OtherPlayer(string name, double score)
    {
        LoginRe login = new LoginRe();
        login.Deserialize(Post(Server.LoginUrl, new DefaultLogin { deviceId = "other-" + name }));
        Post(Server.GameUrl, new SaveRole { mode = 1, os = 1, userId = login.userId, userName = name, score = score });
    }

    static BinaryInputStream Post(string url, Protocol message)
    {
        BinaryOutputStream output = new BinaryOutputStream();
        output.WriteInt(message.type);
        message.Serialize(output);
        using HttpClient client = new HttpClient();
        BinaryInputStream input = new BinaryInputStream(client.PostAsync(url, new ByteArrayContent(output.ToBytes())).Result.Content.ReadAsByteArrayAsync().Result);
        input.ReadInt();
        return input;
    }

    // A rank cell as its prefab holds it.
    static UIRankCellController Cell(GameObject parent, string name)
    {
        GameObject cell = parent == null ? new GameObject(name) : Child<Transform>(parent, name).gameObject;
        UIRankCellController c = cell.AddComponent<UIRankCellController>();
        c.background = cell.AddComponent<UISprite>();
        c.labelRank = World.Label(cell, "rank");
        c.labelName = World.Label(cell, "name");
        c.labelScore = World.Label(cell, "score");
        c.rankIcon = Child<UISprite>(cell, "icon");
        c.scoreSprite = Child<UISprite>(cell, "os");
        return c;
    }

    static string Row(UIRankCellController c)
    {
        return c.labelRank.text + " " + c.labelName.text + " " + c.labelScore.text + (c.background.spriteName.EndsWith("xuanzhong") ? " self" : "");
    }

    string[] Rows()
    {
        return rank.grid.GetComponentsInChildren<UIRankCellController>().Select(Row).ToArray();
    }

    // The rank screen with the widgets its handlers touch, wired as the inspector wires them.
    void OpenRank()
    {
        Resources.Give("Prefabs/UI/LoadingUI", new GameObject("LoadingUI"));
        Resources.Give("Prefabs/UI/RankCell", Cell(null, "RankCell").gameObject);
        GameObject ui = new GameObject("RankUI");
        rank = ui.AddComponent<UIRankController>();
        rank.labelTitle = World.Label(ui, "title");
        rank.scrollView = Child<UIScrollView>(ui, "scroll");
        rank.scrollView.gameObject.AddComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 600, 800);
        rank.grid = Child<UIGrid>(rank.scrollView.gameObject, "grid");
        rank.panelInput = Child<Transform>(ui, "input").gameObject;
        rank.panelInput.SetActive(false);
        rank.labelInput = World.Label(rank.panelInput, "name");
        rank.cellController = Cell(ui, "self");
        for (int i = 0; i < 2; i++)
        {
            tabs[i] = Child<UIToggle>(ui, "tab" + i);
            tabs[i].group = 1;
            tabs[i].onChange.Add(new EventDelegate(rank.OnTabChanged));
        }
        rank.uiToggles = tabs;
        Assert.True(EngineLoop.RunUntil(() => !rank.cellController.gameObject.activeSelf));
    }

    static void ConfirmAlert()
    {
        GameObject.Find("AlertUI(Clone)").GetComponent<UIAlertController>().OnConfirm();
    }

    [Fact]
    public void NamesThePlayerThenRanksEachModeByScore()
    {
        Server.Start();
        OtherPlayer("Bob", 500);
        GameAttribute game = World.Started();
        Assert.True(EngineLoop.RunUntil(() => User.Instance.userInfo != null));
        game.UpdateHighScore(300, GameAttribute.Mode.Single);
        game.UpdateHighScore(80, GameAttribute.Mode.TwoPlayers);
        OpenRank();

        tabs[0].SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() => rank.panelInput.activeSelf));
        rank.labelInput.text = "Ann";
        rank.OnInputConfirmClicked();
        Assert.True(EngineLoop.RunUntil(() => User.Instance.userName != null));
        Assert.Equal("Ann", User.Instance.userName);

        // The name is known now: the other tab, chosen while this tab's ranks are on their way, reports its own mode's
        // score straight away; the first tab's answer is kept and not shown (the engine logs what a handler throws).
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        tabs[1].SendMessage("OnClick");
        bool shown = EngineLoop.RunUntil(() => rank.labelTitle.text == text.rank_doubel);
        Console.SetOut(console);
        Assert.True(shown);
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.Equal(new[] { "1 Ann 80 self" }, Rows());

        // The first tab's ranks were kept: it is shown without a request.
        Server.Stop();
        tabs[0].SendMessage("OnClick");
        EngineLoop.Frame();
        Assert.Equal(text.rank_single, rank.labelTitle.text);
        Assert.Equal(new[] { "1 Bob 500", "2 Ann 300 self" }, Rows());
        Assert.Equal("2 Ann 300 self", Row(rank.cellController));
        Assert.Null(World.Alert());
        Assert.Null(GameObject.Find("LoadingUI(Clone)"));
    }

    [Fact]
    public void SignsInFirstThenRefusesEmptyTakenAndIllegalNames()
    {
        World.Started();
        Assert.True(EngineLoop.RunUntil(() => World.Alert() != null));
        ConfirmAlert();
        Server.Start();
        OtherPlayer("Bob", 500);
        OpenRank();

        tabs[0].SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() => rank.panelInput.activeSelf));
        Assert.NotNull(User.Instance.userInfo);
        Assert.Null(GameObject.Find("LoadingUI(Clone)"));

        rank.labelInput.text = "";
        rank.OnInputConfirmClicked();
        EngineLoop.Frame();
        Assert.Equal(text.error_empty_name, World.Alert());
        Assert.Null(GameObject.Find("LoadingUI(Clone)"));
        ConfirmAlert();
        Assert.True(rank.panelInput.activeSelf);

        foreach (var (name, refused) in new[] { ("Bob", text.error_same_name), ("   ", text.error_illegal_name) })
        {
            rank.labelInput.text = name;
            rank.OnInputConfirmClicked();
            Assert.True(EngineLoop.RunUntil(() => World.Alert() != null));
            Assert.Equal(refused, World.Alert());
            Assert.Null(User.Instance.userName);
            ConfirmAlert();
            Assert.True(rank.panelInput.activeSelf);
        }
    }
}
