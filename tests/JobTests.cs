// One test for each job in the jobs list, through the plug-in as the host loads it, then the rules the
// jobs rest on: the Jaket clamps, shot types, pump charges, difficulties and switched-off paths.
using System;
using System.IO;
using System.Linq;
using BepInEx;
using HarmonyLib;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Plugin = RocektGatling.RocketGatling;

/// <summary>
/// xUnit makes a new instance for each test and disposes it afterwards, so Host.Reset runs after
/// every test.
/// </summary>
public class JobTests : IDisposable
{
    const string Pistol = "Player/Weapons/Pistol/", Extra = Pistol + "Extrabeams/", Launcher = "Player/Weapons/Rocket launcher/",
        Shotguns = "Player/Weapons/Shotgun/", Nails = "Player/Weapons/Nailgun/", Tanks = "Enemies/Guttertank/", Misc = "Player/Misc/",
        DefaultAmount = Extra + "Extra beams (default variant) settings/Amount of extra beams", Rocket = "Attacks and Projectiles/Rocket";

    public void Dispose() => Host.Reset();
    static void Frame() => Engine.RunFrame();
    static void Set(string key, string value) => Host.Set(key, value);
    static T Spawn<T>(string prefab, Vector3 position = default) => Host.Spawn<T>(prefab, position);
    static RevolverBeam[] Shoot(Revolver revolver, int shotType) => Host.New<RevolverBeam>(() => revolver.SendMessage("Shoot", shotType));

    static Guttertank Tank(int difficulty)
    {
        Guttertank tank = Spawn<Guttertank>("Enemies/Guttertank");
        tank.difficulty = difficulty;
        return tank;
    }

    [Fact]
    public void SavedSettingsAreTheOnesTheJobsRead()
    {
        // Setting this first records the value from before the test, so Reset also undoes what
        // Build reads from the file.
        Set(Launcher + "Rocket firing speed", "1");
        string file = Path.Combine(Paths.ConfigPath, "plonk.rocketgatling.cfg");
        // A firing speed of 0.5 becomes a rateOfFire of 1 / 0.5 = 2. The log must echo the
        // non-numeric intensity and the line with no section.
        File.WriteAllLines(file, new[] { Launcher + "Rocket firing speed = 0.5", Misc + "Player light intensity = bright", "V2Follower = false" });
        string log;
        // The file is deleted even if Build throws, so it can't feed a later Build.
        try { log = Host.Output(Plugin.ConfigBuilder.Build); } finally { File.Delete(file); }
        RocketLauncher launcher = Spawn<RocketLauncher>("Weapons/Rocket Launcher");
        launcher.SendMessage("Shoot");
        Assert.Equal(2f, launcher.rateOfFire);
        Assert.Contains("Player light intensity = bright", log);
        Assert.Contains("V2Follower = false", log);
        // Keys stay known after a rebuild.
        Assert.NotNull(Plugin.ConfigBuilder.Set(Shotguns + "ShotgunCD", "1"));
    }

    [Fact]
    public void StartPatchesTheGameFetchesThePrefabsAndFindsJaket()
    {
        // Ends with Jaket unloaded.
        foreach (bool jaket in new[] { true, false })
        {
            Host.Jaket(jaket);
            Assert.Equal(jaket, Plugin.hasJaket);
        }
        // Counts methods whose only patch owner is this id. A method another owner also patches
        // drops out of the count.
        Assert.Equal(21, Harmony.GetAllPatchedMethods().Count(m => Harmony.GetPatchInfo(m).Owners.SequenceEqual(new[] { "plonk.rocketgatling" })));
        Assert.Equal(new[] { "Projectile", "Rocket", "Grenade", "Railcannon Beam Malicious", "Revolver Beam" },
            new[] { Plugin.projectile, Plugin.rocket, Plugin.grenade, Plugin.malrailbeam, Plugin.pistolbeam }.Select(p => p.name));
    }

    [Fact]
    public void CrosshairBeamOnTheCameraRaysToWhatIsAhead()
    {
        BeamgunBeam beam = Plugin.bgbeam;
        Assert.Same(Host.Camera, beam.transform.parent);
        // The tank stands 6 units ahead of the camera, and the beam is expected to stop at 5.
        Spawn<Guttertank>("Enemies/Guttertank", new Vector3(0, 0, 6));
        Frame();
        Assert.Equal(new Vector3(0, 0, 5), beam.hitPosition);
        // With the tank gone, nothing is ahead, so the hit point is 1000 units along the camera's
        // forward.
        Host.Reset();
        beam.playerDamageCooldown = 1f;
        BeamgunBeam other = Spawn<BeamgunBeam>("Unused/BeamgunBeam");
        other.playerDamageCooldown = 1f;
        Frame();
        Assert.Equal(Host.Camera.position + Host.Camera.forward * 1000f, beam.hitPosition);
        // The plug-in's beam keeps its cooldown at 1, while a spawned beam counts its own down.
        Assert.Equal(1f, beam.playerDamageCooldown);
        Assert.True(other.playerDamageCooldown < 1f);
        // One frame after the cutter beam is destroyed, both beams exist again, and bgbeam is a
        // new object.
        Object.Destroy(Plugin.beamcutterbeam);
        Frame();
        Assert.True(Plugin.beamcutterbeam && Plugin.bgbeam != beam);
    }

    [Fact]
    public void RocketGatlingSetsTheRateOfFireAndSwapsTheFlash()
    {
        RocketLauncher launcher = Spawn<RocketLauncher>("Weapons/Rocket Launcher");
        // The flash is read after a frame, so it is the launcher's own flash.
        Frame();
        GameObject flash = launcher.muzzleFlash;
        Set(Launcher + "Rocket firing speed", "0.25");
        launcher.SendMessage("Shoot");
        // A speed of 0.25 gives a rateOfFire of 1 / 0.25 = 4 and swaps the flash for the clunk
        // sound. At 0.5 the rate is 2 and the flash is back.
        Assert.Equal((4f, launcher.clunkSound), (launcher.rateOfFire, launcher.muzzleFlash));
        Set(Launcher + "Rocket firing speed", "0.5");
        launcher.SendMessage("Shoot");
        Assert.Equal((2f, flash), (launcher.rateOfFire, launcher.muzzleFlash));
        Set(Launcher + "Rocket firing speed", "0.25");
        launcher.SendMessage("Shoot");
        // Switching the gatling off after a swapped shot restores a rate of 1 and the original
        // flash.
        Set(Launcher + "Rocket gatling enabled", "false");
        launcher.SendMessage("Shoot");
        Assert.Equal((1f, flash), (launcher.rateOfFire, launcher.muzzleFlash));
    }

    [Fact]
    public void SrsLauncherShootsMalrailsWhileOn()
    {
        RocketLauncher launcher = Spawn<RocketLauncher>("Weapons/Rocket Launcher");
        Set(Launcher + "SRS rocket launcher shoots malrails", "true");
        // Only variation 1 with the setting on fires malrails. Every other case fires the rocket
        // prefab.
        foreach (var (variation, on, fires) in new[] { (1, "true", Plugin.malrailbeam), (0, "true", Plugin.rocket), (1, "false", Plugin.rocket) })
        {
            launcher.variation = variation;
            Set(Launcher + "SRS rocket launcher shoots malrails", on);
            launcher.SendMessage("Shoot");
            Assert.Same(fires, launcher.rocket);
        }
    }

    [Fact]
    public void DefaultRevolverShootsExtraChargedBeams()
    {
        Set(DefaultAmount, "3");
        Set(Extra + "Extra beams ricochet amount", "2");
        Revolver revolver = Spawn<Revolver>("Weapons/Revolver");
        // The revolver is made the current weapon before it fires.
        MonoSingleton<GunControl>.Instance.currentWeapon = revolver.gameObject;
        RevolverBeam[] beams = Shoot(revolver, 1);
        Assert.Equal(3, beams.Length);
        // Every extra beam is charged, belongs to the revolver, carries the set ricochet amount
        // and follows the camera.
        Assert.All(beams, beam => Assert.Equal(("Revolver Beam Super", revolver.gameObject, 2, Host.Camera.forward),
            (beam.name, beam.sourceWeapon, beam.ricochetAmount, beam.transform.forward)));
    }

    [Fact]
    public void UnchargedExtraBeamsFollowTheShotTypeAndKeepThePrefabsValues()
    {
        Set(Extra + "Extra beams (default variant) settings/Shoot charged beams", "false");
        Set(Extra + "Extra beams affect style freshness", "false");
        // A ricochet amount of -1 leaves the prefab's ricochet of 0.
        Set(Extra + "Extra beams ricochet amount", "-1");
        Revolver revolver = Spawn<Revolver>("Weapons/Revolver");
        RevolverBeam normal = Assert.Single(Shoot(revolver, 1));
        Assert.Equal(("Revolver Beam", null, 0), (normal.name, normal.sourceWeapon, normal.ricochetAmount));
        RevolverBeam charged = Assert.Single(Shoot(revolver, 2));
        Assert.Equal(("Revolver Beam Super", 0), (charged.name, charged.ricochetAmount));
        // Shot type 0 adds no extra beam. Types 1 and 2 add one each, matching their own beam.
        Assert.Empty(Shoot(revolver, 0));
        Set(Extra + "Extra beams (default variant)", "false");
        Assert.Empty(Shoot(revolver, 2));
    }

    [Fact]
    public void AltRevolverShootsItsOwnExtraBeamsAtTheAutoAimTarget()
    {
        // The default amount is set to 5 so that the alt variant's 2 is shown to be read
        // separately.
        Set(DefaultAmount, "5");
        Set(Extra + "Extra beams (alt variant) settings/Amount of extra beams", "2");
        Set(Extra + "Extra beams (alt variant) settings/Shoot charged beams", "false");
        Revolver revolver = Spawn<Revolver>("Weapons/Revolver");
        revolver.altVersion = true;
        Guttertank tank = Spawn<Guttertank>("Enemies/Guttertank", new Vector3(10, 0, 10));
        // The tank must have exactly one collider.
        revolver.targeter.CurrentTarget = tank.gameObject.GetComponentsInChildren<Collider>().Single();
        revolver.targeter.IsAutoAimed = true;
        RevolverBeam[] beams = Shoot(revolver, 1);
        Assert.Equal(2, beams.Length);
        // The target sits at (10, 0, 10) from the origin, so each beam points along the normalised
        // (1, 0, 1).
        Assert.All(beams, beam => Assert.True(beam.name == "Revolver Beam" && beam.transform.forward == new Vector3(1, 0, 1).normalized));
    }

    [Fact]
    public void RevolverFiringSpeedAndFullChargeAfterEveryShot()
    {
        Set(Pistol + "Firing speed", "2");
        Revolver revolver = Spawn<Revolver>("Weapons/Revolver");
        Frame();
        Assert.Equal(2f, revolver.anim.speed);
        revolver.SendMessage("Shoot", 1);
        // Charge is back at 99 right after a shot.
        Assert.Equal(99f, revolver.shootCharge);
    }

    [Fact]
    public void AltMarksmanShowsTheHudTipWhileTipsAreOn()
    {
        HudMessageReceiver hud = MonoSingleton<HudMessageReceiver>.Instance;
        // The tip shows only for the alt revolver at variation 1 with tips on. The message is
        // cleared before each case.
        foreach (var (alt, variation, tips, shown) in new[] { (true, 1, "true", true), (true, 1, "false", false), (false, 1, "true", false), (true, 0, "true", false) })
        {
            Set("Player/UI/Hud tips", tips);
            hud.message = null;
            Revolver revolver = Spawn<Revolver>("Weapons/Revolver");
            revolver.altVersion = alt;
            revolver.gunVariation = variation;
            Frame();
            Assert.Equal(shown, hud.message?.Contains("alternate marksman") == true);
        }
    }

    [Fact]
    public void NailgunAmmoIsRefilledEveryFrame()
    {
        WeaponCharges charges = MonoSingleton<WeaponCharges>.Instance;
        charges.naiAmmo = charges.naiSaws = charges.naiHeatsinks = 0f;
        Frame();
        // Ammo, saws and heatsinks all set to 0 are back at 1 after one frame.
        Assert.Equal((1f, 1f, 1f), (charges.naiAmmo, charges.naiSaws, charges.naiHeatsinks));
        Set(Nails + "Infinite nailgun ammo", "false");
        charges.naiAmmo = 0f;
        Frame();
        Assert.Equal(0f, charges.naiAmmo);
    }

    [Fact]
    public void SawgunShootsProjectilesAndOtherNailgunsShootAsTheGameDoes()
    {
        Set(Nails + "Sawgun shoots :projectile:", "true");
        Nailgun sawgun = Spawn<Nailgun>("Weapons/Nailgun");
        sawgun.altVersion = true;
        sawgun.variation = 1;
        float saws = sawgun.wc.naiSaws;
        Projectile[] projectiles = null;
        // The sawgun fires 3 projectiles and no nails, and uses up one saw.
        Assert.Empty(Host.New<Nail>(() => projectiles = Host.New<Projectile>(() => sawgun.SendMessage("Shoot"))));
        Assert.Equal(3, projectiles.Length);
        Assert.All(projectiles, p => Assert.Equal((true, true, false, 5f), (p.playerBullet, p.friendly, p.explosive, p.damage)));
        Assert.Equal(saws - 1, sawgun.wc.naiSaws);

        Nailgun nailgun = Spawn<Nailgun>("Weapons/Nailgun");
        MonoSingleton<GunControl>.Instance.currentWeapon = nailgun.gameObject;
        Nail nail = Assert.Single(Host.New<Nail>(() => nailgun.SendMessage("Shoot")));
        Assert.Equal((nailgun.gameObject, "nailgun0", 1), (nail.sourceWeapon, nail.weaponType, nailgun.barrelNum));
        // The nail flies at 200 units a second, and the barrel alternates 1 then 0.
        Assert.Equal(200f, nail.GetComponent<Rigidbody>().velocity.magnitude, 3);
        Assert.Equal(nailgun.spread, nailgun.currentSpread);
        nailgun.SendMessage("Shoot");
        Assert.Equal(0, nailgun.barrelNum);
        Set(Nails + "Sawgun shoots :projectile:", "false");
        Assert.Empty(Host.New<Nail>(() => nailgun.SendMessage("Shoot")));
    }

    [Fact]
    public void ShotgunGatlingSetsTheAnimationSpeed()
    {
        Set(Shotguns + "ShotgunCD", "2.5");
        Shotgun shotgun = Spawn<Shotgun>("Weapons/Shotgun");
        Frame();
        Assert.Equal(2.5f, shotgun.anim.speed);
        Set(Shotguns + "Shotgun gatling enabled", "false");
        Frame();
        Assert.Equal(1f, shotgun.anim.speed);
    }

    [Fact]
    public void HitscanShotgunFiresTwelveBeamsAndHitsPointBlank()
    {
        // Of the two tanks, only the one 3 units away is hit. Its health drops to 6 while the one
        // at 6 keeps 10, and style gains 50 points.
        Set(Shotguns + "Hitscan shotgun", "true");
        Shotgun shotgun = Spawn<Shotgun>("Weapons/Shotgun");
        Guttertank near = Spawn<Guttertank>("Enemies/Guttertank", new Vector3(0, 0, 3));
        Guttertank far = Spawn<Guttertank>("Enemies/Guttertank", new Vector3(0, 0, 6));
        StyleHUD style = MonoSingleton<StyleHUD>.Instance;
        int points = style.points;
        shotgun.anim.Play("Equip");
        Assert.Equal(12, Host.New<RevolverBeam>(() => shotgun.SendMessage("Shoot")).Length);
        Assert.Equal((6f, 10f, points + 50), (near.eid.health, far.eid.health, style.points));
        Assert.Equal(("shotgunzone", "shotgun0"), (near.eid.hitter, near.eid.hitterWeapons.Single()));
        Assert.False(shotgun.gunReady);
    }

    [Fact]
    public void PumpShotgunBeamsByChargeThenOverchargeExplosion()
    {
        Set(Shotguns + "Hitscan shotgun", "true");
        Shotgun shotgun = Spawn<Shotgun>("Weapons/Shotgun");
        shotgun.variation = 1;
        // Pump charge 0, 1 and 2 fire 10, 16 and 24 beams, and the charge returns to 0 after each
        // shot.
        foreach (var (charge, beams) in new[] { (0, 10), (1, 16), (2, 24) })
        {
            shotgun.primaryCharge = charge;
            Assert.Equal(beams, Host.New<RevolverBeam>(() => shotgun.SendMessage("Shoot")).Length);
            Assert.Equal(0, shotgun.primaryCharge);
        }
        // Charge 3 fires no beams, only one explosion of size 15 and damage 50.
        shotgun.primaryCharge = 3;
        Explosion explosion = Assert.Single(Host.New<Explosion>(() => Assert.Empty(Host.New<RevolverBeam>(() => shotgun.SendMessage("Shoot")))));
        Assert.Equal((15f, 50), (explosion.maxSize, explosion.damage));
        Set(Shotguns + "Hitscan shotgun", "false");
        // With hitscan off no beams are fired, and the charge stays as it was.
        shotgun.primaryCharge = 2;
        Assert.Empty(Host.New<RevolverBeam>(() => shotgun.SendMessage("Shoot")));
        Assert.Equal(2, shotgun.primaryCharge);
    }

    [Fact]
    public void BuffedGuttertanksShortenCooldownsAndSpeedUp()
    {
        Set(Tanks + "Buff guttertanks", "true");
        // At difficulty 3 the buffed shoot cooldown falls in 0.5–1 and the mine cooldown in 1–1.5.
        Guttertank tank = Tank(3);
        tank.SendMessage("FireRocket");
        tank.SendMessage("PrepMine");
        Assert.InRange(tank.shootCooldown, 0.5f, 1f);
        Assert.InRange(tank.mineCooldown, 1f, 1.5f);
        tank.SendMessage("FallImpact");
        Assert.Equal(4f, tank.anim.speed, 4);
        tank.SendMessage("StopParryable");
        // StopParryable puts the sped-up animation back to 1.
        Assert.Equal(1f, tank.anim.speed);
    }

    [Fact]
    public void GuttertankSpeedsByDifficultyAndUnbuffed()
    {
        Set(Tanks + "Buff guttertanks", "true");
        // The fall speed by difficulty is 1.5, 2 1/3 and 2 2/3 + 0.5. The parried speed is 0.6,
        // 0.8 and 0.9.
        foreach (var (difficulty, fall, parried) in new[] { (0, 1.5f, 0.6f), (1, 2f + 1f / 3, 0.8f), (2, 2.5f + 2f / 3, 0.9f) })
        {
            Guttertank tank = Tank(difficulty);
            tank.SendMessage("FallImpact");
            Assert.Equal(fall, tank.anim.speed, 4);
            tank.SendMessage("GotParried");
            Assert.Equal(parried, tank.anim.speed, 4);
        }
        Set(Tanks + "Buff guttertanks", "false");
        Guttertank plain = Tank(2);
        foreach (string action in new[] { "FireRocket", "FallImpact", "GotParried" }) plain.SendMessage(action);
        // Unbuffed, the cooldown stays 2 and the speed stays 1.
        Assert.Equal((2f, 1f), (plain.shootCooldown, plain.anim.speed));
    }

    [Fact]
    public void GuttertanksEnrageAfterFalling()
    {
        Set(Tanks + "Guttertanks enrage after falling", "true");
        Guttertank tank = Tank(2);
        tank.SendMessage("FallImpact");
        Assert.Equal((true, 1.75f), (tank.eid.speedBuff, tank.eid.speedBuffModifier));
        tank.SendMessage("StopParryable");
        // At difficulty 2 the speed is 0.9 scaled by the 1.75 buff, giving 1.575.
        Assert.Equal(0.9f * 1.75f, tank.anim.speed, 4);
    }

    [Fact]
    public void RocketRideHasNoDownpullAndNoEndWhileRidden()
    {
        Grenade rocket = Spawn<Grenade>(Rocket);
        Frame();
        // Until it is ridden, the rocket still ends after 20 seconds.
        Assert.Equal((0f, 20f), (rocket.downpull, rocket.GetComponent<RemoveOnTime>().time));
        rocket.PlayerRideStart();
        Frame();
        Assert.Equal(float.PositiveInfinity, rocket.GetComponent<RemoveOnTime>().time);
        Set(Launcher + "Infinite rocket ride time", "false");
        Grenade unchanged = Spawn<Grenade>(Rocket);
        Frame();
        // With the setting off, the prefab's downpull of 0.05 remains.
        Assert.Equal(0.05f, unchanged.downpull);
    }

    [Fact]
    public void InstantFreezechargedRocketsExplodeSuper()
    {
        Set(Launcher + "Instant freezecharged rockets", "true");
        Grenade rocket = Spawn<Grenade>(Rocket);
        GameObject explosion = rocket.explosion;
        // The swap is checked after two frames. The super explosion takes the rocket's explosion
        // slot, and the old explosion moves to the harmless slot.
        Frame();
        Frame();
        Assert.Equal((rocket.superExplosion, explosion), (rocket.explosion, rocket.harmlessExplosion));
    }

    [Fact]
    public void PlayerRocketsTurnTowardTheCrosshairAtMost300DegreesASecond()
    {
        Set(Launcher + "Rockets home in to crosshair.", "true");
        Grenade[] grenades = { Spawn<Grenade>(Rocket), Spawn<Grenade>(Rocket), Spawn<Grenade>("Attacks and Projectiles/Grenade") };
        grenades[1].enemy = true;
        foreach (Grenade grenade in grenades) grenade.transform.rotation = Quaternion.Euler(0, 90, 0);
        Frame();
        // At 300 degrees a second, one frame turns the player rocket from 90 to 85 degrees, so 5
        // degrees a frame means a 1/60 s frame. The enemy rocket and the grenade don't turn.
        Assert.Equal(new[] { 85f, 90f, 90f }, grenades.Select(g => (float)Math.Round(Quaternion.Angle(g.transform.rotation, Quaternion.identity), 2)));
    }

    [Fact]
    public void RiddenRocketDestroyedUnexplodedIsReplaced()
    {
        Grenade rocket = Spawn<Grenade>(Rocket, new Vector3(0, 5, 0));
        rocket.PlayerRideStart();
        // Destroying a ridden, unexploded rocket spawns a ridden copy in its place. It has no
        // damage multiplier, a speed of 200, and is added last to GrenadeList.
        Grenade replacement = Assert.Single(Host.New<Grenade>(() => Object.Destroy(rocket.gameObject)));
        Assert.Equal((true, 0f, 200f, new Vector3(0, 5, 0)), (replacement.playerRiding, replacement.totalDamageMultiplier, replacement.rocketSpeed, replacement.transform.position));
        Assert.Same(replacement, MonoSingleton<GrenadeList>.Instance.grenadeList.Last());
        // An exploded rocket leaves no replacement.
        replacement.exploded = true;
        Assert.Empty(Host.New<Grenade>(() => Object.Destroy(replacement.gameObject)));
    }

    [Fact]
    public void PocketRocketKeySpawnsARiddenRocketEveryHalfSecond()
    {
        Set(Misc + "Abilities/Pocket rocket rides", "true");
        Grenade[] Press() => Host.New<Grenade>(() => { Input.Press(KeyCode.B); Frame(); });
        Grenade rocket = Assert.Single(Press());
        Assert.Equal((true, 0f, 200f, Host.Camera.position), (rocket.playerRiding, rocket.totalDamageMultiplier, rocket.rocketSpeed, rocket.transform.position));
        Assert.Same(rocket, MonoSingleton<GrenadeList>.Instance.grenadeList.Last());
        // After 0.4 s the key spawns nothing. After 0.1 s more, the 0.5 s wait is over.
        Engine.RunFrame(0.4f);
        Assert.Empty(Press());
        Engine.RunFrame(0.1f);
        Assert.Single(Press());
        Set(Misc + "Abilities/Pocket rocket rides", "false");
        Engine.RunFrame(0.5f);
        Assert.Empty(Press());
    }

    [Fact]
    public void PlayerEmitsARerolledLightAboveTheCamera()
    {
        Set(Misc + "Player emits light", "true");
        Set(Misc + "Player light intensity", "3");
        Light light = Assert.Single(Host.New<Light>(Frame));
        // The light hangs one unit above the camera, with a range of 25 and the set intensity of
        // 3.
        Assert.Equal((Host.Camera, Host.Camera.position + Host.Camera.up, 25f, 3f), (light.transform.parent, light.transform.position, light.range, light.intensity));
        Assert.InRange(light.color.r, 0.7f, 1f);
        Assert.InRange(light.color.g, 0.3f, 0.5f);
        Assert.Equal(0f, light.color.b);
        Color first = light.color;
        Frame();
        Assert.Equal(first, light.color);
        // The colour holds from frame to frame and is rerolled once 0.2 s have passed.
        Engine.RunFrame(0.2f);
        Frame();
        Assert.NotEqual(first, light.color);
        Set(Misc + "Player emits light", "false");
        Frame();
        // Switching the light off destroys it.
        Assert.False(light);
    }

    [Fact]
    public void BigExplosionsSetTheSizeMultiplier()
    {
        Set("Mutators/Explosions/Big explosions", "true");
        Frame();
        Assert.Equal(10f, Explosion.globalSizeMulti);
        Set("Mutators/Explosions/Big explosions", "false");
        Frame();
        Assert.Equal(1f, Explosion.globalSizeMulti);
    }

    [Fact]
    public void SpawnMenuSwitchMakesStartingEnemiesFriendly()
    {
        SpawnMenu menu = Spawn<SpawnMenu>("UI/Spawn Menu");
        Frame();
        Assert.Same(menu.sectionReference.transform.parent, Plugin.friendlyenemiessection.transform.parent);
        // The friendly-enemies section shares a parent with the menu's section and starts OFF.
        // Each click toggles it, so the loop ends with it off again.
        Assert.Equal("Friendly enemies: OFF", Plugin.friendlyenemytext.text);
        foreach (bool friendly in new[] { true, false })
        {
            Plugin.friendlyenemybutton.onClick.Invoke();
            EnemyIdentifier enemy = Spawn<EnemyIdentifier>("Enemies/Guttertank");
            Frame();
            Assert.Equal((friendly, friendly, friendly), (enemy.attackEnemies, enemy.ignorePlayer, enemy.ignoredByEnemies));
        }
    }

    [Fact]
    public void LogWritesByType()
    {
        // Only types 1 to 3 print. Types 0 and 4 write nothing.
        string output = Host.Output(() => { for (int type = 0; type <= 4; type++) Plugin.Log("log " + type, type); });
        Assert.Equal(new[] { "[Info] log 1", "[Warning] log 2", "[Error] log 3" }, output.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void JaketClampsTheSettings()
    {
        Set(Launcher + "Rocket firing speed", "10");
        Set(DefaultAmount, "20");
        Set(Extra + "Extra beams (alt variant) settings/Amount of extra beams", "20");
        Set(Pistol + "Firing speed", "5");
        Set(Shotguns + "ShotgunCD", "5");
        Set(Nails + "Sawgun shoots :projectile:", "true");
        Set(Nails + ":Projectile: sawgun settings/Amount of additional :projectile:s", "9");
        Set("Mutators/Explosions/Big explosions", "true");
        Host.Jaket(true);
        RocketLauncher launcher = Spawn<RocketLauncher>("Weapons/Rocket Launcher");
        Revolver revolver = Spawn<Revolver>("Weapons/Revolver"), alt = Spawn<Revolver>("Weapons/Revolver");
        alt.altVersion = true;
        Shotgun shotgun = Spawn<Shotgun>("Weapons/Shotgun");
        Nailgun sawgun = Spawn<Nailgun>("Weapons/Nailgun");
        sawgun.altVersion = true;
        sawgun.variation = 1;
        Frame();
        launcher.SendMessage("Shoot");
        // With Jaket, a firing speed of 10 gives a rate of 0.25 rather than 0.1. Speeds of 5
        // become 3, and big explosions scale by 2, not 10.
        Assert.Equal((0.25f, 3f, 3f, 2f), (launcher.rateOfFire, revolver.anim.speed, shotgun.anim.speed, Explosion.globalSizeMulti));
        // A setting of 20 extra beams yields 12 for each revolver, and the sawgun fires 5
        // projectiles rather than 9 more than usual.
        Assert.Equal((12, 12), (Shoot(revolver, 2).Length, Shoot(alt, 2).Length));
        Assert.Equal(5, Host.New<Projectile>(() => sawgun.SendMessage("Shoot")).Length);
    }
}
