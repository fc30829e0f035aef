/*
 * Changes weapons, enemies, explosions and a few player abilities through Harmony patches that
 * read their Configgy settings on each call. Awake builds the settings menu. Start applies the
 * assembly's patches, records whether a plugin with a particular GUID is loaded (hasJaket), and
 * loads shared prefabs through Addressables. Whenever hasJaket is true, several numeric settings
 * are clamped to small ranges before use. Once the main menu has been seen, Update keeps an
 * invisible BeamgunBeam under the camera, whose hit point the homing-rocket patch steers toward,
 * and runs the light, pocket-rocket and explosion-size helpers every frame in a level.
 */
using Configgy;
using HarmonyLib;
using UnityEngine;
using System;
using BepInEx;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using TMPro;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace RocektGatling {
    /// <summary>
    /// The hard dependency tells BepInEx to load this plugin only when Configgy is present, since
    /// the settings below are Configgy types and Awake calls its builder.
    /// </summary>
    [BepInPlugin(PluginInfo.PLUGIN_GUID, PluginInfo.PLUGIN_NAME, PluginInfo.PLUGIN_VERSION)]
    [BepInDependency(ConfiggyPlugin.PluginGuid, BepInDependency.DependencyFlags.HardDependency)]
    public class RocketGatling : BaseUnityPlugin {
        /// <summary>
        /// Set once in Awake and kept for the plugin's lifetime; the private setter keeps other
        /// classes from replacing it.
        /// </summary>
        public static ConfigBuilder ConfigBuilder { get; private set; }

        #region Minor Settings
        /// <summary>
        /// These three settings carry no [Configgable] attribute, unlike the ones that follow.
        /// </summary>
        static ConfigToggle V2Follower = new( true );
        /// <summary>
        /// Read once in Start to size the companions array, so a later change to this value does
        /// not resize it.
        /// </summary>
        static ConfigInputField<int> amtofcompanions = new( 2 );
        static ConfigKeybind tpkey = new( KeyCode.T );

        /// <summary>
        /// Used directly as the revolver animator's speed on every Revolver.Update, so 2.0 plays
        /// the firing animations twice as fast; clamped to 0..3 when hasJaket is true.
        /// </summary>
        [Configgable( "Player/Weapons/Pistol", "Firing speed" )]
        static ConfigInputField<float> firingspeed = new ConfigInputField<float>( 1.0f );
        /// <summary>
        /// Half-width in degrees of the random rotation on each axis for extra revolver beams; 5
        /// gives each axis a random angle in -5..5, and 0 sends every extra beam exactly along the
        /// camera.
        /// </summary>
        [Configgable( "Player/Weapons/Pistol/Extrabeams", "Extra beam spread" )]
        static ConfigInputField<float> BeamSpread = new( 0.0f );
        /// <summary>
        /// Copied onto extra beams only when above 0; at 0 or below each beam keeps the ricochet
        /// count its prefab already has.
        /// </summary>
        [Configgable( "Player/Weapons/Pistol/Extrabeams", "Extra beams ricochet amount" )]
        static ConfigInputField<int> BeamRicoAmt = new( 0 );
        [Configgable( "Player/Weapons/Pistol/Extrabeams", "Extra beams affect style freshness" )]
        static ConfigToggle Extrabeamsstylefreshness = new( true );
        /// <summary>
        /// Governs extra beams for the non-alternate revolver (altVersion false); the alternate
        /// revolver has its own toggle and settings further down.
        /// </summary>
        [Configgable( "Player/Weapons/Pistol/Extrabeams", "Extra beams (default variant)" )]
        static ConfigToggle StrongPistolbeam = new( true );
        [Configgable( "Player/Weapons/Pistol/Extrabeams/Extra beams (default variant) settings", "Amount of extra beams" )]
        static ConfigInputField<int> Beammult1 = new( 1 );
        /// <summary>
        /// On: extra beams are always the charged (super) beam. Off: they follow the shot, charged
        /// for shotType 2 and normal for shotType 1, with none for any other shot type.
        /// </summary>
        [Configgable( "Player/Weapons/Pistol/Extrabeams/Extra beams (default variant) settings", "Shoot charged beams" )]
        static ConfigToggle Shootaltbeams1 = new( true );
        [Configgable( "Player/Weapons/Pistol/Extrabeams", "Extra beams (alt variant)" )]
        static ConfigToggle StrongPistolbeam2 = new( true );
        [Configgable( "Player/Weapons/Pistol/Extrabeams/Extra beams (alt variant) settings", "Amount of extra beams" )]
        static ConfigInputField<int> Beammult2 = new( 1 );
        [Configgable( "Player/Weapons/Pistol/Extrabeams/Extra beams (alt variant) settings", "Shoot charged beams" )]
        static ConfigToggle Shootaltbeams2 = new( true );
        [Configgable( "Player/Weapons/Shotgun", "Shotgun gatling enabled" )]
        static ConfigToggle ShotgunGatling = new( true );
        [Configgable( "Player/Weapons/Shotgun" )]
        static ConfigInputField<float> ShotgunCD = new ConfigInputField<float>( 1.0f );
        [Configgable( "Player/Weapons/Shotgun", "Hitscan shotgun" )]
        static ConfigToggle HitscanShotgun = new( false );
        [Configgable( "Player/Weapons/Nailgun", "Infinite nailgun ammo" )]
        static ConfigToggle BuffNailgun = new( true );
        [Configgable( "Player/Weapons/Nailgun", "Sawgun shoots :projectile:" )]
        static ConfigToggle projectilenails = new( false );
        [Configgable( "Player/Weapons/Nailgun/:Projectile: sawgun settings", "Amount of additional :projectile:s" )]
        static ConfigInputField<int> additionalprojectile = new( 2 );
        [Configgable( "Player/Weapons/Nailgun/:Projectile: sawgun settings", "Additional :projectile: spread" )]
        static ConfigInputField<float> additionalprojectilespread = new( 5.0f );
        [Configgable( "Player/Weapons/Rocket launcher", "Rocket gatling enabled" )]
        static ConfigToggle Enabled_RocketGatling = new( true );
        [Configgable( "Player/Weapons/Rocket launcher", "Rocket firing speed" )]
        static ConfigInputField<float> RocketCoolDownFloat = new ConfigInputField<float>( 1.0f );
        [Configgable( "Player/Weapons/Rocket launcher", "Infinite rocket ride time" )]
        static ConfigToggle infrocketride = new( true );
        [Configgable( "Player/Weapons/Rocket launcher", "SRS rocket launcher shoots malrails" )]
        static ConfigToggle rocketgrenade = new( false );
        [Configgable( "Player/Weapons/Rocket launcher", "Rockets home in to crosshair." )]
        static ConfigToggle homingrockets = new( false );
        [Configgable( "Player/Weapons/Rocket launcher", "Instant freezecharged rockets" )]
        static ConfigToggle instafreezecharge = new( false );
        [Configgable( "Player/UI", "Hud tips" )]
        static ConfigToggle Enabled_HudTips = new( true );
        [Configgable( "Enemies/Guttertank", "Buff guttertanks" )]
        static ConfigToggle BuffGuttertank = new( false );
        [Configgable( "Enemies/Guttertank", "Guttertanks enrage after falling" )]
        static ConfigToggle GutterEnrage = new( false );
        static ConfigToggle Revertgutterpatch = new( false );
        [Configgable( "Mutators/Explosions", "Big explosions" )]
        static ConfigToggle bigexplosions = new( false );
        [Configgable( "Mutators/Explosions", "Explosion size multiplier" )]
        static ConfigInputField<float> explosionmult = new ConfigInputField<float>( 10.0f );
        [Configgable( "Player/Misc", "Player emits light" )]
        static ConfigToggle plushhat = new( false );
        [Configgable( "Player/Misc", "Player light intensity" )]
        static ConfigInputField<float> lightintensity = new ConfigInputField<float>( 2.0f );
        [Configgable( "Player/Misc/Abilities", "Pocket rocket rides" )]
        public static ConfigToggle pocketrockets = new( false );
        [Configgable( "Player/Misc/Abilities", "Pocket rocket ride key" )]
        public static ConfigKeybind pocketrocketkey = new( KeyCode.B );
        #endregion

        #region Epic Mod Making Shit
        /// <summary>
        /// Runs before Start, so the settings builder exists before Start reads amtofcompanions.
        /// </summary>
        public void Awake() {
            ConfigBuilder = new( PluginInfo.PLUGIN_GUID, PluginInfo.PLUGIN_NAME );
            ConfigBuilder.Build();
        }

        /// <summary>
        /// Shared prefabs loaded in Start and read by the patches; rocket is also what every rocket
        /// launcher fires unless the malrail case applies.
        /// </summary>
        public static GameObject rocket;
        public static GameObject sgpellet;
        /// <summary>
        /// Captured from the first RocketLauncher whose Start runs, and restored to launchers
        /// whenever the fast-fire swap is not in effect.
        /// </summary>
        public static GameObject muzzleflash;
        public static GameObject grenade;
        public static GameObject malrailbeam;
        public static GameObject pistolbeam;

        #endregion

        /// <summary>
        /// Blocks the calling thread until Addressables finishes loading, so each call returns the
        /// loaded asset directly; Update-time callers only fetch when their object is missing,
        /// keeping these waits rare.
        /// </summary>
        public static T Fetch<T>( string key ) {
            return Addressables.LoadAssetAsync<T>( key ).WaitForCompletion();
        }
        /// <summary>
        /// Passes empty strings for the two middle arguments of the game's HUD message call,
        /// forwarding only text, delay and silence.
        /// </summary>
        public static void SendHudMessage( string msg, int delay, bool silent ) {
            MonoSingleton<HudMessageReceiver>.Instance.SendHudMessage( msg, "", "", delay, silent );
        }

        /// <summary>
        /// Type 1, 2 and 3 map to Unity's log, warning and error; any other value logs nothing.
        /// </summary>
        public static void Log( string log, int type ) {
            switch (type) {
                case 1:
                    Debug.Log( log );
                    break;
                case 2:
                    Debug.LogWarning( log );
                    break;
                case 3:
                    Debug.LogError( log );
                    break;
            }
        }
        public static float animspeed;
        public static Vector3 playerpos;
        public static GameObject[] companions;
        /// <summary>
        /// Countdown in seconds between colour changes of the player light, reset to 0.2 each time
        /// a new colour is picked.
        /// </summary>
        public static float inttimer;
        /// <summary>
        /// Pocket-rocket cooldown in seconds; a press is ignored until this has counted down to 0.
        /// </summary>
        public float pocketrocketdelay;
        GameObject plush;
        /// <summary>
        /// Cached camera transform, filled by Update once in a level and used as spawn point and
        /// parent for the light and pocket rockets.
        /// </summary>
        static Transform playercam;
        InputManager inman;
        GameObject[] objects;
        GameObject singularity;
        public static GameObject projectile;
        /// <summary>
        /// Patching comes first and the prefab loads follow in the same call, so the static prefab
        /// fields are filled before any later frame can run patched game code that reads them.
        /// </summary>
        public void Start() {
            Harmony harmony = new Harmony( PluginInfo.PLUGIN_GUID );
            harmony.PatchAll();
            // Checked once here; every later clamp on a setting keys off this flag.
            hasJaket = BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey( "xzxADIxzx.Jaket" );

            // Sized from the setting's value at startup; the array is not resized later.
            companions = new GameObject[amtofcompanions.Value];
            projectile = Fetch<GameObject>( "Assets/Prefabs/Attacks and Projectiles/Projectile.prefab" );
            rocket = Fetch<GameObject>( "Assets/Prefabs/Attacks and Projectiles/Rocket.prefab" );
            grenade = Fetch<GameObject>( "Assets/Prefabs/Attacks and Projectiles/Grenade.prefab" );
            malrailbeam = Fetch<GameObject>( "Assets/Prefabs/Attacks and Projectiles/Hitscan Beams/Railcannon Beam Malicious.prefab" );
            pistolbeam = Fetch<GameObject>( "Assets/Prefabs/Attacks and Projectiles/Hitscan Beams/Revolver Beam.prefab" );
        }
        /// <summary>
        /// Static, so the choice survives scene loads; read by the EnemyIdentifier.Start patch and
        /// flipped by the spawn menu button.
        /// </summary>
        public static bool spawnfriendlyenemies;
        public static Button friendlyenemybutton;
        public static TextMeshProUGUI friendlyenemytext;
        public static SpawnMenuSectionReference friendlyenemiessection;
        public static bool canpress;
        public static bool hasJaket;
        public static GameObject beamcutterbeam;
        /// <summary>
        /// Latch that turns true the first time the current scene is the main menu and is never
        /// reset afterwards.
        /// </summary>
        private bool candoshit = false;
        public static BeamgunBeam bgbeam;
        /// <summary>
        /// No level work happens until the main menu has been reached once; from then on every
        /// frame in any other scene runs the body, including later returns from the menu.
        /// </summary>
        private void Update() {
            if (!this.candoshit && SceneHelper.CurrentScene == "Main Menu") {
                this.candoshit = true;
            }
            if (this.candoshit && SceneHelper.CurrentScene != "Main Menu") {
                // Unity's null check also treats a destroyed object as null, so if the beam is
                // lost with its parent camera it is rebuilt on a later frame.
                if (beamcutterbeam == null) {
                    // Parenting to the camera makes the beam follow the view, so its forward ray
                    // always runs through the screen centre.
                    beamcutterbeam = Instantiate<GameObject>(Fetch<GameObject>( "Assets/Prefabs/Unused/BeamgunBeam.prefab" ), MonoSingleton<CameraController>.instance.transform.position, MonoSingleton<CameraController>.instance.transform.rotation, MonoSingleton<CameraController>.instance.transform);
                    bgbeam = beamcutterbeam.GetComponent<BeamgunBeam>();
                    // Zero width keeps the beam invisible, and the BeamID marker added next makes
                    // the BeamgunBeam patches skip its FixedUpdate and replace its Update.
                    bgbeam.beamWidth = 0f;
                    bgbeam.beamCheckSpeed = 0f;
                    beamcutterbeam.AddComponent<global::RocketGatling.BeamID>();
                }
                // Cached on first use in a level; the same destroyed-object rule re-fetches it
                // after it is gone.
                if (inman == null) {
                    inman = MonoSingleton<InputManager>.Instance;
                    
                    
                }
                if (playercam == null) {
                    playercam = MonoSingleton<CameraController>.Instance.transform;
                }
                // The three helpers are independent of one another; each re-reads its own settings
                // every frame.
                Plushhat();
                PocketRocket();
                Explosionmult();
            }
        }
        /// <summary>
        /// On a key press with no cooldown left, spawns a rocket at the camera, starts the ride and
        /// registers it with the grenade list; the cooldown then counts down every frame, even
        /// while the feature is off.
        /// </summary>
        private void PocketRocket() {
            if ( pocketrockets.Value && pocketrocketdelay <= 0f ) {
                if ( Input.GetKeyDown( pocketrocketkey.Value ) ) {
                    // With 0.5 seconds of cooldown at 60 frames per second, about 30 frames pass
                    // before another press is accepted.
                    pocketrocketdelay = 0.5f;
                    GameObject rocketObject = Instantiate<GameObject>( rocket, playercam.position, playercam.rotation );
                    Grenade rocketGrenade = rocketObject.GetComponent<Grenade>();
                    // Damage and speed are changed after the ride starts, on the live instance, so
                    // the rocket deals no damage and moves at twice its prefab speed.
                    rocketGrenade.PlayerRideStart();
                    MonoSingleton<GrenadeList>.instance.AddGrenade( rocketGrenade );
                    rocketGrenade.totalDamageMultiplier = 0f;
                    rocketGrenade.rocketSpeed *= 2;
                }
            }
            // MoveTowards never overshoots, so the cooldown stops at exactly 0 instead of going
            // negative.
            if ( pocketrocketdelay > 0f ) {
                pocketrocketdelay = Mathf.MoveTowards( pocketrocketdelay, 0f, Time.deltaTime );
            }
        }
        /// <summary>
        /// Writes the game's static explosion size multiplier every frame; turning the setting off
        /// puts it back to 1 on the next frame, so no other state needs restoring.
        /// </summary>
        private void Explosionmult() {
            if ( bigexplosions.Value ) {
                if(hasJaket)
                {
                    Explosion.globalSizeMulti = Mathf.Clamp( explosionmult.Value, 0f, 2f );
                }
                else
                {
                    Explosion.globalSizeMulti = explosionmult.Value;
                } 
                
            } else {
                Explosion.globalSizeMulti = 1f;
            }
        }
        /// <summary>
        /// Creates the light object on first use, then on every frame sets range 25 and the
        /// configured intensity, and every 0.2 seconds picks a new warm colour.
        /// </summary>
        private void Plushhat() { // let there be light
            if ( plushhat.Value ) {
                if ( plushhat.Value ) {
                    if ( !plush ) {
                        GameObject obj = Fetch<GameObject>( "Assets/Particles/FireSimple.prefab" );
                        // Placed one unit along the camera's up vector and parented to the camera,
                        // so it moves and turns with the view.
                        plush = Instantiate<GameObject>( obj, playercam.position + playercam.up, playercam.rotation, playercam );
                        plush.AddComponent<Light>();
                    }
                }
                if ( plush != null && plush.GetComponent<Light>() != null ) {
                    plush.GetComponent<Light>().range = 25f;
                    plush.GetComponent<Light>().intensity = lightintensity.Value;
                    if ( inttimer <= 0f ) {
                        inttimer = 0.2f;
                        
                        // Red in 0.7..1, green in 0.3..0.5 and no blue, for example (0.85, 0.4,
                        // 0), gives an orange that changes about five times a second.
                        plush.GetComponent<Light>().color = new Color( UnityEngine.Random.Range( 0.7f, 1 ), UnityEngine.Random.Range( 0.3f, 0.5f ), 0f, 1f );

                    }
                    if ( inttimer > 0f ) {
                        inttimer = Mathf.MoveTowards( inttimer, 0f, Time.deltaTime );
                    }
                }

            }
            // After Destroy the reference counts as null, so turning the setting back on creates a
            // fresh object in the block above.
            if ( !plushhat.Value && plush != null ) {
                Destroy( plush );
            }
        }
        #region ULTRAKILL Patches
        /// <summary>
        /// The class-level attribute lets Harmony's PatchAll find every annotated method here; each
        /// prefix or postfix takes the patched component as __instance.
        /// </summary>
        [HarmonyPatch]
        public class RocketGatlingPatches {
            [HarmonyPostfix]
            [HarmonyPatch( typeof( RocketLauncher ), "Start" )]
            public static void Start( RocketLauncher __instance ) {
                if ( muzzleflash == null ) {
                    muzzleflash = __instance.muzzleFlash;
                }
            }


            [HarmonyPrefix]
            [HarmonyPatch( typeof( RocketLauncher ), "Shoot" )]
            public static void RocketGatlingPatch( RocketLauncher __instance ) {
                if ( Enabled_RocketGatling.Value ) {
                    // Below 0.33 the rate is above about 3 shots per second, and the launcher's
                    // muzzle flash field is given its clunk sound object instead.
                    if ( RocketCoolDownFloat.Value < 0.33f ) {
                        __instance.muzzleFlash = __instance.clunkSound;
                    } else {
                        __instance.muzzleFlash = muzzleflash;
                    }
                }
                // Puts the captured flash back once gatling is turned off, so the swap does not
                // stick.
                if ( !Enabled_RocketGatling.Value && __instance.muzzleFlash != muzzleflash ) {
                    __instance.muzzleFlash = muzzleflash;
                }
                if ( rocketgrenade.Value && __instance.variation == 1 ) {
                    __instance.rocket = malrailbeam;
                }
                // Every launcher outside the malrail case fires the shared Rocket prefab, which
                // also undoes the malrail swap when the setting is turned off.
                if ( !rocketgrenade.Value || __instance.variation != 1 ) {
                    __instance.rocket = rocket;
                }
                if ( Enabled_RocketGatling.Value ) {
                    if(!hasJaket)
                    {
                        __instance.rateOfFire = 1f / RocketCoolDownFloat.Value;
                    }
                    else
                    {
                        // With hasJaket, a setting of 10 is clamped to 4, giving a rate of 0.25; a
                        // setting of 2 gives 0.5.
                        __instance.rateOfFire = 1f / Mathf.Clamp(RocketCoolDownFloat.Value, 0f, 4f);
                       
                    }
                }
                
                // Turning gatling off resets the rate to 1, overriding whatever the shots before
                // set.
                if ( !Enabled_RocketGatling.Value && __instance.rateOfFire != 1 ) {

                    __instance.rateOfFire = 1f;
                }
            }

            [HarmonyPrefix]
            [HarmonyPatch( typeof( Revolver ), "Start" )]
            public static void Start( Revolver __instance ) {
                if ( ( __instance.gunVariation == 1 && __instance.altVersion ) && Enabled_HudTips.Value ) {
                    SendHudMessage( "<color=red>The alternate marksman is generally considered\nuseless by the community due to the alt piercer filling its role.</color>", 0, false );
                }
            }
            [HarmonyPrefix]
            [HarmonyPatch( typeof( Revolver ), "Shoot" )]
            public static void RevolverStrongbeam( Revolver __instance, int shotType ) {
                if ( StrongPistolbeam.Value && __instance.altVersion == false ) {
                    // Count kept as a float and compared with the loop index, so 3 spawns three
                    // beams and 0 or a negative value spawns none.
                    float beamCount = 0;
                    if(hasJaket == false)
                    {
                        beamCount = Beammult1.Value;
                    }
                    else
                    {
                        beamCount = Mathf.Clamp( Beammult1.Value, 0, 12 );
                    }
                    

                    // This loop covers charged shots and, with the toggle on, every shot; the one
                    // below covers normal shots with the toggle off, so a shot never spawns both
                    // kinds.
                    if ( Shootaltbeams1.Value || shotType == 2 ) {

                        for ( int i = 0; i < beamCount; i++ ) {

                            // Each beam starts at the camera, rotated by a random angle within
                            // plus or minus BeamSpread on each axis.
                            GameObject obj = Instantiate<GameObject>( __instance.revolverBeamSuper, __instance.cc.transform.position, __instance.cc.transform.rotation * Quaternion.Euler( UnityEngine.Random.Range(-BeamSpread.Value, BeamSpread.Value), UnityEngine.Random.Range(-BeamSpread.Value, BeamSpread.Value), UnityEngine.Random.Range(-BeamSpread.Value, BeamSpread.Value) ) );
                            // With an auto-aimed target, LookAt replaces the random spread, so
                            // every extra beam heads straight at the target's centre.
                            if ( __instance.targeter.CurrentTarget && __instance.targeter.IsAutoAimed ) {
                                obj.transform.LookAt( __instance.targeter.CurrentTarget.bounds.center );
                            }
                            RevolverBeam beam = obj.GetComponent<RevolverBeam>();
                            if ( Extrabeamsstylefreshness.Value ) {
                                // Only with the toggle on is sourceWeapon set to the held weapon;
                                // with it off the prefab's own value is kept.
                                beam.sourceWeapon = __instance.gc.currentWeapon;
                            }
                            // The barrel position goes into alternateStartPoint, while the beam
                            // object itself stays at the camera.
                            beam.alternateStartPoint = __instance.gunBarrel.transform.position;
                            beam.gunVariation = __instance.gunVariation;
                            if ( BeamRicoAmt.Value > 0 ) {
                                beam.ricochetAmount = BeamRicoAmt.Value;
                            }

                        }
                    }

                    if ( Shootaltbeams1.Value == false && shotType == 1 ) {
                        for ( int i = 0; i < beamCount; i++ ) {

                            GameObject obj = Instantiate<GameObject>( __instance.revolverBeam, __instance.cc.transform.position, __instance.cc.transform.rotation * UnityEngine.Quaternion.Euler( UnityEngine.Random.Range(-BeamSpread.Value, BeamSpread.Value), UnityEngine.Random.Range(-BeamSpread.Value, BeamSpread.Value), UnityEngine.Random.Range(-BeamSpread.Value, BeamSpread.Value)) );
                            if ( __instance.targeter.CurrentTarget && __instance.targeter.IsAutoAimed ) {
                                obj.transform.LookAt( __instance.targeter.CurrentTarget.bounds.center );
                            }
                            RevolverBeam beam = obj.GetComponent<RevolverBeam>();
                            if ( Extrabeamsstylefreshness.Value ) {
                                beam.sourceWeapon = __instance.gc.currentWeapon;
                            }
                            beam.alternateStartPoint = __instance.gunBarrel.transform.position;
                            beam.gunVariation = __instance.gunVariation;
                            if ( BeamRicoAmt.Value > 0 ) {
                                beam.ricochetAmount = BeamRicoAmt.Value;
                            }

                        }
                    }
                }
                // Same flow as the block above, for the alternate revolver, using Beammult2 and
                // Shootaltbeams2 with the shared spread and ricochet settings.
                if ( StrongPistolbeam2.Value && __instance.altVersion ) {
                    float beamCount = 0;
                    if(hasJaket == false)
                    {
                        beamCount = Beammult2.Value;
                    }
                    else
                    {
                        beamCount = Mathf.Clamp( Beammult2.Value, 0, 12 );
                    }
                    
                    if ( Shootaltbeams2.Value || shotType == 2 ) {

                        for ( int i = 0; i < beamCount; i++ ) {

                            GameObject obj = Instantiate<GameObject>( __instance.revolverBeamSuper, __instance.cc.transform.position, __instance.cc.transform.rotation * Quaternion.Euler( UnityEngine.Random.Range(-BeamSpread.Value, BeamSpread.Value), UnityEngine.Random.Range(-BeamSpread.Value, BeamSpread.Value), UnityEngine.Random.Range(-BeamSpread.Value, BeamSpread.Value) ) );
                            if ( __instance.targeter.CurrentTarget && __instance.targeter.IsAutoAimed ) {
                                obj.transform.LookAt( __instance.targeter.CurrentTarget.bounds.center );
                            }
                            RevolverBeam beam = obj.GetComponent<RevolverBeam>();
                            if ( Extrabeamsstylefreshness.Value ) {
                                beam.sourceWeapon = __instance.gc.currentWeapon;
                            }
                            beam.alternateStartPoint = __instance.gunBarrel.transform.position;
                            beam.gunVariation = __instance.gunVariation;
                            if ( BeamRicoAmt.Value > 0 ) {
                                beam.ricochetAmount = BeamRicoAmt.Value;
                            }

                        }
                    }

                    if ( Shootaltbeams2.Value == false && shotType == 1 ) {
                        for ( int i = 0; i < beamCount; i++ ) {

                            GameObject obj = Instantiate<GameObject>( __instance.revolverBeam, __instance.cc.transform.position, __instance.cc.transform.rotation * UnityEngine.Quaternion.Euler( UnityEngine.Random.Range(-BeamSpread.Value, BeamSpread.Value), UnityEngine.Random.Range(-BeamSpread.Value, BeamSpread.Value), UnityEngine.Random.Range(-BeamSpread.Value, BeamSpread.Value)) );
                            if ( __instance.targeter.CurrentTarget && __instance.targeter.IsAutoAimed ) {
                                obj.transform.LookAt( __instance.targeter.CurrentTarget.bounds.center );
                            }
                            RevolverBeam beam = obj.GetComponent<RevolverBeam>();
                            if ( Extrabeamsstylefreshness.Value ) {
                                beam.sourceWeapon = __instance.gc.currentWeapon;
                            }
                            beam.alternateStartPoint = __instance.gunBarrel.transform.position;
                            beam.gunVariation = __instance.gunVariation;
                            if ( BeamRicoAmt.Value > 0 ) {
                                beam.ricochetAmount = BeamRicoAmt.Value;
                            }

                        }
                    }
                }

            }

            [HarmonyPrefix]
            [HarmonyPatch( typeof( Revolver ), "Update" )]
            public static void RevolverFiringSpeedPatch( Revolver __instance ) {

                float animationSpeed = 0;

                if (hasJaket == false)
                {
                    animationSpeed = firingspeed.Value;
                }
                else
                {
                    animationSpeed = Mathf.Clamp(firingspeed.Value, 0f, 3f);
                }
                
                __instance.anim.speed = animationSpeed;

            }
            [HarmonyPostfix]
            [HarmonyPatch( typeof( Revolver ), "Shoot" )]
            public static void RevolverFullChargePatch( Revolver __instance ) {
                __instance.shootCharge = 99f;
            }
            [HarmonyPostfix]
            [HarmonyPatch( typeof( WeaponCharges ), "Update" )]
            public static void InfiniteNailgunAmmoPatch( WeaponCharges __instance ) {
                // Applied after the game's own update of the charges, so nothing in that update
                // can lower them before the frame ends.
                if ( BuffNailgun.Value ) {
                    __instance.naiAmmo = 1f;
                    __instance.naiSaws = 1f;
                    __instance.naiHeatsinks = 2f;
                    __instance.naiHeatsinks = 1f;

                }
            }
            [HarmonyPrefix]
            [HarmonyPatch( typeof( Nailgun ), "Shoot" )]
            public static bool ProjectileSawgunPatch( Nailgun __instance ) {
                if ( projectilenails.Value ) {

                    // Only the alternate variation-1 nailgun spawns projectiles; every other
                    // variant goes straight to the rebuilt shot below.
                    if ( __instance.variation == 1 && __instance.altVersion ) {
                        float amount = 0f;
                        if (hasJaket == false)
                        {
                            amount = additionalprojectile.Value + 1;
                        }
                        else
                        {
                            amount = Mathf.Clamp(additionalprojectile.Value, 0, 4) + 1;
                        }
                        // amount is a float, so with the default 2 this loop runs three times.
                        for ( int i = 0; i < amount; i++ ) {
                            Vector3 rotation = new Vector3( UnityEngine.Random.Range( -additionalprojectilespread.Value, additionalprojectilespread.Value ), UnityEngine.Random.Range( -additionalprojectilespread.Value, additionalprojectilespread.Value ), UnityEngine.Random.Range( -additionalprojectilespread.Value, additionalprojectilespread.Value ) );
                            // Spawned one unit in front of the camera with the weapon's rotation,
                            // then turned by the random spread on each axis.
                            GameObject projectileObject = Instantiate<GameObject>( projectile, __instance.cc.transform.position + __instance.cc.transform.forward, __instance.transform.rotation );
                            projectileObject.transform.Rotate( rotation );
                            // Marked as a friendly player bullet, non-explosive, with 5 damage, on
                            // each projectile.
                            projectileObject.GetComponent<Projectile>().playerBullet = true;
                            projectileObject.GetComponent<Projectile>().friendly = true;
                            projectileObject.GetComponent<Projectile>().explosive = false;
                            projectileObject.GetComponent<Projectile>().damage = 5f;
                        }
                    }
                    __instance.UpdateAnimationWeight();
                    __instance.fireCooldown = __instance.currentFireRate;
                    __instance.shotSuccesfully = true;
                    // Ammo is taken only for variation 1, and only when no WeaponIdentifier exists
                    // or its delay is 0; with a non-zero delay no ammo is spent.
                    if ( __instance.variation == 1 && ( !__instance.wid || __instance.wid.delay == 0f ) ) {
                        if ( __instance.altVersion ) {
                            __instance.wc.naiSaws--;
                        } else {
                            __instance.wc.naiAmmo--;
                        }
                    }
                    __instance.anim.SetTrigger( "Shoot" );
                    // Cycles through the shoot points; with three points the index runs 0, 1, 2,
                    // 0.
                    __instance.barrelNum++;
                    if ( __instance.barrelNum >= __instance.shootPoints.Length ) {
                        __instance.barrelNum = 0;
                    }
                    GameObject flash;
                    if ( __instance.burnOut ) {
                        flash = GameObject.Instantiate<GameObject>( __instance.muzzleFlash2, __instance.shootPoints[__instance.barrelNum].transform );
                    } else {
                        flash = GameObject.Instantiate<GameObject>( __instance.muzzleFlash, __instance.shootPoints[__instance.barrelNum].transform );
                    }
                    if ( !__instance.altVersion ) {
                        AudioSource flashAudio = flash.GetComponent<AudioSource>();
                        if ( __instance.burnOut ) {
                            // The volume falls by twice the delay; a delay of 0.1 gives 0.45, and
                            // 0.4 gives -0.15, which is then clamped to 0.
                            flashAudio.volume = 0.65f - __instance.wid.delay * 2f;
                            if ( flashAudio.volume < 0f ) {
                                flashAudio.volume = 0f;
                            }
                            flashAudio.pitch = 2f;
                            __instance.currentSpread = __instance.spread * 2f;
                        } else {
                            if ( __instance.heatSinks < 1f ) {
                                flashAudio.pitch = 0.75f;
                                flashAudio.volume = 0.25f - __instance.wid.delay * 2f;
                                if ( flashAudio.volume < 0f ) {
                                    flashAudio.volume = 0f;
                                }
                            } else {
                                flashAudio.volume = 0.65f - __instance.wid.delay * 2f;
                                if ( flashAudio.volume < 0f ) {
                                    flashAudio.volume = 0f;
                                }
                            }
                            __instance.currentSpread = __instance.spread;
                        }
                    } else if ( __instance.burnOut ) {
                        // From here on the weapon is alternate; burned-out alternates use a fixed
                        // 45-degree spread.
                        __instance.currentSpread = 45f;
                    } else if ( __instance.altVersion && __instance.variation == 0 ) {
                        if ( __instance.heatSinks < 1f ) {
                            __instance.currentSpread = 45f;
                        } else {
                            // Spread rises with heat after the first quarter; heatUp 0.75 gives
                            // Lerp(0, 45, 0.5) = 22.5 degrees, and 0.25 or less gives 0.
                            __instance.currentSpread = Mathf.Lerp( 0f, 45f, Mathf.Max( 0f, ( __instance.heatUp - 0.25f ) ) );
                        }
                    } else {
                        __instance.currentSpread = 0f;
                    }
                    GameObject nailObject = null;
                    if ( __instance.burnOut ) {
                        nailObject = GameObject.Instantiate<GameObject>( __instance.heatedNail, __instance.cc.transform.position + __instance.cc.transform.forward, __instance.transform.rotation );
                    } else {
                        // The alternate variation-1 weapon gets no nail here, so with this setting
                        // on it fires only the projectiles above, unless burned out.
                        if ( !( __instance.altVersion && __instance.variation == 1 ) ) {
                            nailObject = GameObject.Instantiate<GameObject>( __instance.nail, __instance.cc.transform.position + __instance.cc.transform.forward, __instance.transform.rotation );
                        } 
                        
                    }
                    if ( __instance.altVersion && __instance.variation == 0 && __instance.heatSinks >= 1f) {
                        // Heat climbs by 0.125 per shot while heat sinks remain, so eight shots
                        // take it from 0 to 1.
                        __instance.heatUp = Mathf.MoveTowards( __instance.heatUp, 1f, 0.125f);
                    }
                    if ( nailObject != null ) {
                        nailObject.transform.forward = __instance.cc.transform.forward;
                        // With a wall within one unit ahead, the nail is pulled back to the camera
                        // so it does not start beyond that wall.
                        if ( Physics.Raycast( __instance.cc.transform.position, __instance.cc.transform.forward, 1f, LayerMaskDefaults.Get( LMD.Environment ) ) ) {
                            nailObject.transform.position = __instance.cc.transform.position;
                        }
                        if ( __instance.targeter.CurrentTarget && __instance.targeter.IsAutoAimed ) {
                            // Auto-aim places the nail one unit from the camera toward the
                            // target's centre and points it there before the spread rotation.
                            nailObject.transform.position = __instance.cc.transform.position + ( __instance.targeter.CurrentTarget.bounds.center - __instance.cc.transform.position ).normalized;
                            nailObject.transform.LookAt( __instance.targeter.CurrentTarget.bounds.center );
                        }
                        // Each axis turns by up to a third of currentSpread; a 45-degree spread
                        // gives at most 15 degrees per axis.
                        nailObject.transform.Rotate( UnityEngine.Random.Range( -__instance.currentSpread / 3f, __instance.currentSpread / 3f ), UnityEngine.Random.Range( -__instance.currentSpread / 3f, __instance.currentSpread / 3f ), UnityEngine.Random.Range( -__instance.currentSpread / 3f, __instance.currentSpread / 3f ) );
                        Rigidbody rigidbody;
                        if ( nailObject.TryGetComponent<Rigidbody>( out rigidbody ) ) {
                            // Nails with a Rigidbody leave at 200 units per second along their
                            // final forward direction.
                            rigidbody.velocity = nailObject.transform.forward * 200f;
                        }
                        Nail nail;
                        if ( nailObject.TryGetComponent<Nail>( out nail ) ) {
                            nail.sourceWeapon = __instance.gc.currentWeapon;
                            nail.weaponType = __instance.projectileVariationTypes[__instance.variation];
                            if ( __instance.altVersion && __instance.variation == 0 ) {
                                if ( __instance.heatSinks >= 1f ) {
                                    // Hits per nail fall from 3 to 1 as heat rises; heatUp 0.5
                                    // gives 2.
                                    nail.hitAmount = Mathf.Lerp( 3f, 1f, __instance.heatUp );
                                } else {
                                    nail.hitAmount = 1f;
                                }
                            }
                            if ( nail.sawblade ) {
                                nail.ForceCheckSawbladeRicochet();
                            }
                        }
                    }
                    if ( !__instance.burnOut ) {
                        __instance.cc.CameraShake( 0.1f );
                    } else {
                        __instance.cc.CameraShake( 0.35f );
                    }
                    if ( __instance.altVersion ) {
                        MonoSingleton<RumbleManager>.Instance.SetVibration( RumbleProperties.Sawblade );
                    }
                    // Returning false keeps the game's Shoot from running after this rebuilt shot.
                    return false;
                } else {
                    return true;
                }
            }
            [HarmonyPrefix]
            [HarmonyPatch( typeof( Shotgun ), "Update" )]
            public static void ShotgunGatlingPatch( Shotgun __instance ) {
                if ( ShotgunGatling.Value ) {
                    float animationSpeed = 0;

                    if(hasJaket == false)
                    {
                        animationSpeed = ShotgunCD.Value;  
                    }
                    else
                    {
                        animationSpeed = Mathf.Clamp(ShotgunCD.Value, 0f, 3f);
                    }
                    
                    __instance.anim.speed = animationSpeed;

                }
                if ( ShotgunGatling.Value == false && __instance.anim.speed != 1f ) {
                    __instance.anim.speed = 1f;
                }
            }
            [HarmonyPrefix]
            [HarmonyPatch( typeof( Shotgun ), "Shoot" )]
            public static bool HitscanShotgunPatch( Shotgun __instance ) {
                if ( HitscanShotgun.Value ) {
                    __instance.gunReady = false;
                    // Twelve beams for variants other than the pump; for the pump, charges 0, 1
                    // and 2 give 10, 16 and 24 beams with falling pitch, and charge 3 gives none.
                    int beamCount = 12;
                    if ( __instance.variation == 1 ) {
                        switch (__instance.primaryCharge) {
                            case 0:
                                beamCount = 10;
                                __instance.gunAud.pitch = UnityEngine.Random.Range( 1.15f, 1.25f );
                                break;
                            case 1:
                                beamCount = 16;
                                __instance.gunAud.pitch = UnityEngine.Random.Range( 0.95f, 1.05f );
                                break;
                            case 2:
                                beamCount = 24;
                                __instance.gunAud.pitch = UnityEngine.Random.Range( 0.75f, 0.85f );
                                break;
                            case 3:
                                beamCount = 0;
                                __instance.gunAud.pitch = UnityEngine.Random.Range( 0.75f, 0.85f );
                                break;
                        }
                    }
                    MonoSingleton<CameraController>.Instance.StopShake();
                    Vector3 aimDirection = __instance.cam.transform.forward;
                    if ( __instance.targeter.CurrentTarget && __instance.targeter.IsAutoAimed ) {
                        aimDirection = __instance.targeter.CurrentTarget.bounds.center - __instance.cam.transform.position;
                    }
                    // A ray of length 4 along the aim direction finds every collider in the
                    // shotgun zone mask, not only the first.
                    __instance.rhits = Physics.RaycastAll( __instance.cam.transform.position, aimDirection, 4f, __instance.shotgunZoneLayerMask );
                    if ( __instance.rhits.Length != 0 ) {
                        foreach (RaycastHit raycastHit in __instance.rhits) {
                            // Each body collider hit is handled separately, so an enemy whose ray
                            // passes through two of its colliders is damaged twice.
                            if ( raycastHit.collider.gameObject.CompareTag( "Body" ) ) {
                                EnemyIdentifierIdentifier identifier = raycastHit.collider.GetComponentInParent<EnemyIdentifierIdentifier>();
                                if ( identifier && identifier.eid ) {
                                    EnemyIdentifier eid = identifier.eid;
                                    // Style points for a quick draw are awarded only while the
                                    // Equip animation is playing and the enemy is neither dead nor
                                    // blessed.
                                    if ( !eid.dead && !eid.blessed && __instance.anim.GetCurrentAnimatorStateInfo( 0 ).IsName( "Equip" ) ) {
                                        MonoSingleton<StyleHUD>.Instance.AddPoints( 50, "ultrakill.quickdraw", __instance.gc.currentWeapon, eid, -1, "", "" );
                                    }
                                    eid.hitter = "shotgunzone";
                                    if ( !eid.hitterWeapons.Contains( "shotgun" + __instance.variation.ToString() ) ) {
                                        eid.hitterWeapons.Add( "shotgun" + __instance.variation.ToString() );
                                    }
                                    // Damage multiplier 4 with a force of 10000 along the
                                    // direction from the shotgun to the enemy.
                                    eid.DeliverDamage( raycastHit.collider.gameObject, ( eid.transform.position - __instance.transform.position ).normalized * 10000f, raycastHit.point, 4f, false, 0f, __instance.gameObject, false );
                                }
                            }
                        }
                    }
                    MonoSingleton<RumbleManager>.Instance.SetVibrationTracked( RumbleProperties.GunFireProjectiles, __instance.gameObject );
                    // Beams are fired unless this is the pump at charge 3, which takes the
                    // explosion branch below.
                    if ( !( __instance.variation == 1 && __instance.primaryCharge == 3 ) ) {
                        for ( int i = 0; i < beamCount; i++ ) {

                            GameObject obj = Instantiate<GameObject>( pistolbeam, __instance.cam.transform.position, __instance.cam.transform.rotation );
                            RevolverBeam beam = obj.GetComponent<RevolverBeam>();
                            beam.sourceWeapon = __instance.gc.currentWeapon;
                            // Unlike the revolver's extra beams, the look-at comes before the
                            // spread rotation, so auto-aimed beams still scatter around the
                            // target.
                            if ( __instance.targeter.CurrentTarget && __instance.targeter.IsAutoAimed ) {
                                obj.transform.LookAt( __instance.targeter.CurrentTarget.bounds.center );
                            }
                            if ( __instance.variation == 1 ) {
                                switch (__instance.primaryCharge) {
                                    case 0:
                                        // Pump spread scales with charge: spread / 1.5 at charge
                                        // 0, spread at 1, spread × 2 at 2; a charge outside these
                                        // cases leaves the beam unrotated.
                                        obj.transform.Rotate( UnityEngine.Random.Range( -__instance.spread / 1.5f, __instance.spread / 1.5f ), UnityEngine.Random.Range( -__instance.spread / 1.5f, __instance.spread / 1.5f ), UnityEngine.Random.Range( -__instance.spread / 1.5f, __instance.spread / 1.5f ) );
                                        break;
                                    case 1:
                                        obj.transform.Rotate( UnityEngine.Random.Range( -__instance.spread, __instance.spread ), UnityEngine.Random.Range( -__instance.spread, __instance.spread ), UnityEngine.Random.Range( -__instance.spread, __instance.spread ) );
                                        break;
                                    case 2:
                                        obj.transform.Rotate( UnityEngine.Random.Range( -__instance.spread * 2f, __instance.spread * 2f ), UnityEngine.Random.Range( -__instance.spread * 2f, __instance.spread * 2f ), UnityEngine.Random.Range( -__instance.spread * 2f, __instance.spread * 2f ) );
                                        break;
                                }
                            } else {
                                obj.transform.Rotate( UnityEngine.Random.Range( -__instance.spread, __instance.spread ), UnityEngine.Random.Range( -__instance.spread, __instance.spread ), UnityEngine.Random.Range( -__instance.spread, __instance.spread ) );
                            }
                        }
                    } else {
                        // The explosion sits one unit ahead, or 0.1 units back from a wall hit
                        // within one unit so it stays on the player's side.
                        Vector3 explosionPosition = __instance.cam.transform.position + __instance.cam.transform.forward;
                        RaycastHit wallHit;
                        if ( Physics.Raycast( __instance.cam.transform.position, __instance.cam.transform.forward, out wallHit, 1f, LayerMaskDefaults.Get( LMD.Environment ) ) ) {
                            explosionPosition = wallHit.point - __instance.cam.transform.forward * 0.1f;
                        }
                        GameObject explosionObject = GameObject.Instantiate<GameObject>( __instance.explosion, explosionPosition, __instance.cam.transform.rotation );
                        if ( __instance.targeter.CurrentTarget && __instance.targeter.IsAutoAimed ) {
                            explosionObject.transform.LookAt( __instance.targeter.CurrentTarget.bounds.center );
                        }
                        foreach (Explosion explosion in explosionObject.GetComponentsInChildren<Explosion>()) {
                            explosion.sourceWeapon = __instance.gc.currentWeapon;
                            explosion.enemyDamageMultiplier = 1f;
                            // Every Explosion part in the spawned object gets 50 damage, 1.5 times
                            // its maximum size and a neutral enemy damage multiplier.
                            explosion.maxSize *= 1.5f;
                            explosion.damage = 50;
                        }
                    }
                    // The pump's pitch was already set by charge above, so only other variants get
                    // a pitch here.
                    if ( !( __instance.variation == 1 ) ) {
                        __instance.gunAud.pitch = UnityEngine.Random.Range( 0.95f, 1.05f );
                    }
                    __instance.gunAud.clip = __instance.shootSound;
                    __instance.gunAud.volume = 0.45f;
                    __instance.gunAud.panStereo = 0f;
                    __instance.gunAud.Play();
                    __instance.cc.CameraShake( 1f );
                    if ( __instance.variation == 1 ) {
                        __instance.anim.SetTrigger( "PumpFire" );
                    } else {
                        __instance.anim.SetTrigger( "Fire" );
                    }
                    foreach (Transform transform in __instance.shootPoints) {
                        GameObject.Instantiate<GameObject>( __instance.muzzleFlash, transform.position, transform.rotation );
                    }
                    __instance.releasingHeat = false;
                    __instance.tempColor.a = 1f;
                    // Material index 3 of the heat sink renderer gets the tint at full alpha, so
                    // that renderer needs at least four materials.
                    __instance.heatSinkSMR.sharedMaterials[3].SetColor( "_TintColor", __instance.tempColor );
                    if ( __instance.variation == 1 ) {
                        // The pump's charge resets to 0 after firing, so the next shot starts from
                        // the lowest tier.
                        __instance.primaryCharge = 0;
                    }
                    // Returning false skips the game's own Shoot, so none of its effects run
                    // twice.
                    return false;
                } else {
                    return true;
                }
            }

            [HarmonyPostfix]
            [HarmonyPatch( typeof( Guttertank ), "FireRocket" )]
            public static void BuffGuttertankFireRocket( Guttertank __instance ) {
                if ( BuffGuttertank.Value ) {
                    // Overwrites the cooldown the game just set, with a random value from 0.5 to
                    // 1.
                    __instance.shootCooldown = UnityEngine.Random.Range( 0.5f, 1f );
                }
            }
            [HarmonyPostfix]
            [HarmonyPatch( typeof( Guttertank ), "PrepMine" )]
            public static void BuffGuttertankPrepMine( Guttertank __instance ) {
                if ( BuffGuttertank.Value ) {
                    // Overwrites the mine cooldown with a random value from 1 to 1.5.
                    __instance.mineCooldown = UnityEngine.Random.Range( 1f, 1.5f );
                }
            }
            [HarmonyPrefix]
            [HarmonyPatch( typeof( Guttertank ), "FallImpact" )]
            public static void BuffGuttertankBeforeFallImpact( Guttertank __instance ) {
                if ( BuffGuttertank.Value ) {

                    __instance.anim.speed = 2f;

                }
                if ( GutterEnrage.Value ) {
                    __instance.eid.speedBuff = true;
                    __instance.eid.speedBuffModifier = 1.5f;
                    if ( __instance.eid.speedBuffModifier > 1f && __instance.eid.speedBuffModifier < 2f ) {
                        __instance.eid.speedBuffModifier += 0.25f;
                    }
                    __instance.UpdateBuff();
                }
            }

            [HarmonyPostfix]
            [HarmonyPatch( typeof( Guttertank ), "FallImpact" )]
            public static void BuffGuttertankAfterFallImpact( Guttertank __instance ) {
                if ( BuffGuttertank.Value && !Revertgutterpatch.Value ) {
                    if ( __instance.difficulty >= 3 ) {
                        __instance.anim.speed = 3f + ( __instance.eid.speedBuffModifier / 3f ) * __instance.difficulty;
                    } else if ( __instance.difficulty == 2 ) {
                        __instance.anim.speed = 2.5f + ( __instance.eid.speedBuffModifier / 3f ) * __instance.difficulty;
                    } else if ( __instance.difficulty == 1 ) {
                        __instance.anim.speed = 2f + ( __instance.eid.speedBuffModifier / 3f ) * __instance.difficulty;
                    } else if ( __instance.difficulty == 0 ) {
                        __instance.anim.speed = 1.5f + ( __instance.eid.speedBuffModifier / 3f ) * __instance.difficulty;
                    }
                }
                if ( Revertgutterpatch.Value ) {
                    __instance.anim.speed = 1000f;
                }
            }
            [HarmonyPostfix]
            [HarmonyPatch( typeof( Guttertank ), "StopParryable" )]
            public static void BuffGuttertankStopParryable( Guttertank __instance ) {
                if ( BuffGuttertank.Value || GutterEnrage.Value ) {
                    if ( __instance.difficulty >= 3 ) {
                        __instance.anim.speed = 1f * __instance.eid.speedBuffModifier;
                    } else if ( __instance.difficulty == 2 ) {
                        __instance.anim.speed = 0.9f * __instance.eid.speedBuffModifier;
                    } else if ( __instance.difficulty == 1 ) {
                        __instance.anim.speed = 0.8f * __instance.eid.speedBuffModifier;
                    } else if ( __instance.difficulty == 0 ) {
                        __instance.anim.speed = 0.6f * __instance.eid.speedBuffModifier;
                    }
                }
            }
            [HarmonyPostfix]
            [HarmonyPatch( typeof( Guttertank ), "GotParried" )]
            public static void BuffGuttertankGotParried( Guttertank __instance ) {
                if ( BuffGuttertank.Value || GutterEnrage.Value ) {
                    if ( __instance.difficulty >= 3 ) {
                        __instance.anim.speed = 1f * __instance.eid.speedBuffModifier;
                    } else if ( __instance.difficulty == 2 ) {
                        __instance.anim.speed = 0.9f * __instance.eid.speedBuffModifier;
                    } else if ( __instance.difficulty == 1 ) {
                        __instance.anim.speed = 0.8f * __instance.eid.speedBuffModifier;
                    } else if ( __instance.difficulty == 0 ) {
                        __instance.anim.speed = 0.6f * __instance.eid.speedBuffModifier;
                    }
                }
            }

            [HarmonyPostfix]
            [HarmonyPatch( typeof( Grenade ), "Update" )]
            public static void RocketRidePatch( Grenade __instance ) {

                if(instafreezecharge.Value)
                {
                    // After the swap the two fields are equal, so the swap happens once per
                    // grenade instead of every frame.
                    if(__instance.explosion != __instance.superExplosion)
                    {                        
                        __instance.harmlessExplosion = __instance.explosion;
                        __instance.explosion = __instance.superExplosion;
                    }
                }
                if ( infrocketride.Value ) {

                    __instance.downpull = 0f;


                }
                // While ridden the lifetime is infinite; any other grenade has it set to 20
                // seconds each frame, whether or not the ride setting is on.
                if ( __instance.playerRiding ) {
                    // infinite rocket ride
                    __instance.GetComponent<RemoveOnTime>().time = float.PositiveInfinity;
                }
                else
                {
                    __instance.GetComponent<RemoveOnTime>().time = 20f;
                }
            }

            [HarmonyPostfix]
            [HarmonyPatch( typeof( Grenade ), "LateUpdate" )]
            public static void HomingRockets( Grenade __instance ) {
                if ( homingrockets.Value == true && __instance.enemy == false && __instance.rocket ) {
                    
                        Transform transform = __instance.transform;
                        Vector3 direction = bgbeam.hitPosition - transform.position;

                        Quaternion lookRotation = Quaternion.LookRotation( direction );

                        transform.rotation = Quaternion.RotateTowards( transform.rotation, lookRotation, 300f * Time.deltaTime );

                    
                }
            }
            [HarmonyPostfix]
            [HarmonyPatch( typeof( SpawnMenu ), "Start" )]
            public static void FriendlyEnemySection( SpawnMenu __instance ) {
                // The switch is a section of the spawn menu, cloned from the menu's own template. Its
                // one button flips spawnfriendlyenemies for the enemies that start from then on.
                friendlyenemiessection = Instantiate<SpawnMenuSectionReference>( __instance.sectionReference, __instance.sectionReference.transform.parent );
                friendlyenemybutton = friendlyenemiessection.button;
                friendlyenemytext = friendlyenemiessection.sectionName;
                // The label is set from the static flag when the menu starts, so a menu opened
                // again shows the state that is already in effect.
                friendlyenemytext.text = spawnfriendlyenemies ? "Friendly enemies: ON" : "Friendly enemies: OFF";
                friendlyenemybutton.onClick.AddListener( () => {
                    spawnfriendlyenemies = !spawnfriendlyenemies;
                    friendlyenemytext.text = spawnfriendlyenemies ? "Friendly enemies: ON" : "Friendly enemies: OFF";
                } );
            }
            [HarmonyPostfix]
            [HarmonyPatch( typeof( EnemyIdentifier ), "Start" )]
            public static void EnemyFriendlyPatch( EnemyIdentifier __instance ) {
                if ( spawnfriendlyenemies ) {
                    __instance.attackEnemies = true;
                    __instance.ignorePlayer = true;
                    __instance.ignoredByEnemies = true;
                }
            }

            [HarmonyPrefix]
            [HarmonyPatch( typeof( Grenade ), "OnDestroy" )]
            public static void FixRocketDespawn( Grenade __instance ) {
                if ( __instance.playerRiding && __instance.exploded == false ) {

                    GameObject obj = Instantiate<GameObject>( RocketGatling.Fetch<GameObject>( "Assets/Prefabs/Attacks and Projectiles/Rocket.prefab" ), __instance.transform.position, __instance.transform.rotation );
                    // Registered before the ride starts, then given zero damage and double speed
                    // like a pocket rocket, so the replacement behaves the same way.
                    MonoSingleton<GrenadeList>.Instance.AddGrenade( obj.GetComponent<Grenade>() );
                    obj.GetComponent<Grenade>().PlayerRideStart();
                    obj.GetComponent<Grenade>().totalDamageMultiplier = 0f;
                    obj.GetComponent<Grenade>().rocketSpeed *= 2;

                }
            }
            [HarmonyPrefix]
            [HarmonyPatch(typeof(BeamgunBeam), "FixedUpdate")]
            public static bool FixedUpdatePatch(BeamgunBeam __instance)
            {
                // Only the beam marked with BeamID skips FixedUpdate; every other BeamgunBeam runs
                // the game's own method.
                if (__instance.gameObject.GetComponent<global::RocketGatling.BeamID>())
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            [HarmonyPrefix]
            [HarmonyPatch(typeof(BeamgunBeam), "Update")]
            public static bool UpdatePatch(BeamgunBeam __instance)
            {
                
                
                if (__instance.gameObject.GetComponent<global::RocketGatling.BeamID>())
                {
                    // A zero fakeStartPoint counts as unset, and the line then starts at its own
                    // transform.
                    if (__instance.fakeStartPoint != Vector3.zero)
                    {
                        __instance.line.SetPosition(0, __instance.fakeStartPoint);
                    }
                    else
                    {
                        __instance.line.SetPosition(0, __instance.line.transform.position);
                    }
                    RaycastHit raycastHit;
                    LayerMask layerMask = LayerMaskDefaults.Get(LMD.EnemiesAndEnvironment);
                    // The player layer joins the mask only while this beam may hit the player and
                    // its damage cooldown has run out.
                    if (__instance.canHitPlayer && __instance.playerDamageCooldown <= 0f)
                    {
                        layerMask = LayerMaskDefaults.Get(LMD.EnemiesEnvironmentAndPlayer);
                    }
                    // Unlimited range, and triggers are ignored so only solid colliders stop the
                    // ray.
                    if (Physics.Raycast(__instance.transform.position, __instance.transform.forward, out raycastHit, float.PositiveInfinity, layerMask, QueryTriggerInteraction.Ignore))
                    {
                        __instance.hitPosition = raycastHit.point;
                    }
                    else
                    {
                        
                        // On a miss, the point 1000 units straight ahead of the camera stands in,
                        // so homing rockets still have a target in open space.
                        __instance.hitPosition = MonoSingleton<CameraController>.instance.transform.position + MonoSingleton<CameraController>.instance.transform.forward * 1000f;
                    }
                    __instance.line.SetPosition(1, __instance.hitPosition);
                    
                    return false;
                }
                else
                {
                    return true;
                }
                
            }
        }


        #endregion
    }
}
