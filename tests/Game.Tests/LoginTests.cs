// Start-up and sign-in against the server stand-in, and the answers that stop it.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;
using Protocols;
using Protocols.Util;
using UnityEngine;
using Xunit;

public class LoginTests : IDisposable
{
    public void Dispose()
    {
        GameServer.Server.Stop();
        Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
        Environment.SetEnvironmentVariable("GAME_INSTALL_VERSION", null);
        Config.hasCheckedUpdate = false;
    }

    static LoginManager StartGame()
    {
        World.Fresh();
        new GameObject("GameAttribute").AddComponent<GameAttribute>();
        return LoginManager.Instance;
    }

    // Answers every request on the prefix with these bytes, until disposed.
    static HttpListener Answering(string prefix, byte[] answer)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        });
        return listener;
    }

    [Fact]
    public void SignsInAndLoadsTheActivityThenHome()
    {
        GameServer.Server.Start();
        LoginManager login = StartGame();
        int challenge = int.MinValue;
        login.AddDelegateChallenge(code => challenge = code);
        if (File.Exists(Config.ACTIVITY_LIST_PATH))
        {
            File.Delete(Config.ACTIVITY_LIST_PATH);
        }

        Assert.True(EngineLoop.RunUntil(() => ItemManager.Instance.activity != null && challenge != int.MinValue && Application.loadedLevelName == "Home"));
        Assert.Equal(0, challenge);
        LoginRe user = User.Instance.userInfo;
        Assert.Equal(user.currentServerTime.ToString(), PlayerPrefs.GetString("CurrentServerTimeKey"));
        Assert.Equal(user.resourceVersion, PlayerPrefs.GetString(Config.RESOURCE_VERSION));
        Assert.True(File.Exists(Config.ACTIVITY_LIST_PATH));
        Assert.True(ItemManager.Instance.IsActivityAlive());
        Assert.Null(World.Alert());

        // The next start with the same resource version reads the saved file instead.
        File.WriteAllText(Config.ACTIVITY_LIST_PATH, "{\"start\":\"0\",\"end\":\"1\",\"listFirst\":[{\"id\":601,\"count\":5}]}");
        EngineLoop.Reset();
        ItemManager.Destory();
        new GameObject("GameAttribute").AddComponent<GameAttribute>();
        Assert.True(EngineLoop.RunUntil(() => ItemManager.Instance.activity != null));
        Assert.Equal("1", ItemManager.Instance.activity.end);
    }

    // On Android the sign-in compares the device's version code (0 on the plain bridge) with the server's installVersion.
    [Fact]
    public void OnAndroidANewerInstallVersionAsksToUpdateAndTheSameOneDoesNot()
    {
        Environment.SetEnvironmentVariable("GAME_PLATFORM", "Android");
        GameServer.Server.Start();
        World.Started();
        Assert.Equal((true, null), (Config.hasCheckedUpdate, World.Alert()));

        Environment.SetEnvironmentVariable("GAME_INSTALL_VERSION", "2");
        (Config.hasCheckedUpdate, User.Instance.userInfo) = (false, null);
        PlatformManager.instance.CheckVersion();
        Assert.True(EngineLoop.RunUntil(() => World.Alert() != null));
        Assert.Equal((StringManager.Instance.stringMapper.has_new_version, true), (World.Alert(), Config.hasCheckedUpdate));
        GameObject.Find("AlertUI(Clone)").GetComponent<UIAlertController>().OnConfirm();
        PlatformManager.instance.CheckVersion();
        EngineLoop.Frame();
        Assert.Null(World.Alert());
    }

    [Fact]
    public void LoginWithoutServerEndsInNetError()
    {
        LoginManager login = StartGame();
        int result = int.MinValue;
        login.AddDelegateLogin(code => result = code);
        Assert.True(EngineLoop.RunUntil(() => result != int.MinValue));
        Assert.Equal(-1, result);
        EngineLoop.Frame();
        Assert.Equal(StringManager.Instance.stringMapper.net_error, World.Alert());
        Assert.Null(User.Instance.userInfo);
    }

    [Theory]
    [InlineData(IDChallenge.CHALLENGE_RE, 0)]
    [InlineData(IDLogin.LOGIN_RE, 3)]
    public void WrongAnswerOrRetcodeFailsLogin(int type, short retcode)
    {
        BinaryOutputStream output = new BinaryOutputStream();
        output.WriteInt(type);
        new LoginRe { retcode = retcode }.Serialize(output);
        using (HttpListener fake = Answering("http://127.0.0.1:6000/loginserver/", output.ToBytes()))
        {
            LoginManager login = StartGame();
            int result = int.MinValue;
            login.AddDelegateLogin(code => result = code);
            Assert.True(EngineLoop.RunUntil(() => result != int.MinValue));
            Assert.Equal(type == IDLogin.LOGIN_RE ? retcode : -1, result);
            Assert.Null(User.Instance.userInfo);
        }
    }

    [Fact]
    public void ZipEntriesInSubfoldersAreWrittenAndOnesOutsideTheResourceFolderSkipped()
    {
        World.Fresh();
        MemoryStream zip = new MemoryStream();
        using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        {
            using (StreamWriter w = new StreamWriter(archive.CreateEntry("../../../escaped.json").Open())) { w.Write("{}"); }
            using (StreamWriter w = new StreamWriter(archive.CreateEntry("img/icon.txt").Open())) { w.Write("icon"); }
            using (StreamWriter w = new StreamWriter(archive.CreateEntry("activity_list.json").Open())) { w.Write("{\"start\":\"0\",\"end\":\"9\"}"); }
        }
        using (HttpListener fake = Answering("http://127.0.0.1:6300/", zip.ToArray()))
        {
            User.Instance.userInfo = new LoginRe { resourceUrl = "http://127.0.0.1:6300/res/", resourceVersion = "v2" };
            LoginManager login = new GameObject("Login").AddComponent<LoginManager>();
            login.UpdateResource();
            Assert.True(EngineLoop.RunUntil(() => ItemManager.Instance.activity != null));
        }
        Assert.Equal("9", ItemManager.Instance.activity.end);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "escaped.json")));
        Assert.Equal("icon", File.ReadAllText(Config.RESOURCE_PATH + PlatformManager.platform + "_img/icon.txt"));
    }
}
