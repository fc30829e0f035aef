// The host as the tests play it: BepInEx loads the plug-in once (its Harmony patches belong to the
// whole process), and the game runs the Main Menu and then a level. Settings are set by key through
// Configgy; Reset puts back the settings a test changed and destroys what it spawned.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using HarmonyLib;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Plugin = RocektGatling.RocketGatling;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Host
{
    public static readonly Plugin plugin;
    static readonly List<Object> spawned = new();
    static readonly Dictionary<string, string> previous = new();

    static Host()
    {
        Paths.ConfigPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rocketgatling-tests")).FullName;
        plugin = new GameObject("BepInEx_Manager").AddComponent<Plugin>();
        Object.Instantiate(Asset("Player/Player"), Vector3.zero, Quaternion.identity);
        SceneManager.LoadScene("Main Menu");
        Engine.RunFrame();
        SceneManager.LoadScene("Level 0-1");
        Engine.RunFrame();
    }

    public static Transform Camera => MonoSingleton<CameraController>.Instance.transform;
    static GameObject Asset(string prefab) => Addressables.LoadAssetAsync<GameObject>("Assets/Prefabs/" + prefab + ".prefab").WaitForCompletion();

    public static T Spawn<T>(string prefab, Vector3 position = default)
    {
        GameObject spawn = Object.Instantiate(Asset(prefab), position, Quaternion.identity);
        spawned.Add(spawn);
        return spawn.GetComponent<T>();
    }

    // What the action brought into the scene.
    public static T[] New<T>(Action action) where T : Object
    {
        T[] before = Object.FindObjectsOfType<T>();
        action();
        return Object.FindObjectsOfType<T>().Except(before).ToArray();
    }

    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static void Set(string key, string value)
    {
        string was = Plugin.ConfigBuilder.Set(key, value);
        Assert.NotNull(was);
        previous.TryAdd(key, was);
    }

    // Loads the plug-in's patches again, with or without Jaket beside it.
    public static void Jaket(bool loaded)
    {
        if (loaded) Chainloader.PluginInfos["xzxADIxzx.Jaket"] = new PluginInfo();
        else Chainloader.PluginInfos.Remove("xzxADIxzx.Jaket");
        new Harmony("plonk.rocketgatling").UnpatchAll("plonk.rocketgatling");
        plugin.SendMessage("Start");
    }

    public static void Reset()
    {
        foreach (var pair in previous) Plugin.ConfigBuilder.Set(pair.Key, pair.Value);
        previous.Clear();
        spawned.ForEach(Object.Destroy);
        spawned.Clear();
        if (Plugin.hasJaket) Jaket(false);
    }
}
