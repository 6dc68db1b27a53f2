// Shared test set-up: one data folder for the whole run, tests one at a time (the engine stand-in
// is one world), a fresh world for each test, and the alert prefab a handler instantiates.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH",
            Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
    }

    public static void Fresh()
    {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        ItemManager.Destory();
        GameAttribute.instance = null;
        User.Instance.userInfo = null;
        User.Instance.userName = null;
        Config.AlertViewZ = Config.INIT_ALERT_Z;
        GameObject alert = new GameObject("AlertUI");
        UIAlertController controller = alert.AddComponent<UIAlertController>();
        controller.contentLabel = Label(alert, "content");
        controller.confirmLabel = Label(alert, "confirm");
        controller.closeLabel = Label(alert, "close");
        Resources.Give("Prefabs/UI/AlertUI", alert);
    }

    // A fresh world with GameAttribute started as the first scene starts it, once its sign-in has
    // answered (without the server stand-in, the net_error alert is then shown).
    public static GameAttribute Started()
    {
        Fresh();
        GameAttribute game = new GameObject("GameAttribute").AddComponent<GameAttribute>();
        bool answered = false;
        LoginManager.Instance.AddDelegateLogin(code => answered = true);
        EngineLoop.RunUntil(() => answered);
        EngineLoop.Frame();
        return game;
    }

    public static GameObject Child(GameObject parent, string name = "")
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = Child(parent, name);
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }

    public static UILabel Label(GameObject parent, string name)
    {
        return Child<UILabel>(parent, name);
    }

    // Wires each empty object or component field to a new child, as the inspector wires a scene or prefab.
    public static T Wired<T>(T c) where T : Component
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (f.GetValue(c) == null && (f.FieldType == typeof(GameObject) || f.FieldType.IsSubclassOf(typeof(Component))))
            {
                GameObject child = Child(c.gameObject, f.Name);
                f.SetValue(c, f.FieldType == typeof(GameObject) ? child : f.FieldType == typeof(Transform) ? child.transform : child.AddComponent(f.FieldType));
            }
        return c;
    }

    // The text of the alert last shown, or null when none is shown.
    public static string Alert()
    {
        GameObject shown = GameObject.Find("AlertUI(Clone)");
        return shown == null ? null : shown.GetComponent<UIAlertController>().contentLabel.text;
    }
}
