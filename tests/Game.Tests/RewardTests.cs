// The daily login reward, activity codes, gift bags, the free gift and the charge bonus, signed in to the server stand-in.
using System;
using UnityEngine;
using Xunit;
using static World;

public class RewardTests : IDisposable
{
    public void Dispose()
    {
        GameServer.Server.Stop();
    }

    static GameAttribute SignedIn()
    {
        GameServer.Server.Start();
        GameAttribute game = World.Started();
        Assert.True(EngineLoop.RunUntil(() => ItemManager.Instance.activity != null && Application.loadedLevelName == "Home"));
        Resources.Give("Prefabs/UI/LoadingUI", new GameObject("LoadingUI"));
        Resources.Give("Prefabs/UI/NoticeUI", new GameObject("NoticeUI"));
        GameObject alert = new GameObject("AlertGift");
        alert.AddComponent<UIAlertGiftController>().grid = Child<UIGrid>(alert, "grid");
        Resources.Give("Prefabs/UI/AlertGift", alert);
        GameObject item = new GameObject("AlertGiftItem");
        UIAlertGiftItemController shown = item.AddComponent<UIAlertGiftItemController>();
        (shown.labelTitle, shown.labelCount, shown.sprite) = (World.Label(item, "title"), World.Label(item, "count"), Child<UISprite>(item, "sprite"));
        Resources.Give("Prefabs/UI/AlertGiftItem", item);
        GameObject day = new GameObject("LoginRewardItem");
        UILoginRewardItemController cell = day.AddComponent<UILoginRewardItemController>();
        (cell.labelTitle, cell.labelCount, cell.sprite) = (World.Label(day, "title"), World.Label(day, "count"), Child<UISprite>(day, "sprite"));
        (cell.check, cell.mask) = (Child<Transform>(day, "check").gameObject, Child<Transform>(day, "mask").gameObject);
        Resources.Give("Prefabs/UI/LoginRewardItem", day);
        return game;
    }

    // The gift alert shown, confirmed as the player would; null when none is shown.
    static UIAlertGiftController ConfirmGift()
    {
        GameObject shown = GameObject.Find("AlertGift(Clone)");
        UIAlertGiftController alert = shown == null ? null : shown.GetComponent<UIAlertGiftController>();
        EngineLoop.Frame();
        alert?.OnConfirm();
        return alert;
    }

    static void CloseAlert()
    {
        EngineLoop.Frame();
        GameObject.Find("AlertUI(Clone)").GetComponent<UIAlertController>().OnClick();
    }

    static UILoginRewardController LoginRewardScreen()
    {
        GameObject ui = new GameObject("LoginRewardUI");
        UILoginRewardController screen = ui.AddComponent<UILoginRewardController>();
        screen.parent = Child<UITexture>(ui, "parent").transform;
        EngineLoop.Frame();
        EngineLoop.Frame();
        return screen;
    }

    static UILoginRewardItemController Day(Transform parent, int i)
    {
        return parent.GetChild(i).GetComponent<UILoginRewardItemController>();
    }

    [Fact]
    public void LoginRewardGivesEachDaysGiftOncePerServerDay()
    {
        GameAttribute game = SignedIn();
        UILoginRewardController screen = LoginRewardScreen();
        Assert.Equal(7, screen.parent.childCount);
        Assert.Equal((true, "500"), (Day(screen.parent, 0).check.activeSelf, Day(screen.parent, 0).labelCount.text));
        screen.OnSubmitClicked();
        Assert.Equal(500, game.GetChargeValue(ItemType.E_COIN));
        Assert.False(User.Instance.CheckLoginReward());
        Assert.NotNull(GameObject.Find("NoticeUI(Clone)"));

        LoginRewardScreen().OnSubmitClicked();
        Assert.Equal(500, game.GetChargeValue(ItemType.E_COIN));

        User.Instance.userInfo.currentServerTime += Config.ONE_DAY;
        screen = LoginRewardScreen();
        Assert.Equal((true, false, true), (Day(screen.parent, 0).mask.activeSelf, Day(screen.parent, 1).mask.activeSelf, Day(screen.parent, 1).check.activeSelf));
        screen.OnSubmitClicked();
        Assert.Equal(5, game.GetChargeValue(ItemType.RMB));

        // A missed day starts the gifts over.
        User.Instance.userInfo.currentServerTime += 2 * Config.ONE_DAY;
        LoginRewardScreen().OnSubmitClicked();
        Assert.Equal((1000, 5), (game.GetChargeValue(ItemType.E_COIN), game.GetChargeValue(ItemType.RMB)));
    }

    [Fact]
    public void ActivityScreenGivesTheSameDailyReward()
    {
        GameAttribute game = SignedIn();
        GameObject ui = new GameObject("Activity2");
        UIActivityController_2 screen = ui.AddComponent<UIActivityController_2>();
        screen.parent = Child<UITexture>(ui, "parent").transform;
        screen.buttonSubmit = Child<UIButton>(ui, "submit").gameObject;
        EngineLoop.Frame();
        UIButton button = screen.buttonSubmit.GetComponent<UIButton>();
        Assert.True(button.isEnabled);
        screen.OnSubmitClicked();
        Assert.Equal(500, game.GetChargeValue(ItemType.E_COIN));
        EngineLoop.Frame();
        Assert.Equal(7, screen.parent.childCount);
        Assert.Equal((false, true, false), (button.isEnabled, Day(screen.parent, 0).mask.activeSelf, Day(screen.parent, 0).check.activeSelf));

        LoginRewardScreen().OnSubmitClicked();
        Assert.Equal(500, game.GetChargeValue(ItemType.E_COIN));
    }

    static UIActivityController_1 CodeScreen()
    {
        GameObject ui = new GameObject("Activity1");
        UIActivityController_1 screen = ui.AddComponent<UIActivityController_1>();
        screen.labelCode = World.Label(ui, "code");
        EngineLoop.Frame();
        return screen;
    }

    static void Submit(UIActivityController_1 screen, string code)
    {
        screen.labelCode.text = code;
        screen.OnSubmitClicked();
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("AlertGift(Clone)") != null || World.Alert() != null));
    }

    [Fact]
    public void ActivityCodeGivesItsGifts()
    {
        GameAttribute game = SignedIn();
        Submit(CodeScreen(), "PROPS3");
        UIAlertGiftController alert = ConfirmGift();
        Assert.Equal(2, alert.grid.transform.childCount);
        Assert.Equal((3, 3), (game.GetNormalCount(501), game.GetNormalCount(502)));
    }

    [Fact]
    public void ActivityCodeErrorsTakeNothingAndAnUnknownUserSignsInAgain()
    {
        GameAttribute game = SignedIn();
        UIActivityController_1 screen = CodeScreen();
        Submit(screen, "NOSUCHCODE");
        Assert.Equal(StringManager.Instance.stringMapper.invalid_code, World.Alert());
        CloseAlert();

        // The server no longer knows the user (7): the game signs in again and sends the code once more.
        User.Instance.userInfo.userId = 1;
        Submit(screen, "COINS500");
        Assert.NotNull(ConfirmGift());
        Assert.Equal(500, game.GetChargeValue(ItemType.E_COIN));

        Submit(screen, "COINS500");
        Assert.Equal(StringManager.Instance.stringMapper.code_has_used, World.Alert());
        Assert.Equal(500, game.GetChargeValue(ItemType.E_COIN));
    }

    static UIActivityController_3 BagScreen()
    {
        GameObject cell = new GameObject("UIActivityCell");
        UIActivityCellController c = cell.AddComponent<UIActivityCellController>();
        (c.label_1, c.label_2) = (World.Label(cell, "label1"), World.Label(cell, "label2"));
        (c.costType_1, c.costType_2) = (c.label_1.gameObject, c.label_2.gameObject);
        Resources.Give("Prefabs/UI/UIActivityCell", cell);
        GameObject ui = new GameObject("Activity3");
        UIActivityController_3 screen = ui.AddComponent<UIActivityController_3>();
        screen.giftFree = Child<Transform>(ui, "free").gameObject;
        screen.buttonGet = Child<UIButton>(screen.giftFree, "get").gameObject;
        World.Label(screen.buttonGet, "label");
        screen.table = Child<UITable>(ui, "table");
        EngineLoop.Frame();
        EngineLoop.Frame();
        return screen;
    }

    [Fact]
    public void FreeGiftIsTakenOnceAndABagIsBoughtAtItsPrice()
    {
        GameAttribute game = SignedIn();
        UIActivityController_3 screen = BagScreen();
        Assert.True(screen.giftFree.activeSelf);
        Assert.Equal(1, screen.table.transform.childCount);
        UIActivityCellController bag = screen.table.transform.GetChild(0).GetComponent<UIActivityCellController>();
        Assert.Equal((false, true, "300"), (bag.costType_1.activeSelf, bag.costType_2.activeSelf, bag.label_2.text));

        screen.OnGetClicked();
        ConfirmGift();
        screen.OnGetClicked();
        ConfirmGift();
        Assert.Equal(200, game.GetChargeValue(ItemType.E_COIN));
        Assert.False(screen.buttonGet.GetComponent<UIButton>().isEnabled);
        Assert.False(BagScreen().buttonGet.GetComponent<UIButton>().isEnabled);

        bag.OnBuyClicked();
        ConfirmGift();
        Assert.Equal(StringManager.Instance.stringMapper.no_ecoin, World.Alert());
        Assert.Equal((200, 0), (game.GetChargeValue(ItemType.E_COIN), game.GetNormalCount(501)));
        CloseAlert();
        game.ChangeChargeValue(ItemType.E_COIN, 150);
        bag.OnBuyClicked();
        ConfirmGift();
        Assert.Equal((50, 2, 2), (game.GetChargeValue(ItemType.E_COIN), game.GetNormalCount(501), game.GetNormalCount(503)));
    }

    [Fact]
    public void ChargeBonusHoldsWhileTheActivityIsAlive()
    {
        GameAttribute game = SignedIn();
        ItemCharge first = ItemManager.Instance.listRMB[0], bonus = ItemManager.Instance.listRMB[1];
        Assert.Equal((120, 60), (game.RealChargeValueByItemCharge(first), game.RealChargeValueByItemCharge(first)));
        Assert.Equal((156, 156), (game.RealChargeValueByItemCharge(bonus), game.RealChargeValueByItemCharge(bonus)));

        PlayerPrefs.SetString("CurrentServerTimeKey", (User.Instance.userInfo.currentServerTime + 9 * (long)Config.ONE_DAY).ToString());
        Assert.Equal(1000, game.RealChargeValueByItemCharge(ItemManager.Instance.listEcoin[0]));
        UIActivityController_3 screen = BagScreen();
        Assert.Equal((false, 0), (screen.giftFree.activeSelf, screen.table.transform.childCount));
    }
}
