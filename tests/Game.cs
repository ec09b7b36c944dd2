using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as a launch would: the scripts' statics as at a process start,
/// the engine loop empty, PlayerPrefs in the given data folder (a fresh one by default).</summary>
public static class Game {
    static List<(FieldInfo field, object value)> statics;

    static string lastData;

    public static string NewData() {
        if (lastData != null) Directory.Delete(lastData, true);
        string dir = Path.Combine(Path.GetTempPath(), "cookie-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA", dir);
        return lastData = dir;
    }

    public static void Launch(string data = null, Action<string> beforeStart = null) {
        if (data == null) NewData();
        else Environment.SetEnvironmentVariable("GAME_DATA", data);
        var fields = typeof(Game_Controller).Assembly.GetTypes()
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.FieldType.IsGenericType);
        if (statics == null) statics = fields.Select(f => (f, f.GetValue(null))).ToList();
        foreach (var (f, v) in statics) f.SetValue(null, v);
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        log = new StringWriter();
        Console.SetOut(log);
        Host.Start();
    }

    static StringWriter log;
    /// <summary>What the program printed since the launch.</summary>
    public static string Log => log.ToString();

    /// <summary>Launches into Main as a returning player: tutorial seen, five hearts and the refill
    /// countdown saved by the last session, then the given saved values.</summary>
    public static void LaunchMain(params (string key, object value)[] prefs) {
        string data = NewData();
        PlayerPrefs.SetInt("TUTORIAL", 42);
        PlayerPrefs.SetInt("FIRSTGAME", 28);
        PlayerPrefs.SetInt("HEARTS", 5);
        PlayerPrefs.SetInt("HEARTSSECONDS", 600);
        PlayerPrefs.SetString("EXITDATETIME", DateTime.Now.ToBinary().ToString());
        foreach (var (key, value) in prefs) {
            if (value is int i) PlayerPrefs.SetInt(key, i);
            else if (value is float f) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetString(key, (string)value);
        }
        Launch(data);
    }

    public static Game_Controller Gc => UnityEngine.Object.FindObjectOfType<Game_Controller>();
    public static Character_Controller Cookie => UnityEngine.Object.FindObjectOfType<Character_Controller>();
    public static Level_Controller Level => UnityEngine.Object.FindObjectOfType<Level_Controller>();

    /// <summary>From the menu to the levels map and into level N.</summary>
    public static void Play(int n = 1) => Run("click Game_Controller.SetLevelsMap", "click Level" + n);

    public static bool Touch(GameObject thing, GameObject by = null) => Host.Touch(thing, by ?? GameObject.FindWithTag("Player"));

    /// <summary>Switches on T and everything above it.</summary>
    public static void SwitchOn(Transform t) {
        for (; t != null; t = t.parent) t.gameObject.SetActive(true);
    }

    /// <summary>The first object of the level with that name that stays in play once its platform
    /// is switched on, as the level does when the player comes near.</summary>
    public static GameObject Pickup(string name, Func<GameObject, bool> where = null) {
        foreach (var t in Level.GetComponentsInChildren<Transform>(true).Where(t => t.name == name && (where == null || where(t.gameObject)))) {
            SwitchOn(t);
            Engine.Frame();
            if (t && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        return null;
    }

    public static GameObject Find(string name) => Host.Find(name);
    public static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    public static void Wait(float s) => Host.Wait(s);
    public static void Run(params string[] lines) { foreach (var l in lines) Host.Run(l); }
    public static string Shown() => Host.Show();
    public static CanvasGroup Group(string name) => Get<CanvasGroup>(name);
}
