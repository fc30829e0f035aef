// The host's part: BepInEx loading the plug-in, then the game running frames and, in a level, each
// action that the plug-in's patches hook, once. Each line tells what the game holds after a step.
// dotnet run --project example -- [settings folder] [--with GUID ...]
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using Configgy;
using HarmonyLib;
using Plugin = RocektGatling.RocketGatling;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// As BepInEx: the loaded plug-ins, the config folder, and the plug-in's component.
for (int i = 0; i < args.Length; i++)
    if (args[i] == "--with") Chainloader.PluginInfos[args[++i]] = new PluginInfo();
    else Paths.ConfigPath = args[i];
Chainloader.PluginInfos[ConfiggyPlugin.PluginGuid] = new PluginInfo();
Chainloader.PluginInfos[typeof(Plugin).GetCustomAttribute<BepInPlugin>().GUID] = new PluginInfo();
Console.WriteLine($"BepInEx: plug-ins {string.Join(", ", Chainloader.PluginInfos.Keys)}; config folder \"{Paths.ConfigPath}\"");
new GameObject("BepInEx_Manager").AddComponent<Plugin>();

// As the game.
T Spawn<T>(string key, float z = 0f) =>
    Object.Instantiate(Addressables.LoadAssetAsync<GameObject>(key).WaitForCompletion(), new Vector3(0, 0, z), Quaternion.identity).GetComponent<T>();
int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;
const string weapons = "Assets/Prefabs/Weapons/";

Spawn<Transform>("Assets/Prefabs/Player/Player.prefab");
SceneManager.LoadScene("Main Menu");
Engine.RunFrame();
Console.WriteLine($"Main Menu: {Harmony.GetAllPatchedMethods().Count()} game methods patched, Jaket loaded: {Plugin.hasJaket}");

Guttertank tank = Spawn<Guttertank>("Assets/Prefabs/Enemies/Guttertank.prefab", 3f);
SceneManager.LoadScene("Level 0-1");
Engine.RunFrame();
Engine.RunFrame();
BeamgunBeam beam = Object.FindObjectsOfType<BeamgunBeam>().Single();
Console.WriteLine($"Level: crosshair beam on \"{beam.transform.parent.gameObject}\" hits {beam.hitPosition} (a guttertank stands 3 ahead)");
Console.WriteLine($"  explosion size multiplier {Explosion.globalSizeMulti}, player light: {Count<Light>() == 1}");

RocketLauncher[] launchers = { Spawn<RocketLauncher>(weapons + "Rocket Launcher.prefab"), Spawn<RocketLauncher>(weapons + "Rocket Launcher.prefab") };
launchers[1].variation = 1;
Engine.RunFrame();
foreach (RocketLauncher launcher in launchers)
{
    launcher.SendMessage("Shoot");
    Console.WriteLine($"Rocket launcher {launcher.variation} shoots: rate of fire {launcher.rateOfFire}, muzzle flash \"{launcher.muzzleFlash}\", fires \"{launcher.rocket}\"");
}

foreach (bool alt in new[] { false, true })
{
    Revolver revolver = Spawn<Revolver>(weapons + "Revolver.prefab");
    revolver.altVersion = alt;
    revolver.gunVariation = alt ? 1 : 0;
    MonoSingleton<HudMessageReceiver>.Instance.message = null;
    Engine.RunFrame();
    Console.Write($"Revolver {(alt ? "alt" : "default")}: animation speed {revolver.anim.speed}, HUD \"{MonoSingleton<HudMessageReceiver>.Instance.message}\"");
    foreach (int shotType in new[] { 1, 2 })
    {
        int before = Count<RevolverBeam>();
        revolver.SendMessage("Shoot", shotType);
        Console.Write($"; shot {shotType}: {Count<RevolverBeam>() - before} extra beams, charge {revolver.shootCharge}");
    }
    Console.WriteLine();
}

WeaponCharges charges = MonoSingleton<WeaponCharges>.Instance;
charges.naiAmmo = charges.naiSaws = 0f;
Engine.RunFrame();
Console.WriteLine($"Weapon charges after a frame: nails {charges.naiAmmo}, saws {charges.naiSaws}, heatsinks {charges.naiHeatsinks}");

foreach (bool alt in new[] { false, true })
{
    Nailgun nailgun = Spawn<Nailgun>(weapons + "Nailgun.prefab");
    nailgun.altVersion = alt;
    nailgun.variation = alt ? 1 : 0;
    int projectiles = Count<Projectile>(), nails = Count<Nail>();
    nailgun.SendMessage("Shoot");
    Console.WriteLine($"{(alt ? "Sawgun (alt 1)" : "Nailgun (0)")} shoots: {Count<Projectile>() - projectiles} projectiles, {Count<Nail>() - nails} nails, spread {nailgun.currentSpread}, barrel {nailgun.barrelNum}");
}

Shotgun shotgun = Spawn<Shotgun>(weapons + "Shotgun.prefab");
Engine.RunFrame();
int beams = Count<RevolverBeam>();
shotgun.SendMessage("Shoot");
Console.WriteLine($"Shotgun: animation speed {shotgun.anim.speed}; shoots {Count<RevolverBeam>() - beams} beams, guttertank health {tank.eid.health}");
shotgun.variation = 1;
for (int charge = 0; charge <= 3; charge++)
{
    shotgun.primaryCharge = charge;
    beams = Count<RevolverBeam>();
    int explosions = Count<Explosion>();
    shotgun.SendMessage("Shoot");
    Console.WriteLine($"  pump at charge {charge}: {Count<RevolverBeam>() - beams} beams, {Count<Explosion>() - explosions} explosions, charge now {shotgun.primaryCharge}");
}

foreach (string action in new[] { "FireRocket", "PrepMine", "FallImpact", "StopParryable", "GotParried" })
{
    tank.SendMessage(action);
    Console.WriteLine($"Guttertank {action}: shoot cooldown {tank.shootCooldown:0.00}, mine cooldown {tank.mineCooldown:0.00}, animation speed {tank.anim.speed:0.00}, speed buff {tank.eid.speedBuff} x{tank.eid.speedBuffModifier}");
}

Grenade rocket = Spawn<Grenade>("Assets/Prefabs/Attacks and Projectiles/Rocket.prefab", 2f);
rocket.PlayerRideStart();
Engine.RunFrame();
Console.WriteLine($"Ridden rocket: lifetime {rocket.GetComponent<RemoveOnTime>().time}, downpull {rocket.downpull}, explosion \"{rocket.explosion}\"");
Object.Destroy(rocket.gameObject);
Grenade replacement = MonoSingleton<GrenadeList>.Instance.grenadeList.LastOrDefault();
Console.WriteLine($"  destroyed unexploded: replaced by a ridden rocket: {replacement && replacement.playerRiding}");

int rockets = Count<Grenade>();
Input.Press(Plugin.pocketrocketkey.Value);
Engine.RunFrame();
Console.WriteLine($"Pocket rocket key {Plugin.pocketrocketkey.Value} pressed: {Count<Grenade>() - rockets} rockets spawned");

EnemyIdentifier spawned = Spawn<EnemyIdentifier>("Assets/Prefabs/Enemies/Guttertank.prefab");
Engine.RunFrame();
Console.WriteLine($"An enemy spawns: attacks enemies {spawned.attackEnemies}, ignores the player {spawned.ignorePlayer}");
Spawn<SpawnMenu>("Assets/Prefabs/UI/Spawn Menu.prefab");
Engine.RunFrame();
Console.WriteLine($"Spawn menu opens: sections {string.Join(", ", Object.FindObjectsOfType<SpawnMenuSectionReference>().Select(s => $"\"{s.sectionName.text}\""))}");
for (int click = 0; click < 2; click++)
{
    Plugin.friendlyenemybutton.onClick.Invoke();
    EnemyIdentifier enemy = Spawn<EnemyIdentifier>("Assets/Prefabs/Enemies/Guttertank.prefab");
    Engine.RunFrame();
    Console.WriteLine($"  clicked: \"{Plugin.friendlyenemytext.text}\"; the next enemy attacks enemies {enemy.attackEnemies}, ignores the player {enemy.ignorePlayer}");
}
