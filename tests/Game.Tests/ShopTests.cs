// The shop tabs and cells, and the start-game props, through their click handlers.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;
using Object = UnityEngine.Object;

public class ShopTests : IDisposable
{
    public void Dispose()
    {
        GameServer.Server.Stop();
        Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
        PlatformManager.platform = PlatformManager.PLATFORM_DEFAULT;
        Config.ACTIVITY_LIST_PATH = Config.RESOURCE_PATH + PlatformManager.platform + "_activity_list.json";
    }

    // A button wired to a handler as the inspector wires it.
    static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<UISprite>();
        World.Label(go, "label");
        UIButton button = go.AddComponent<UIButton>();
        button.onClick.Add(new EventDelegate(target, method));
        return button;
    }

    static GameObject NormalCell()
    {
        GameObject go = new GameObject("ShopCellNormal");
        go.AddComponent<UIWidget>();
        go.AddComponent<UIDragCamera>();
        UIShopCellNormalController cell = go.AddComponent<UIShopCellNormalController>();
        (cell.labelName, cell.labelLevel, cell.labelPrice) = (World.Label(go, "name"), World.Label(go, "level"), World.Label(go, "price"));
        (cell.costTypeIcon, cell.containerCost) = (Child(go, "icon").AddComponent<UISprite>(), Child(go, "cost"));
        cell.containerMiddle = Child(go, "middle").AddComponent<UIWidget>();
        cell.btnBuy = Button(go, "buy", cell, "OnBuyClicked");
        return go;
    }

    static GameObject PropMiddle()
    {
        GameObject go = new GameObject("ShopCell_Middle_Prop");
        UIShopCellNormalMiddleWidgets middle = go.AddComponent<UIShopCellNormalMiddleWidgets>();
        (middle.labelDes, middle.spriteIcon) = (World.Label(go, "des"), Child(go, "icon").AddComponent<UISprite>());
        return go;
    }

    static GameObject ChargeCell()
    {
        GameObject go = new GameObject("ShopCellCharge");
        go.AddComponent<UIWidget>();
        go.AddComponent<UIDragCamera>();
        UIShopCellChargeController cell = go.AddComponent<UIShopCellChargeController>();
        (cell.labelName, cell.labelPrice_0, cell.labelPrice_1) = (World.Label(go, "name"), World.Label(go, "price0"), World.Label(go, "price1"));
        cell.spriteIcon = Child(go, "icon").AddComponent<UISprite>();
        (cell.spriteFirst, cell.spriteCharge) = (Child(go, "first1").AddComponent<UISprite>(), Child(go, "charge1").AddComponent<UISprite>());
        (cell.labelFirst, cell.labelCharge) = (World.Label(go, "first"), World.Label(go, "charge"));
        (cell.containerCost_0, cell.containerCost_1) = (Child(go, "cost0"), Child(go, "cost1"));
        cell.containerMiddle = Child(go, "middle").AddComponent<UIWidget>();
        GameObject pile = new GameObject("pile").AddComponent<UISprite>().gameObject;
        cell.preYiji = cell.preErji = cell.preVigour = new[] { pile, pile, pile };
        cell.btnBuy = Button(go, "buy", cell, "OnBuyClicked");
        return go;
    }

    // One tab filled as the shop fills it, with the cell prefabs given; the shop stays inactive (its own start is not under test).
    static UIShopTableController Tab(int index)
    {
        GameObject shopUI = new GameObject("ShopUI");
        shopUI.SetActive(false);
        UIShopController shop = shopUI.AddComponent<UIShopController>();
        (shop.topLeft, shop.bottomRight) = (Child(shopUI, "topLeft"), Child(shopUI, "bottomRight"));
        GameObject ui = new GameObject("ShopTableUI");
        UIShopTableController tab = ui.AddComponent<UIShopTableController>();
        tab.shopController = shop;
        tab.table = Child(ui, "table").AddComponent<UITable>();
        GameObject camera = Child(ui, "camera");
        camera.AddComponent<UIViewport>();
        tab.camera = camera.AddComponent<UIDraggableCamera>();
        Resources.Give("Prefabs/UI/Shop/ShopCellNormal", NormalCell());
        Resources.Give("Prefabs/UI/Shop/ShopCell_Middle_Prop", PropMiddle());
        Resources.Give("Prefabs/UI/Shop/ShopCellCharge", ChargeCell());
        tab.SetTab(index);
        return tab;
    }

    // A started game with the sign-in stopped, so no network alert comes in between.
    static GameAttribute Started()
    {
        GameAttribute game = World.Started();
        LoginManager.Instance.StopAllCoroutines();
        Object.DestroyImmediate(GameObject.Find("AlertUI(Clone)"));
        return game;
    }

    static (int, int) Wallet(GameAttribute game) => (game.GetChargeValue(ItemType.E_COIN), game.GetChargeValue(ItemType.RMB));

    static void Click(UIButton button) => button.SendMessage("OnClick");

    [Fact]
    public void PropTabBuysAndUpgradesWithCoinsThenDiamondsUpToTheFullLevel()
    {
        GameAttribute game = Started();
        UIShopTableController tab = Tab(3);
        EngineLoop.Frame();
        UIShopCellNormalController[] cells = tab.table.GetComponentsInChildren<UIShopCellNormalController>();
        Assert.Equal(ItemManager.Instance.listProp.Select(item => item.name), cells.Select(cell => cell.labelName.text));
        UIShopCellNormalController sprint = cells[3];
        Assert.Equal(("LV.1", "2000", "zjm_erjihuobi"), (sprint.labelLevel.text, sprint.labelPrice.text, sprint.costTypeIcon.spriteName));

        game.ChangeChargeValue(ItemType.E_COIN, 2500);
        game.ChangeChargeValue(ItemType.RMB, 25);
        Click(sprint.btnBuy);
        Assert.Equal((2, (500, 25)), (game.GetNormalValue(501), Wallet(game)));
        Assert.Equal(("LV.2", "20", "zjm_yijihuobi", "Sprint to 500 m at the start"),
            (sprint.labelLevel.text, sprint.labelPrice.text, sprint.costTypeIcon.spriteName, sprint.middleWidgets.labelDes.text));

        Click(sprint.btnBuy);
        EngineLoop.Frame();
        Assert.Equal((3, (500, 5)), (game.GetNormalValue(501), Wallet(game)));
        Assert.Equal(("LV.3", "Max level", false, true), (sprint.labelLevel.text, sprint.btnBuy.GetComponentInChildren<UILabel>().text,
            sprint.btnBuy.isEnabled, sprint.containerCost == null));
    }

    [Fact]
    public void ShortMoneyAsksForCoinsOrDiamonds()
    {
        GameAttribute game = Started();
        UIShopTableController tab = Tab(3);
        EngineLoop.Frame();
        UIShopCellNormalController[] cells = tab.table.GetComponentsInChildren<UIShopCellNormalController>();
        game.ChangeChargeValue(ItemType.E_COIN, 499);
        game.ChangeChargeValue(ItemType.RMB, 19);
        Click(cells[0].btnBuy);
        Assert.Equal(("Not enough coins", 0, (499, 19)), (World.Alert(), game.GetNormalValue(401), Wallet(game)));
        Object.DestroyImmediate(GameObject.Find("AlertUI(Clone)"));

        game.ChangeNormalValue(501, 1);
        Assert.Equal("20", cells[3].labelPrice.text);
        Click(cells[3].btnBuy);
        Assert.Equal(("Not enough diamonds", 2, (499, 19)), (World.Alert(), game.GetNormalValue(501), Wallet(game)));
    }

    [Fact]
    public void CoinPacksPaidInDiamondsAreCredited()
    {
        GameAttribute game = Started();
        UIShopTableController coinTab = Tab(4), diamondTab = Tab(5);
        EngineLoop.Frame();
        UIShopCellChargeController[] coins = coinTab.table.GetComponentsInChildren<UIShopCellChargeController>();
        UIShopCellChargeController[] diamonds = diamondTab.table.GetComponentsInChildren<UIShopCellChargeController>();
        Assert.Equal(new[] { "X1000", "X5500", "X6000" }, coins.Select(cell => cell.labelName.text));
        Assert.Equal(("10", true, "6", true), (coins[0].labelPrice_1.text, coins[0].containerCost_0 == null, coins[2].labelPrice_0.text, coins[2].containerCost_1 == null));
        Assert.Equal(new[] { "X60", "X130", "X350" }, diamonds.Select(cell => cell.labelName.text));

        game.ChangeChargeValue(ItemType.RMB, 15);
        Click(coins[0].btnBuy);
        Assert.Equal((1000, 5), Wallet(game));
        Click(coins[0].btnBuy);
        Assert.Equal(("Not enough diamonds", (1000, 5)), (World.Alert(), Wallet(game)));
    }

    // A channel build on Android from its start: the channel is set, with the activity path a build derives from it, before
    // the game starts; the shop's coin and diamond tabs once signed in.
    static (GameAttribute, UIShopCellChargeController[], UIShopCellChargeController[]) ChannelShop(int channel)
    {
        Environment.SetEnvironmentVariable("GAME_PLATFORM", "Android");
        PlatformManager.platform = channel;
        Config.ACTIVITY_LIST_PATH = Config.RESOURCE_PATH + channel + "_activity_list.json";
        GameServer.Server.Start();
        GameAttribute game = World.Started();
        Assert.True(EngineLoop.RunUntil(() => ItemManager.Instance.activity != null && Application.loadedLevelName == "Home"));
        UIShopTableController coinTab = Tab(4), diamondTab = Tab(5);
        EngineLoop.Frame();
        return (game, coinTab.table.GetComponentsInChildren<UIShopCellChargeController>(), diamondTab.table.GetComponentsInChildren<UIShopCellChargeController>());
    }

    // China Mobile: diamonds are bought through billing; its unpaid answer credits nothing, and the paid answer, sent here
    // as the billing SDK sends it, credits the pack with its first-charge bonus.
    [Fact]
    public void DiamondPacksOnChinaMobileGoToBillingAndOnlyAPaidAnswerCreditsThem()
    {
        (GameAttribute game, UIShopCellChargeController[] coins, UIShopCellChargeController[] diamonds) = ChannelShop(PlatformManager.PLATFORM_ANDROID_CM);
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Click(diamonds[0].btnBuy);
        Click(coins[0].btnBuy);
        HomeTests.Shown().OnConfirm();
        Console.SetOut(console);
        Assert.Equal(new[] { "Billing Failed! Result = 001|0", "Billing Failed! Result = 002|0" }, log.ToString().Split(Environment.NewLine).Where(line => line.StartsWith("Billing")));
        Assert.Equal((0, 0), Wallet(game));

        GameObject.Find("AndroidCMManager").SendMessage("OnBillingFinish", "001|1");
        Assert.Equal((0, 120), Wallet(game));
    }

    // MM: the coin pack priced in money goes to MM billing, and only its answer credits the coins.
    [Fact]
    public void TheMoneyCoinPackOnMMIsCreditedByItsBillingAnswer()
    {
        (GameAttribute game, UIShopCellChargeController[] coins, _) = ChannelShop(PlatformManager.PLATFORM_ANDROID_MM);
        Click(coins[2].btnBuy);
        Assert.Equal((0, 0), Wallet(game));
        GameObject.Find("AndroidMMManager").SendMessage("OnBillingFinish", "MM_PAYCODE_08");
        Assert.Equal((6000, 0), Wallet(game));
    }

    // The start-game shop as the run's GUI holds it: three props with price, count and disabled widgets.
    static UIGameStartShopController StartShop()
    {
        GameObject ui = new GameObject("StartShopUI");
        UIGameStartShopController shop = ui.AddComponent<UIGameStartShopController>();
        (shop.lv1MoneyLabel, shop.lv2MoneyLabel) = (World.Label(ui, "diamonds"), World.Label(ui, "coins"));
        shop.coundDown = Child(ui, "countDown").AddComponent<UISprite>();
        shop.items = new UIStartGamePropController[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject go = Child(ui, "prop" + i);
            UIStartGamePropController prop = shop.items[i] = go.AddComponent<UIStartGamePropController>();
            (prop.labelPrice, prop.labelName, prop.labelDes) = (World.Label(go, "price"), World.Label(go, "name"), World.Label(go, "des"));
            prop.sprite = Child(go, "sprite").AddComponent<UISprite>();
            (prop.lv1MoneyButton, prop.lv2MoneyButton, prop.lv3MoneyButton) = (Button(go, "lv1", prop, "BuyProp"), Button(go, "lv2", prop, "BuyProp"), Button(go, "lv3", prop, "BuyProp"));
            prop.disableButton = Child(go, "disabled");
            prop.disableButtonLabel = World.Label(prop.disableButton, "label");
        }
        shop.Init();
        EngineLoop.Frame();
        return shop;
    }

    [Fact]
    public void StartPropsAreBoughtWithTheirCountOrPriceForTheRun()
    {
        GameAttribute game = Started();
        game.leftId = 101;
        game.ChangeChargeValue(ItemType.E_COIN, 350);
        game.ChangeNormalCount(503, 1);
        UIGameStartShopController shop = StartShop();
        UIStartGamePropController sprint = shop.items[0], shield = shop.items[1], none = shop.items[2];
        Assert.Equal(("Head Start", "Sprint to 300 m at the start", "300", true, "350"),
            (sprint.labelName.text, sprint.labelDes.text, sprint.labelPrice.text, sprint.lv2MoneyButton.gameObject.activeSelf, shop.lv2MoneyLabel.text));
        Assert.Equal(("Blue Balloon", true), (shield.labelName.text, shield.lv3MoneyButton.gameObject.activeSelf));
        Assert.Equal((true, "Not available"), (none.disableButton.activeSelf, none.disableButtonLabel.text));

        Click(sprint.lv2MoneyButton);
        Click(shield.lv3MoneyButton);
        Assert.Equal(((50, 0), 0), (Wallet(game), game.GetNormalCount(503)));
        Assert.Equal(new[] { true, true, false }, shop.idList);
        Assert.Equal(("50", true, "Bought"), (shop.lv2MoneyLabel.text, sprint.disableButton.activeSelf, sprint.disableButtonLabel.text));
    }

    [Fact]
    public void TwoPlayersPropsRefreshAfterABuyAndShortMoneyBuysNothing()
    {
        GameAttribute game = Started();
        game.currentMode = GameAttribute.Mode.TwoPlayers;
        game.leftId = 101;
        game.rightId = 201;
        game.ChangeChargeValue(ItemType.E_COIN, 299);
        game.ChangeChargeValue(ItemType.RMB, 3);
        UIGameStartShopController shop = StartShop();
        UIStartGamePropController sprint = shop.items[0], left = shop.items[1], right = shop.items[2];
        Assert.Equal(("Blue Balloon", "Red Balloon", true, true), (left.labelName.text, right.labelName.text, left.lv1MoneyButton.gameObject.activeSelf, right.lv1MoneyButton.gameObject.activeSelf));
        Assert.Equal((true, "No coins"), (sprint.disableButton.activeSelf, sprint.disableButtonLabel.text));

        Click(left.lv1MoneyButton);
        Assert.Equal(((299, 1), "1"), (Wallet(game), shop.lv1MoneyLabel.text));
        Assert.Equal((false, "No diamonds"), (right.lv1MoneyButton.gameObject.activeSelf, right.disableButtonLabel.text));
        right.BuyProp();
        sprint.BuyProp();
        Assert.Equal((299, 1), Wallet(game));
        Assert.Equal(new[] { false, true, false }, shop.idList);
    }
}
