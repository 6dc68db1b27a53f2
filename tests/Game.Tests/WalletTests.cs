// The saved wallet, items and high scores through GameAttribute and ItemManager.
using System.Collections.Generic;
using Protocols.Util;
using UnityEngine;
using Xunit;

public class WalletTests
{
    [Fact]
    public void ValuesAreSavedAndReadBackByTheNextStart()
    {
        GameAttribute game = World.Started();
        List<(ItemType, int)> told = new List<(ItemType, int)>();
        game.AddDelegateCharege((type, value) => told.Add((type, value)));
        Assert.Equal((0, 0, 5), (game.GetChargeValue(ItemType.RMB), game.GetChargeValue(ItemType.E_COIN), game.GetChargeValue(ItemType.VIGOUR)));
        Assert.Equal(1, game.GetNormalValue(101));
        Assert.Equal(0, game.GetNormalValue(104));

        Assert.True(game.ChangeChargeValue(ItemType.E_COIN, 500));
        Assert.True(game.ChangeChargeValue(ItemType.RMB, 20));
        Assert.True(game.ChangeChargeValue(ItemType.VIGOUR, -2));
        Assert.False(game.ChangeChargeValue(ItemType.RMB, -21));
        game.ChangeNormalValue(104, 1);
        Assert.True(game.ChangeNormalCount(401, 3));
        Assert.False(game.ChangeNormalCount(401, -4));
        Assert.True(game.UpdateHighScore(300, GameAttribute.Mode.Single));
        Assert.False(game.UpdateHighScore(200, GameAttribute.Mode.Single));
        Assert.Contains((ItemType.E_COIN, 500 * Config.FACTOR_ECOIN), told);

        EngineLoop.Reset();
        ItemManager.Destory();
        GameAttribute again = new GameObject("GameAttribute").AddComponent<GameAttribute>();
        EngineLoop.Frame();
        Assert.Equal((20, 500, 3), (again.GetChargeValue(ItemType.RMB), again.GetChargeValue(ItemType.E_COIN), again.GetChargeValue(ItemType.VIGOUR)));
        Assert.Equal((1, 3), (again.GetNormalValue(104), again.GetNormalCount(401)));
        Assert.Equal((300, 0), (again.GetHighScore(GameAttribute.Mode.Single), again.GetHighScore(GameAttribute.Mode.TwoPlayers)));
    }

    [Fact]
    public void CatalogueValuesReadBackUnscaled()
    {
        World.Fresh();
        ItemNormal jacket = (ItemNormal)ItemManager.Instance.GetItemById(102);
        Assert.Equal((3000, 10, 0, 1), (jacket.CostPriceList(0), jacket.CostDesList(1), jacket.CostDesList(2), jacket.Level()));
        ItemCharge pack = ItemManager.Instance.listRMB[0];
        Assert.Equal((60, 6.0), (pack.Value(), pack.Price()));
        Assert.Equal(ItemEffectType.NONE, ItemManager.Instance.GetItemEffectTypeById(999));

        BinaryOutputStream output = new BinaryOutputStream();
        new Gift { id = 401, count = 6 }.Serialize(output);
        Gift gift = new Gift();
        gift.Deserialize(new BinaryInputStream(output.ToBytes()));
        Assert.Equal(2, gift.Count());
    }

    [Fact]
    public void RunTotalsAddUpAcrossScenes()
    {
        World.Fresh();
        GameStateManager.Reset();
        GameStateManager.leftPlayerState.PlusScore(120);
        GameStateManager.leftPlayerState.PlusScore(30);
        GameStateManager.leftPlayerState.PlusCoin(7);
        GameStateManager.PlusDistance(12.5);
        GameStateManager.PlusDistance(2.5);
        Assert.Equal((150, 7, 0, 15f), (GameStateManager.LeftTotalScore, GameStateManager.LeftTotalCoin, GameStateManager.RightTotalScore, GameStateManager.TotalDistance));
        GameStateManager.Reset();
        Assert.Equal((0, 0f), (GameStateManager.LeftTotalScore, GameStateManager.Distance));
    }
}
