// Stand-in for BepInEx: the plug-in base class, its attributes, the config folder and the
// chainloader's list of loaded plug-ins, which the host (the example, the tests) fills.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BepInEx
{
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public BepInPlugin(string GUID, string Name, string Version) => this.GUID = GUID;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }
        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency)
        {
        }
    }

    public static class Paths
    {
        public static string ConfigPath { get; set; } = "";
    }

    public class PluginInfo
    {
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        // Loaded plug-ins by GUID.
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
    }
}
