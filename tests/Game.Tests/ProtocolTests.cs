// Protocol messages: written as the game sends them (type, then Serialize) and read back through
// Stub and Deserialize.
using System.Collections.Generic;
using Protocols;
using Protocols.Util;
using Xunit;

public class ProtocolTests
{
    static T RoundTrip<T>(Protocol msg) where T : Protocol
    {
        BinaryOutputStream output = new BinaryOutputStream();
        output.WriteInt(msg.type);
        msg.Serialize(output);
        BinaryInputStream input = new BinaryInputStream(output.ToBytes());
        Protocol read = Stub.GetInstance().GetProtocol(input.ReadInt());
        read.Deserialize(input);
        input.Close();
        return Assert.IsType<T>(read);
    }

    [Fact]
    public void MessagesReadBackThroughStub()
    {
        LoginRe login = RoundTrip<LoginRe>(new LoginRe { retcode = 0, userId = 7, token = "tk", gameserver = "http://h/",
            currentServerTime = 1700000000000, resourceUrl = "http://h/r.zip", resourceVersion = "3", installVersion = 2 });
        Assert.Equal((7L, "tk", "http://h/", 1700000000000L, "3", 2, (string)null),
            (login.userId, login.token, login.gameserver, login.currentServerTime, login.resourceVersion, login.installVersion, login.adsUrl));

        SaveRole save = RoundTrip<SaveRole>(new SaveRole { mode = 2, os = 2, userId = 9, userName = "ann", score = 123.5 });
        Assert.Equal(((byte)2, 9L, "ann", 123.5), (save.mode, save.userId, save.userName, save.score));
        SaveRoleRe saved = RoundTrip<SaveRoleRe>(new SaveRoleRe { retcode = 0, mode = 2, userName = "ann" });
        Assert.Equal(((byte)2, "ann"), (saved.mode, saved.userName));

        GetRankRe rank = RoundTrip<GetRankRe>(new GetRankRe { retcode = 0, mode = 1,
            selfRank = new Rank { userName = "me", score = 5, rank = 3 },
            topRankList = new List<Rank> { new Rank { userName = "a", score = 9, rank = 1 }, new Rank { userName = "b", score = 7, rank = 2 } } });
        Assert.Equal(("me", 3), (rank.selfRank.userName, rank.selfRank.rank));
        Assert.Equal(new[] { "a", "b" }, rank.topRankList.ConvertAll(r => r.userName));

        ActivityCodeVerifyRe code = RoundTrip<ActivityCodeVerifyRe>(new ActivityCodeVerifyRe { retcode = 0,
            listGift = new List<Gift> { new Gift { id = -1, count = 300 } } });
        code = RoundTrip<ActivityCodeVerifyRe>(code);
        Assert.Equal((-1, 100), (code.listGift[0].id, code.listGift[0].Count()));
    }

    [Fact]
    public void UnknownTypeHasNoProtocol()
    {
        Assert.Null(Stub.GetInstance().GetProtocol(999));
    }

    [Fact]
    public void NonZeroRetcodeEndsTheAnswer()
    {
        SaveRoleRe save = new SaveRoleRe();
        save.Deserialize(new BinaryInputStream(new byte[] { 0, 21 }));
        Assert.Equal((21, (string)null), (save.retcode, save.userName));

        GetRankRe rank = new GetRankRe();
        rank.Deserialize(new BinaryInputStream(new byte[] { 0, 1 }));
        Assert.Null(rank.topRankList);

        ActivityCodeVerifyRe code = RoundTrip<ActivityCodeVerifyRe>(new ActivityCodeVerifyRe { retcode = 13, listGift = new List<Gift>() });
        Assert.Equal(13, code.retcode);
        Assert.Null(code.listGift);
    }

    [Fact]
    public void NullStringAndEmptyListReadBack()
    {
        GetRankRe rank = RoundTrip<GetRankRe>(new GetRankRe { retcode = 0, topRankList = new List<Rank>() });
        Assert.Null(rank.selfRank);
        Assert.Empty(rank.topRankList);
        SaveRole save = RoundTrip<SaveRole>(new SaveRole { userName = null });
        Assert.Null(save.userName);
    }
}
