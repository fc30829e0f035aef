using BepInEx;
using UnityEngine;
using UnityEngine.UI;
using Configgy;
using HarmonyLib;
using BepInEx.Configuration;

namespace RocketGatling
{
    /// <summary>
    /// Empty marker component; its presence on an object flags it as this mod's beam.
    /// </summary>
    class BeamID : MonoBehaviour
    {
    }
}
