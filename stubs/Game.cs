// Stand-in for the game: its own classes that the plug-in's patches name, with plain method bodies
// (the patches are the work, not the game), and GameAssets, the game's prefabs that Addressables
// hands out by key: blank placeholders holding the components that their users look up.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T instance;
    public static T Instance => instance;
    protected void Awake() => instance = (T)this;
}

public class CameraController : MonoSingleton<CameraController>
{
    public float cameraShaking;
    public void CameraShake(float shakeAmount) => cameraShaking = shakeAmount;
    public void StopShake() => cameraShaking = 0f;
}

public class CameraFrustumTargeter : MonoSingleton<CameraFrustumTargeter>
{
    public Collider CurrentTarget;
    public bool IsAutoAimed;
}

public class GunControl : MonoSingleton<GunControl>
{
    public GameObject currentWeapon;
}

public class InputManager : MonoSingleton<InputManager>
{
}

public class HudMessageReceiver : MonoSingleton<HudMessageReceiver>
{
    public string message;
    public void SendHudMessage(string newmessage, string newinput = "", string newmessage2 = "", int delay = 0, bool silent = false) => message = newmessage;
}

public class GrenadeList : MonoSingleton<GrenadeList>
{
    public List<Grenade> grenadeList = new List<Grenade>();
    public void AddGrenade(Grenade grenade) => grenadeList.Add(grenade);
}

public class StyleHUD : MonoSingleton<StyleHUD>
{
    public int points;
    public void AddPoints(int points, string pointID, GameObject sourceWeapon = null, EnemyIdentifier eid = null, int count = -1, string prefix = "", string postfix = "") => this.points += points;
}

public class RumbleManager : MonoSingleton<RumbleManager>
{
    public string vibration;
    public void SetVibration(string key) => vibration = key;
    public void SetVibrationTracked(string key, GameObject tracked) => vibration = key;
}

public static class RumbleProperties
{
    public const string Sawblade = "Sawblade", GunFireProjectiles = "GunFireProjectiles";
}

public class WeaponCharges : MonoSingleton<WeaponCharges>
{
    public float naiAmmo = 100f, naiSaws = 10f, naiHeatsinks = 2f;
    void Update() { }
}

public static class SceneHelper
{
    public static string CurrentScene => SceneManager.GetActiveScene().name;
}

public enum LMD { Environment, EnemiesAndEnvironment, EnemiesEnvironmentAndPlayer }

// Layers: 2 the player, 8 the environment, 10 enemies.
public static class LayerMaskDefaults
{
    public static LayerMask Get(LMD lmd) =>
        lmd == LMD.Environment ? 1 << 8 : lmd == LMD.EnemiesAndEnvironment ? 1 << 8 | 1 << 10 : 1 << 8 | 1 << 10 | 1 << 2;
}

public class WeaponIdentifier : MonoBehaviour
{
    public float delay;
}

public class RocketLauncher : MonoBehaviour
{
    public GameObject muzzleFlash, clunkSound, rocket;
    public int variation;
    public float rateOfFire = 1f;
    void Start() { }
    void Shoot() { }
}

public class Revolver : MonoBehaviour
{
    public int gunVariation;
    public bool altVersion;
    public GameObject revolverBeam, revolverBeamSuper, gunBarrel;
    public Animator anim;
    public float shootCharge;
    public CameraController cc;
    public CameraFrustumTargeter targeter;
    public GunControl gc;

    void Awake()
    {
        cc = MonoSingleton<CameraController>.Instance;
        targeter = MonoSingleton<CameraFrustumTargeter>.Instance;
        gc = MonoSingleton<GunControl>.Instance;
    }

    void Start() { }
    void Update() { }
    void Shoot(int shotType = 1) { }
}

public class Nailgun : MonoBehaviour
{
    public int variation, barrelNum;
    public bool altVersion, burnOut, shotSuccesfully;
    public float fireCooldown, currentFireRate = 0.02f, spread = 5f, currentSpread, heatSinks = 2f, heatUp;
    public GameObject muzzleFlash, muzzleFlash2, nail, heatedNail;
    public GameObject[] shootPoints;
    public string[] projectileVariationTypes;
    public Animator anim;
    public WeaponIdentifier wid;
    public WeaponCharges wc;
    public CameraController cc;
    public CameraFrustumTargeter targeter;
    public GunControl gc;

    void Awake()
    {
        cc = MonoSingleton<CameraController>.Instance;
        targeter = MonoSingleton<CameraFrustumTargeter>.Instance;
        gc = MonoSingleton<GunControl>.Instance;
        wc = MonoSingleton<WeaponCharges>.Instance;
    }

    public void UpdateAnimationWeight() { }
    void Shoot() { }
}

public class Shotgun : MonoBehaviour
{
    public int variation, primaryCharge;
    public bool gunReady = true, releasingHeat;
    public float spread = 10f;
    public Animator anim;
    public AudioSource gunAud;
    public AudioClip shootSound;
    public GameObject cam, explosion, muzzleFlash;
    public Transform[] shootPoints;
    public LayerMask shotgunZoneLayerMask;
    public RaycastHit[] rhits;
    public Color tempColor;
    public SkinnedMeshRenderer heatSinkSMR;
    public CameraController cc;
    public CameraFrustumTargeter targeter;
    public GunControl gc;

    void Awake()
    {
        cc = MonoSingleton<CameraController>.Instance;
        targeter = MonoSingleton<CameraFrustumTargeter>.Instance;
        gc = MonoSingleton<GunControl>.Instance;
        cam = cc.gameObject;
    }

    void Update() { }
    void Shoot() { }
}

public class Projectile : MonoBehaviour
{
    public bool playerBullet, friendly, explosive = true;
    public float damage = 10f;
}

public class Nail : MonoBehaviour
{
    public GameObject sourceWeapon;
    public string weaponType;
    public float hitAmount = 1f;
    public bool sawblade;
    public void ForceCheckSawbladeRicochet() { }
}

public class RevolverBeam : MonoBehaviour
{
    public GameObject sourceWeapon;
    public Vector3 alternateStartPoint;
    public int gunVariation, ricochetAmount;
}

public class Explosion : MonoBehaviour
{
    public static float globalSizeMulti = 1f;
    public GameObject sourceWeapon;
    public float enemyDamageMultiplier, maxSize = 10f;
    public int damage = 25;
}

public class RemoveOnTime : MonoBehaviour
{
    public float time;
}

public class Grenade : MonoBehaviour
{
    public GameObject explosion, superExplosion, harmlessExplosion;
    public bool rocket, enemy, playerRiding, exploded;
    public float downpull = 0.05f, totalDamageMultiplier = 1f, rocketSpeed = 100f;
    public void PlayerRideStart() => playerRiding = true;
    void Update() { }
    void LateUpdate() { }
    void OnDestroy() { }
}

public class BeamgunBeam : MonoBehaviour
{
    public float beamWidth = 1f, beamCheckSpeed = 1f, playerDamageCooldown;
    public bool canHitPlayer;
    public Vector3 hitPosition, fakeStartPoint;
    public LineRenderer line;
    void Update() { }
    void FixedUpdate() => playerDamageCooldown = Mathf.MoveTowards(playerDamageCooldown, 0f, Time.deltaTime);
}

public class EnemyIdentifier : MonoBehaviour
{
    public bool dead, blessed, speedBuff, attackEnemies, ignorePlayer, ignoredByEnemies;
    public float health = 10f, speedBuffModifier = 1f;
    public string hitter;
    public List<string> hitterWeapons = new List<string>();
    void Start() { }

    public void DeliverDamage(GameObject target, Vector3 force, Vector3 hitPoint, float multiplier, bool tryForExplode, float critMultiplier = 0f, GameObject sourceWeapon = null, bool ignoreTotalDamageTakenMultiplier = false) => health -= multiplier;
}

public class EnemyIdentifierIdentifier : MonoBehaviour
{
    public EnemyIdentifier eid;
}

public class Guttertank : MonoBehaviour
{
    public int difficulty = 2;
    public float shootCooldown = 2f, mineCooldown = 3f;
    public Animator anim;
    public EnemyIdentifier eid;
    public void UpdateBuff() { }
    void FireRocket() { }
    void PrepMine() { }
    void FallImpact() { }
    void StopParryable() { }
    void GotParried() { }
}

public class SpawnMenuSectionReference : MonoBehaviour
{
    public Button button;
    public TextMeshProUGUI sectionName;
}

public class SpawnMenu : MonoBehaviour
{
    public SpawnMenuSectionReference sectionReference;
    // Builds the menu's sections when it first opens.
    void Start() { }
}

public static class GameAssets
{
    static Dictionary<string, GameObject> all;
    public static Dictionary<string, GameObject> All => all ?? (all = Build());

    static Dictionary<string, GameObject> Build()
    {
        Engine.buildingAssets = true;
        var assets = new Dictionary<string, GameObject>();
        GameObject Asset(string key) => assets[key] = new GameObject(System.IO.Path.GetFileNameWithoutExtension(key));
        T Add<T>(string key) where T : Component => Asset(key).AddComponent<T>();
        GameObject Child(Component parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }
        const string attacks = "Assets/Prefabs/Attacks and Projectiles/", weapons = "Assets/Prefabs/Weapons/";

        Add<Projectile>(attacks + "Projectile.prefab");
        GameObject boom = Add<Explosion>(attacks + "Explosion.prefab").gameObject;
        GameObject superBoom = Add<Explosion>(attacks + "Explosion Super.prefab").gameObject;
        foreach (string name in new[] { "Rocket", "Grenade" })
        {
            Grenade grenade = Add<Grenade>(attacks + name + ".prefab");
            grenade.rocket = name == "Rocket";
            grenade.explosion = boom;
            grenade.superExplosion = superBoom;
            grenade.gameObject.AddComponent<RemoveOnTime>().time = 20f;
        }
        Add<RevolverBeam>(attacks + "Hitscan Beams/Railcannon Beam Malicious.prefab");
        GameObject beam = Add<RevolverBeam>(attacks + "Hitscan Beams/Revolver Beam.prefab").gameObject;
        GameObject superBeam = Add<RevolverBeam>(attacks + "Hitscan Beams/Revolver Beam Super.prefab").gameObject;
        BeamgunBeam beamgunBeam = Add<BeamgunBeam>("Assets/Prefabs/Unused/BeamgunBeam.prefab");
        beamgunBeam.line = beamgunBeam.gameObject.AddComponent<LineRenderer>();
        Asset("Assets/Particles/FireSimple.prefab");
        GameObject flash = Add<AudioSource>("Assets/Particles/Flashes/MuzzleFlash.prefab").gameObject;
        Nail nail = Add<Nail>(attacks + "Nail.prefab");
        nail.gameObject.AddComponent<Rigidbody>();

        // The player: the camera and the game's singletons.
        GameObject player = Asset("Assets/Prefabs/Player/Player.prefab");
        foreach (System.Type type in new[] { typeof(GunControl), typeof(InputManager), typeof(HudMessageReceiver), typeof(GrenadeList), typeof(StyleHUD), typeof(RumbleManager), typeof(WeaponCharges) })
            player.Attach(type);
        GameObject camera = Child(player.transform, "Main Camera");
        camera.AddComponent<CameraController>();
        camera.AddComponent<CameraFrustumTargeter>();

        RocketLauncher launcher = Add<RocketLauncher>(weapons + "Rocket Launcher.prefab");
        launcher.muzzleFlash = flash;
        launcher.clunkSound = Add<AudioSource>("Assets/Sounds/Clunk.prefab").gameObject;
        launcher.rocket = assets[attacks + "Rocket.prefab"];

        Revolver revolver = Add<Revolver>(weapons + "Revolver.prefab");
        revolver.anim = revolver.gameObject.AddComponent<Animator>();
        revolver.revolverBeam = beam;
        revolver.revolverBeamSuper = superBeam;
        revolver.gunBarrel = Child(revolver, "Barrel");

        Nailgun nailgun = Add<Nailgun>(weapons + "Nailgun.prefab");
        nailgun.anim = nailgun.gameObject.AddComponent<Animator>();
        nailgun.wid = nailgun.gameObject.AddComponent<WeaponIdentifier>();
        nailgun.shootPoints = new[] { Child(nailgun, "Shoot Point 1"), Child(nailgun, "Shoot Point 2") };
        nailgun.muzzleFlash = nailgun.muzzleFlash2 = flash;
        nailgun.nail = nailgun.heatedNail = nail.gameObject;
        nailgun.projectileVariationTypes = new[] { "nailgun0", "nailgun1", "nailgun2" };

        Shotgun shotgun = Add<Shotgun>(weapons + "Shotgun.prefab");
        shotgun.anim = shotgun.gameObject.AddComponent<Animator>();
        shotgun.gunAud = shotgun.gameObject.AddComponent<AudioSource>();
        shotgun.shootSound = new AudioClip();
        shotgun.shootPoints = new[] { Child(shotgun, "Shoot Point").transform };
        shotgun.muzzleFlash = flash;
        shotgun.explosion = boom;
        shotgun.shotgunZoneLayerMask = 1 << 10;
        shotgun.heatSinkSMR = shotgun.gameObject.AddComponent<SkinnedMeshRenderer>();
        shotgun.heatSinkSMR.sharedMaterials = new[] { new Material(), new Material(), new Material(), new Material() };

        // An enemy whose body collider, tagged "Body" on the enemies' layer, leads to its identifier.
        Guttertank tank = Add<Guttertank>("Assets/Prefabs/Enemies/Guttertank.prefab");
        tank.anim = tank.gameObject.AddComponent<Animator>();
        tank.eid = tank.gameObject.AddComponent<EnemyIdentifier>();
        EnemyIdentifierIdentifier body = Child(tank, "Body").AddComponent<EnemyIdentifierIdentifier>();
        body.eid = tank.eid;
        body.gameObject.tag = "Body";
        body.gameObject.layer = 10;
        body.gameObject.AddComponent<Collider>().size = new Vector3(2, 3, 2);

        SpawnMenu menu = Add<SpawnMenu>("Assets/Prefabs/UI/Spawn Menu.prefab");
        menu.sectionReference = Child(Child(menu, "Sections").transform, "Section Template").AddComponent<SpawnMenuSectionReference>();
        menu.sectionReference.button = Child(menu.sectionReference, "Button").AddComponent<Button>();
        menu.sectionReference.sectionName = Child(menu.sectionReference, "Name").AddComponent<TextMeshProUGUI>();

        Engine.buildingAssets = false;
        return assets;
    }
}
