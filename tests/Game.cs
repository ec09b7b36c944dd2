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

    public static string NewData() {
        string dir = Path.Combine(Path.GetTempPath(), "cookie-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA", dir);
        return dir;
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
        Host.Start();
    }

    public static GameObject Find(string name) => Host.Find(name);
    public static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    public static void Wait(float s) => Host.Wait(s);
    public static void Run(params string[] lines) { foreach (var l in lines) Host.Run(l); }
    public static string Shown() => Host.Show();
}
