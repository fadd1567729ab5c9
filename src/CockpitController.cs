/*
 * Runs the player's cockpit. Start clones the assigned ship under a movement root and gives that
 * root a sphere collider and a rigidbody. It copies the ship's stats, splits the clone's
 * WeaponControllers into a gun list and a missile list, and spawns status icons for them. Each
 * frame, Update reads mouse or controller input, plays the launch-bay intro, then handles weapons,
 * the HUD, gauges and status colors. FixedUpdate turns steering, roll and throttle into rigidbody
 * forces. Both stop while the mission is paused. The methods share state through fields such as
 * absoluteMousePosition, currentForwardAcceleration, powerLevel and firingMode, and through
 * launchObj, which stays non-null only while the intro runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region Documentation

/// <summary>
/// Start uses most public references below without null checks. cockpitBackground is the one
/// optional reference: every use of it is guarded.
/// </summary>
public class CockpitController : MonoBehaviour {

    #region Variables
    #region Debug Values

    /// <summary>
    /// When set, the first unpaused Update destroys the launch bay and canopy and applies the final
    /// cockpit textures, instead of stepping DoLaunch.
    /// </summary>
    public bool SkipIntro;
    /// <summary>
    /// While true, Update only runs DoOrbitCamera and FixedUpdate returns at once. The orbit view
    /// then stays forced on and aimed at the ship billboard.
    /// </summary>
    public bool isPlayerDead;
    public bool enableDebugMovement;
    /// <summary>
    /// Any inspector value is replaced in Start by the ship's own multiplier. The value scales both
    /// the forward and the strafe force in DoThrottle.
    /// </summary>
    public float movementPhysXMultiplier = 50.0f;
    public float debugSpeedMultiplier = 4.0f;
    /// <summary>
    /// Time window in seconds for double taps. A second Throttle press within it engages the
    /// afterburner; a second roll press within it starts a roll maneuver.
    /// </summary>
    public float doublePress = 1.5f;
    /// <summary>
    /// Playback speed given in Start to every gauge's init clip, so 0.5 plays each boot animation
    /// at half speed.
    /// </summary>
    public float bootTime = 0.5f;

    #endregion

    #region MonoBehaviour Members

    public Transform movementRoot;
    public GameObject maneuverReference;
    public Transform cockpitCollision;
    public GameObject cockpitRoot;
    public GameObject cockpitBase;
    public GameObject cockpitBackground;
    public GameObject cockpitCanopy;
    public GameObject cockpitGlass;
    public GameObject cockpitOverlay;

    /// <summary>
    /// centerAngle is the resting camera pitch that shake rotations are added to. skewAmount is how
    /// far the cockpit slides opposite the cursor. The three cursor values shape the trapezoid that
    /// DoHUD moves the movement cursor across.
    /// </summary>
    public float centerOffset, centerAngle, cursorTopWidth, cursorBottomWidth, cursorHeight, skewAmount, shakeAmount;
    public Transform shaker;
    public GameObject launchbay;
    /// <summary>
    /// Assigned a ship prefab in the scene. Start swaps it for the ShipController of the clone, so
    /// every later stat read and every write of throttle or afterBurn go to the clone.
    /// </summary>
    public ShipController shipVar;

    public GameObject ship;

    public GameObject throttle;
    public GameObject fuel;
    public GameObject ePower;
    public GameObject sPower;
    public GameObject gPower;
    public GameObject hud;
    public GameObject capacitors;
    public GameObject reticule;
    public GameObject movementCursor;
    public GameObject radar;
    public GameObject status;
    public GameObject shipStatus;
    public GameObject fShield;
    public GameObject rShield;
    public GameObject fArmor;
    public GameObject bArmor;
    public GameObject lArmor;
    public GameObject rArmor;
    public GameObject tarCom;

    public GameObject joystick;
    public Texture2D joystickNormal;
    public Texture2D joystickFire;
    public GameObject throttlestick;
    public TextMesh mps;
    public TextMesh setspeed;
    public TextMesh gunMode;
    public TextMesh missileType;
    /// <summary>
    /// Current shield and armor values. Start seeds the front and rear values from the ship, and
    /// DoShieldRegen shows each as a fraction of the ship's maximum.
    /// </summary>
    public float frontShield;
    public float rearShield;
    public float frontArmor;
    public float rearArmor ;
    public float rightArmor;
    public float leftArmor;
    private AnimateTiledTexture joystickAnim;
    private AnimateTiledTexture throttlestickAnim;

    /// <summary>
    /// Indexed with 0 and 7 by Start, DoLaunch and Update, and with 1 and 3 to 6 by DoLaunch, so
    /// the list needs at least eight entries.
    /// </summary>
    public List<Texture2D> cockpitTextures;
    /// <summary>
    /// Indexed by Flash with a gun display index, or with currentSequence in ripple mode, so the
    /// list needs one texture per gun icon.
    /// </summary>
    public List<Texture2D> flashTextures;
    public GameObject flashRoot;
    #endregion

    #region Movement Properties

    /// <summary>
    /// Cap for currentForwardAcceleration. Start sets it to maxSpeed / 16, while DoThrottle resets
    /// it to maxSpeed / speedFactor, or afterBurnSpeed / speedFactor while the afterburner is on.
    /// </summary>
    private float forwardTopSpeed;
    private float launchSpeed;
    private float throttleSpeed;
    private float brakeSpeed;
    private float pitchSpeed;
    private float yawSpeed;
    private float rollSpeed;
    private float inertialLag;
    private float actualFuel;
    private float originalFuel;
    private float normalizedFuel;
    /// <summary>
    /// A Time.time deadline. A Throttle press before it counts as the second tap of a double tap.
    /// </summary>
    private float detectDoublePress;
    private Boolean afterburn = false;

    #endregion

    #region Cockpit Display Properties

    private float shakeLife;
    /// <summary>
    /// Both ramp from 0 to 1 during the intro. fadeValue sets the overlay's color, and glassValue
    /// sets the glass color.
    /// </summary>
    private float fadeValue;
    private float glassValue;
    private Boolean fadeToExternal;
    private Boolean isLaunching;
    /// <summary>
    /// Capacitor charge. It starts at the ship's powerMax, drops by capacitorDrain for each shot,
    /// and refills at 12 per second in DoWeapons.
    /// </summary>
    private float powerLevel = 0;

    #endregion

    #region Weapons Properties

    /// <summary>
    /// The smoothed speed that DoThrottle pushes the rigidbody with. It also sets missile launch
    /// speed.
    /// </summary>
    private float actualSpeed;
    private Vector3 actualDirection;
    private WeaponController[] individualWeapons;
    private List<String> gunTypeList;

    private List<GameObject> gunDisplay;
    private List<GameObject> playerGuns;
    private List<GameObject> weaponDisplay;
    private List<GameObject> playerWeapons;

    private TargetManager TarCom;


    #endregion
    #region Launch Properties
    /// <summary>
    /// currentSequence indexes playerGuns for the next gun in ripple mode. timeTrigger is the
    /// delay, counted down each frame, before that gun may fire.
    /// </summary>
    int currentSequence;
    float timeTrigger;
    public GameObject launchObj;
    #endregion

    #region Engine Sound
    private AudioSource engineAudio;
    #endregion

    #region Speed Streaks

    GameObject speedStreak;
    ParticleSystem speedStreaks;
    /// <summary>
    /// The particle start speed the effect shipped with. Afterburner doubles it, and normal flight
    /// restores it.
    /// </summary>
    float streakRefSpeed;


    #endregion

    #region Maneuvers
    /// <summary>
    /// Clone of maneuverReference. Its animated world position is read by DoManeuver as roll and
    /// strafe input.
    /// </summary>
    GameObject maneuverRef;

    /// <summary>
    /// Lets the first Update seed the virtual cursor from the real mouse position.
    /// </summary>
    private Boolean firstRun = true;

    private float detectDoubleRollRPress;
    private float detectDoubleRollLPress;

    /// <summary>
    /// Written every physics step by DoManeuver from the maneuver reference position. DoRoll uses
    /// rollRef while a maneuver plays, and DoThrottle applies strafeRef as a sideways force.
    /// </summary>
    private float rollRef;
    private float strafeRef;
    private float accellRef;
    private float pitchRef;

    #endregion
    #region Movement Physics
    private SphereCollider ShipCollision;
    private Rigidbody ShipPhysics;
    /// <summary>
    /// Virtual cursor in screen pixels, built up from input axes because Update locks the real
    /// cursor. The screen center means no steering. It holds (-1, -1) until the first Update.
    /// </summary>
    private Vector2 absoluteMousePosition = new Vector2(-1.0f, -1.0f);
    private Vector2 oldMousePosition = new Vector2(-1.0f, -1.0f);

    /// <summary>
    /// World-space right axis that strafe force is applied along. DoManeuver refreshes it only
    /// outside maneuvers, so a slide keeps the heading it began with.
    /// </summary>
    private Vector3 directionRef;

    #endregion

    #region Mission Manager Stuff

    private MissionManager missionManager;

    #endregion

    #region Orbit Camera

    /// <summary>
    /// True while the orbit camera is active. DoMouseLook stops updating steering, and the speed
    /// streak renderer is hidden.
    /// </summary>
    private Boolean inOrbitCameraMode = false;
    public GameObject shipRef;
    private Transform shipBillboard;

    #endregion

    #region Weapons

    /// <summary>
    /// Compared with WeaponController.sequentialNumber and WeaponDisplayID.weaponID to pick the
    /// armed missile and its icon.
    /// </summary>
    private int missileSelect = 0;
    private Boolean triggerPulled;
    private Boolean fireZeeMissiles;
    private Boolean missileFired;
    /// <summary>
    /// Firing mode: 0 fires all guns, 1 ripples through guns one at a time, and 2 or more fires the
    /// group named gunTypeList[firingMode - 2]. Starts in ripple mode.
    /// </summary>
    private int firingMode = 1;

    #endregion

    #region Math Stuff/Movement Modifiers

    /// <summary>
    /// Smoothed steering values in -1..1, written by DoMouseLook and used for pitch and yaw torque.
    /// Roll holds the smoothed roll input.
    /// </summary>
    private float xMove;
    private float yMove;
    private float Roll;
    /// <summary>
    /// Divides ship speed stats into internal units, and multiplies internal speeds back out for
    /// the MPS and SET readouts.
    /// </summary>
    private float speedFactor = 15.0f;
    private float currentForwardAcceleration;
    /// <summary>
    /// weaponID of the next missile icon to light during the boot sweep in DoStatus.
    /// </summary>
    private float cycleWeaponsInit;

    #endregion
    #region Weapons Display on Status Indicator

    /// <summary>
    /// cycleStart is the point in the status init clip where the next missile icon lights. Each lit
    /// icon moves it later by cycleLength.
    /// </summary>
    private float cycleLength = 0.020f;
    private float cycleStart = 0.45f;
    /// <summary>
    /// Smoothed brightness of the ship status panel. It dims while the status gauge boots during
    /// launch.
    /// </summary>
    private float alphaBlend = 1.0f;

    #endregion

    #region Maneuvers

    /// <summary>
    /// True while any maneuver clip is playing. DoRoll then follows rollRef instead of player
    /// input.
    /// </summary>
    private Boolean inManeuver = false;

    #endregion
    #endregion
    #region Collision
    /// <summary>
    /// Only logs. The collider and rigidbody set up in Start sit on movementRoot.
    /// </summary>
    void OnCollisionEnter(Collision other) {
        Debug.Log(other.gameObject.name + " Has collided with the cockpit!");
    }
    #endregion
    /// <summary>
    /// Order matters here. The ship clone and the shipVar swap come first, because the speed
    /// streaks, stats, collider, weapon icons and launch bay all read the clone's diameter and
    /// stats.
    /// </summary>
    void Start() {
        #region Singletons

        // missionManager.isPaused is read in every Update and FixedUpdate, so the scene needs an
        // object with this tag.
        GameObject manager = GameObject.FindGameObjectWithTag("MissionManager");
        TarCom = gameObject.GetComponentInChildren<TargetManager>();
        missionManager = (MissionManager)manager.GetComponent("MissionManager");

        #endregion
        #region Clone Objects

        //Clone the maneuver reference/////////////////////////////////////////
        maneuverRef = (GameObject)Instantiate(maneuverReference, new Vector3(0, 0, 0), Quaternion.identity);
        ////////////////////////////////////////////////////////////////////////

        directionRef = movementRoot.transform.right;

        #endregion

        #region Ship Clone
        //Clone Ship and create a reference/////////
        shipRef = (GameObject)Instantiate(shipVar.gameObject, new Vector3(0, 0, 0), Quaternion.identity);
        // From here on shipVar refers to the clone. isSlave is set on it, and its audio stays off
        // until the orbit camera shows the ship.
        shipVar = shipRef.GetComponent<ShipController>();
        shipVar.isSlave = true;
        shipRef.audio.enabled = false;
        ////////////////////////////////////////////
        #endregion
        #region Speed Streaks

        //Clone the hyperspace speed streaks and attach to your ship////////////////////
        speedStreak = (GameObject)Instantiate((GameObject)Resources.Load("FX/SpeedBlasts"), movementRoot.transform.position + movementRoot.transform.forward * shipVar.diameter, movementRoot.transform.rotation);
        // Parented so the streaks move with the ship. They spawn one ship diameter ahead and are
        // turned half a turn about their up axis.
        speedStreak.transform.parent = movementRoot.transform;
        speedStreak.transform.Rotate(Vector3.up * 180);
        ////////////////////////////////////////////////////////////////////////////////

        //Reference the particle emitter in the child object///////
        speedStreaks = speedStreak.GetComponent<ParticleSystem>();
        // Emission stays off through the intro. DoThrottle switches it on once launchObj is gone.
        speedStreaks.enableEmission = false;
        // Kept so DoThrottle can double the particle speed for afterburner and restore it
        // afterwards.
        streakRefSpeed = speedStreaks.startSpeed;
        ///////////////////////////////////////////////////////////     
        #endregion

        #region Initialization Stuff

        throttle.animation["init"].speed = bootTime;
        // Every gauge's init clip gets the same speed. DoLaunch starts all of them together when
        // the canopy close clip reaches its middle.
        fuel.animation["init"].speed = bootTime;
        ePower.animation["init"].speed = bootTime;
        sPower.animation["init"].speed = bootTime;
        gPower.animation["init"].speed = bootTime;
        capacitors.animation["init"].speed = bootTime;
        reticule.animation["init"].speed = bootTime;
        radar.animation["init"].speed = bootTime;
        hud.animation["init"].speed = bootTime;
        fShield.animation["init"].speed = bootTime;
        rShield.animation["init"].speed = bootTime;
        tarCom.animation["init"].speed = bootTime;
        status.animation["init"].speed = bootTime;
        fArmor.animation["init"].speed = bootTime;
        bArmor.animation["init"].speed = bootTime;
        rArmor.animation["init"].speed = bootTime;
        lArmor.animation["init"].speed = bootTime;

        #endregion

        #region Animated Textures

        // Frame-based textures that DoThrottlestickJoystick drives from throttle and cursor
        // position.
        joystickAnim = joystick.GetComponent<AnimateTiledTexture>();
        throttlestickAnim = throttlestick.GetComponent<AnimateTiledTexture>();

        #endregion

        #region Statistics from Ship
        movementPhysXMultiplier = shipVar.movementPhysXMultiplier;
        // Initial cap, about one sixteenth of the ship's maxSpeed. DoThrottle moves it to
        // speedFactor units once the player touches the throttle.
        forwardTopSpeed = shipVar.maxSpeed / 16.0f;
        // The set speed DoLaunch leaves the ship at when the bay animation ends.
        launchSpeed = shipVar.cruiseSpeed / 16.0f;
        // Added to the set speed on each physics step the throttle is held. braking is subtracted
        // the same way.
        throttleSpeed = shipVar.acceleration;
        brakeSpeed = shipVar.braking;
        pitchSpeed = shipVar.pitchRate;
        yawSpeed = shipVar.yawRate;
        rollSpeed = shipVar.spinRate;
        inertialLag = shipVar.inertia;
        actualFuel = shipVar.fuel;
        powerLevel = shipVar.powerMax;
        frontShield = shipVar.forwardShield;
        rearShield = shipVar.rearShield;
        frontArmor = shipVar.frontArmor;
        rearArmor = shipVar.backArmor;
        #endregion
        #region Ship Physics
        ///////////////////////////////Make a reference to the collider//////////////////////
        ShipCollision = (SphereCollider)movementRoot.GetComponent("SphereCollider");
        ///////////////////////////////If one does not exist, make one//////////////////////
        if (!ShipCollision) {
            ShipCollision = (SphereCollider)movementRoot.gameObject.AddComponent("SphereCollider");
        }
        //////////////////////////////////////////////////////////////////////////////////
        ShipCollision.radius = (shipVar.diameter / 2) * 0.65f;
        ShipCollision.isTrigger = false;
        ShipCollision.sharedMaterial = (PhysicMaterial)Resources.Load("Physx/ShipDynamic_01");
        ////////////////////////////////Make a reference to the rigidbody/////////////////////
        ShipPhysics = (Rigidbody)movementRoot.GetComponent("Rigidbody");
        ////////////////////////////////If one does not exist, make one//////////////////////
        if (!ShipPhysics) {
            ShipPhysics = (Rigidbody)movementRoot.gameObject.AddComponent("Rigidbody");
        }
        //////////////////////////////////////////////////////////////////////////////////

        //Reference the rigidbody. Set the mass/angulardrag/drag/gravity//////////////////
        ShipPhysics.isKinematic = false;
        // High linear and angular drag stop the ship soon after forces end, so speed and turning
        // follow input closely. Continuous detection reduces tunnelling at high speed.
        ShipPhysics.collisionDetectionMode = CollisionDetectionMode.Continuous;
        ShipPhysics.interpolation = RigidbodyInterpolation.None;
        ShipPhysics.angularDrag = 45.0f;
        ShipPhysics.drag = 35.0f;
        // Mass grows linearly with diameter. Diameter 10 gives 10 * 512 * 0.0000025 = 0.0128.
        ShipPhysics.mass = (shipVar.diameter * 512) * 0.0000025f;
        ShipPhysics.useGravity = false;
        #endregion
        #region Weapons and Display Management

        //Create a list of gun displays
        gunDisplay = new List<GameObject>();
        // Icon lists are filled by PlaceUIWeapon. Their order follows individualWeapons.
        weaponDisplay = new List<GameObject>();
        //Create a list of guns that player has
        playerGuns = new List<GameObject>();
        playerWeapons = new List<GameObject>();
        //Get all the weapons from the ship;
        individualWeapons = shipRef.GetComponentsInChildren<WeaponController>();
        //Get all the types of guns the player has
        gunTypeList = shipVar.gunTypeList;

        //Create a list of all guns and missiles on the ship
        foreach (WeaponController gun in individualWeapons) {
            // Anything not typed Gun counts as a missile, so playerWeapons holds every non-gun
            // weapon.
            if (gun.weaponType == WeaponController.WeaponType.Gun) {
                playerGuns.Add(gun.gameObject);
            } else {
                playerWeapons.Add(gun.gameObject);
            }
        }
        #endregion
        #region Audio References

        // The AudioSource on this object. DoLaunch raises its volume during the intro, and
        // DoThrottle sets its pitch from the throttle gauge.
        engineAudio = (AudioSource)gameObject.GetComponent("AudioSource");

        #endregion

        #region Weapon Icon Instantiation

        foreach (WeaponController weapon in individualWeapons) {

            // The weapon's local x and z on the ship become x and y on the status panel, scaled by
            // 0.75 / diameter. A gun at local (2, ?, 4) on a diameter-10 ship lands at (0.15, 0.3,
            // -0.075) from the panel.
            Vector3 displayPosition = new Vector3(weapon.gameObject.transform.localPosition.x, weapon.gameObject.transform.localPosition.z, -1.0f) / shipVar.diameter * 0.75f + shipStatus.transform.position;

            // Only the three gun types and three missile types below get an icon. Both gunDisplay
            // and playerGuns follow individualWeapons order, so icon i matches gun i only when
            // every gun has one of these types.
            if (weapon.weaponType == WeaponController.WeaponType.Gun) {

                if (weapon.gunType == WeaponController.GunType.Neutron) {

                    GameObject gunDisp = (GameObject)Instantiate(Resources.Load("CockpitUI/Neutron_Icon"), displayPosition, Quaternion.identity);
                    PlaceUIWeapon(gunDisp, weapon, true);
                }
                if (weapon.gunType == WeaponController.GunType.LTAC) {

                    GameObject gunDisp = (GameObject)Instantiate(Resources.Load("CockpitUI/LTAC_Icon"), displayPosition, Quaternion.identity);
                    PlaceUIWeapon(gunDisp, weapon, true);
                }
                if (weapon.gunType == WeaponController.GunType.RPC) {

                    GameObject gunDisp = (GameObject)Instantiate(Resources.Load("CockpitUI/RPC_Icon"), displayPosition, Quaternion.identity);
                    PlaceUIWeapon(gunDisp, weapon, true);
                }
            }

            if (weapon.weaponType == WeaponController.WeaponType.Missile) {

                if (weapon.missileType == WeaponController.MissileType.Phoenix) {

                    GameObject missileDisp = (GameObject)Instantiate(Resources.Load("CockpitUI/Phoenix_Icon"), displayPosition, Quaternion.identity);
                    PlaceUIWeapon(missileDisp, weapon, false);
                }
                if (weapon.missileType == WeaponController.MissileType.Cyclops) {

                    GameObject missileDisp = (GameObject)Instantiate(Resources.Load("CockpitUI/Cyclops_Icon"), displayPosition, Quaternion.identity);
                    PlaceUIWeapon(missileDisp, weapon, false);
                }
                if (weapon.missileType == WeaponController.MissileType.Wyvren) {

                    GameObject missileDisp = (GameObject)Instantiate(Resources.Load("CockpitUI/Wyvern_Icon"), displayPosition, Quaternion.identity);
                    PlaceUIWeapon(missileDisp, weapon, false);
                }
            }
        }
        // Icons start fully transparent. DoStatus colors them as the status gauge boots.
        foreach (GameObject disp in gunDisplay) {
            Color dispColor = new Color(0, 0, 0, 0);
            disp.renderer.material.color = dispColor;
        }
        foreach (GameObject disp in weaponDisplay) {
            Color dispColor = new Color(0, 0, 0, 0);
            disp.renderer.material.color = dispColor;
        }
        #endregion
        #region Attach Weapon Objects
        //Attach all the bullets and missiles to the movement root
        foreach (GameObject obj in playerGuns) {
            // Weapons are moved from the ship clone onto movementRoot, so they follow the physics
            // body directly.
            obj.transform.parent = movementRoot;
        }

        foreach (GameObject obj in playerWeapons) {
            obj.transform.parent = movementRoot;
        }
        #endregion

        #region
        //Set cockpit camera rotation
        Camera.main.transform.localRotation = Quaternion.Euler(centerAngle, 0, 0);
        #endregion
        #region Cockpit Base and Glass
        //Starting Fade From Black///////////////////////
        CameraFade.StartAlphaFade(Color.black, true, 1.0f, 0.5f);
        /////////////////////////////////////////////////

        //Eliminate the exterior overlay///////////////
        cockpitBase.renderer.material.mainTexture = cockpitTextures[0];
        // The background is optional and only retextured when assigned.
        if (cockpitBackground) {
            cockpitBackground.renderer.material.mainTexture = cockpitTextures[0];
        }
        /////////////////////////////////////////////

        //Set the glass to be completely transparent//////
        cockpitGlass.renderer.material.color = new Color(0, 0, 0, 0);
        ///////////////////////////////////////////////////

        //Get rid of the overlay///////////////////////
        cockpitOverlay.renderer.material.color = new Color(0, 0, 0, 0);
        // Hidden until DoLaunch switches it on at the start of the fade.
        cockpitOverlay.SetActive(false);
        ////////////////////////////////////////////////
        #endregion

        #region Launch Objects

        Instantiate(launchbay, movementRoot.transform.position, Quaternion.AngleAxis(6, Vector3.right));
        // The bay is found by object name, not from Instantiate's return value, and it must have a
        // parent. That parent is raised by 3 - diameter / 5, so diameter 10 gives y = 1, z = -2.
        launchObj = GameObject.Find("Launchbay_01");
        launchObj.transform.parent.transform.localPosition = new Vector3(0, -(-3f + shipVar.diameter / 5), -2f);

        #endregion

        // The billboard stands in for the ship in orbit view and is hidden in cockpit view. The
        // clone is then parented to movementRoot so it moves with the physics body.
        shipBillboard = shipRef.transform.FindChild("Billboard");
        shipRef.transform.position = new Vector3(0, 0, 0);
        shipRef.gameObject.transform.parent = movementRoot.transform;
        shipBillboard.renderer.enabled = false;

    }
    #region Initialization Methods

    #region UI Methods

    /// <summary>
    /// Attaches one icon to the status panel. If the icon sits right of the panel's center it is
    /// mirrored on x. The icon is tagged with the weapon's sequentialNumber and filed as a gun or
    /// missile icon.
    /// </summary>
    void PlaceUIWeapon(GameObject weaponDisp, WeaponController weapon, bool isGun) {
        Vector3 flip = new Vector3(-1.0f, 1.0f, 1.0f);
        weaponDisp.transform.parent = shipStatus.transform;
        // Right-side icons get scale (-1, 1, 1), so the panel shows left and right weapons as
        // mirror images.
        if (weaponDisp.transform.position.x > shipStatus.transform.position.x) {
            weaponDisp.transform.localScale = flip;
        }
        WeaponDisplayID dispID = (WeaponDisplayID)weaponDisp.GetComponent("WeaponDisplayID");
        // This id links icon and weapon. DoStatus compares it with missileSelect and with the boot
        // sweep counter.
        dispID.weaponID = weapon.sequentialNumber;

        if (isGun) {
            gunDisplay.Add(weaponDisp);
        } else {
            weaponDisplay.Add(weaponDisp);
        }
    }


    #endregion
    #endregion
    #region Weapons Stuff

    /// <summary>
    /// Reads the fire and cycle keys, then sets wantToFire on each weapon. Gun shots are gated on
    /// capacitor power. A shot is counted when the gun reports drain, which subtracts its cost and
    /// can spawn a cockpit flash. The capacitor gauge is updated and recharged last.
    /// </summary>
    void DoWeapons() {

        if (cInput.GetKeyDown("Cycle Guns")) {
            firingMode++;
            // Modes run from 0 to gunTypeList.Count + 1. With two gun types the cycle is 0, 1, 2,
            // 3, then back to 0, and modes 2 and 3 pick gunTypeList[0] and gunTypeList[1].
            if (firingMode > (gunTypeList.Count + 1)) {
                firingMode = 0;
            }
        }

        if (cInput.GetKeyDown("Cycle Missiles")) {
            missileSelect++;
            // Wraps to the first missile after the last index. With no missiles it stays at 0.
            if (missileSelect > (playerWeapons.Count - 1)) {
                missileSelect = 0;
            }
        }

        if (cInput.GetKeyDown("Fire Guns")) {
            // The trigger state is latched on key down and key up, so a held key keeps firing
            // across frames.
            triggerPulled = true;
        }
        else if (cInput.GetKeyUp("Fire Guns")) {
            triggerPulled = false;
        }

        if (cInput.GetKeyDown("Fire Missiles")) {
            fireZeeMissiles = true;
        }
        else if (cInput.GetKeyUp("Fire Missiles")) {
            fireZeeMissiles = false;
        }

        // While the missile key is held and a target exists, every missile gets the target, a
        // launch speed 1.75 times the ship's speed and the firing ship id. Only the selected
        // missile is asked to fire.
        if (fireZeeMissiles && TarCom.currentTarget != null) {
            foreach (GameObject gun in playerWeapons) {
                WeaponController currentGun = gun.GetComponent<WeaponController>();
                currentGun.targetToTrack = TarCom.currentTarget;
                currentGun.launchSpeed = actualSpeed * 1.75f;
                currentGun.firingShipID = shipVar.shipID;
                if (currentGun.sequentialNumber == missileSelect) {
                    currentGun.wantToFire = true;
                    if (currentGun.drain)
                        missileFired = true;
                    if (missileFired)
                        currentGun.wantToFire = false;
                }

            }
        }

        // After a missile has left, the next one is armed when the key is released.
        if (cInput.GetKeyUp("Fire Missiles") && missileFired) {
            missileSelect++;
            missileFired = false;
        }

        // All guns mode. Each gun fires while the trigger is held and power covers its cost.
        // counter tracks the gun's icon and flash index.
        if (firingMode == 0) {
            int counter = 0;
            foreach (GameObject gun in playerGuns) {
                WeaponController thisGun = (WeaponController)gun.GetComponent("WeaponController");
                // Random.Range with ints excludes the upper bound, so the margin is 1 to 4. A gun
                // with drain 10 needs more than 11 to 14 power, picked fresh each frame.
                if (powerLevel > (thisGun.capacitorDrain + UnityEngine.Random.Range(1, 5))) {
                    if (triggerPulled)
                        thisGun.wantToFire = true;
                    else
                        thisGun.wantToFire = false;
                    if (thisGun.drain) {

                        if (GameplayOptionsMenu.showWeaponFlashes) {

                            Flash(counter);
                        }

                        powerLevel = powerLevel - thisGun.capacitorDrain;
                    }
                }
                else {
                    thisGun.wantToFire = false;
                }
                // counter wraps over the icon count, so flash indices stay within gunDisplay.
                if (counter < (gunDisplay.Count - 1))
                    counter++;
                else
                    counter = 0;
            }



        }
        // Ripple mode. Only playerGuns[currentSequence] may fire, and only after timeTrigger has
        // run down.
        if (firingMode == 1) {
            GameObject thisGun = playerGuns[currentSequence];
            WeaponController weaponVars = (WeaponController)thisGun.GetComponent("WeaponController");

            if (powerLevel > (weaponVars.capacitorDrain + UnityEngine.Random.Range(1, 5))) {
                if (triggerPulled) {
                    if (timeTrigger <= 0)
                        weaponVars.wantToFire = true;
                    else
                        weaponVars.wantToFire = false;
                }
                else {
                    weaponVars.wantToFire = false;
                }
                if (weaponVars.drain) {

                    if (GameplayOptionsMenu.showWeaponFlashes) {
                        Flash(currentSequence);
                    }


                    powerLevel = powerLevel - weaponVars.capacitorDrain;
                    // Once a shot drains power, the sequence moves to the next gun and the delay
                    // becomes half that gun's refire rate. A refireRate of 0.4 puts the next gun
                    // 0.2 seconds later.
                    if (currentSequence <= (playerGuns.Count - 1)) {
                        weaponVars.wantToFire = false;
                        currentSequence++;
                    }
                    else
                        currentSequence = 0;
                    timeTrigger = weaponVars.refireRate / 2;
                }
            }
            else {
                weaponVars.wantToFire = false;
            }
            // Counts down every frame, whether or not the trigger is held.
            timeTrigger -= Time.deltaTime;
            // Wraps the sequence after the last gun, so it never indexes past playerGuns.
            if (currentSequence > playerGuns.Count - 1)
                currentSequence = 0;

        }
        // Group mode. A gun may fire only if its gunType name matches the group string
        // gunTypeList[firingMode - 2].
        if (firingMode >= 2) {
            int counter = 0;
            foreach (GameObject gun in playerGuns) {
                WeaponController thisGun = gun.GetComponent<WeaponController>();
                if (powerLevel > (thisGun.capacitorDrain + UnityEngine.Random.Range(1, 5)) && thisGun.gunType.ToString() == gunTypeList[firingMode - 2]) {
                    if (triggerPulled)
                        thisGun.wantToFire = true;
                    else
                        thisGun.wantToFire = false;
                    if (thisGun.drain) {
                        if (GameplayOptionsMenu.showWeaponFlashes) {
                            Flash(counter);
                        }
                        powerLevel = powerLevel - thisGun.capacitorDrain;
                    }
                }
                else {
                    thisGun.wantToFire = false;
                }
                if (counter < (gunDisplay.Count - 1))
                    counter++;
                else
                    counter = 0;
            }

        }

        foreach (GameObject gun in playerWeapons) {
            WeaponController currentGun = (WeaponController)gun.GetComponent("WeaponController");
            if (currentGun.sequentialNumber == missileSelect ) {
            }
        }

        // Any LTAC gun still cooling down above 0.02 keeps the cockpit shaking with controls.
        foreach (GameObject gun in playerGuns) {
            WeaponController currentGun = (WeaponController)gun.GetComponent("WeaponController");
            if (currentGun.gunType == WeaponController.GunType.LTAC && currentGun.cooldown > 0.02f) {
                StartShake();
                ShakeManager(0.05f, 0, 1.5f, 0.01f, true);
            }
        }
        // Play is called inside the condition itself. The block runs only after launch, when that
        // call returns false, and it then refills power to maximum.
        if (!launchObj && !capacitors.animation.Play("value")) {
            capacitors.animation.Play("value");
            powerLevel = shipVar.powerMax;
        }
        // The gauge clip is scrubbed to the charge fraction, so 30 of 60 power shows the clip's
        // midpoint.
        capacitors.animation["value"].normalizedTime = powerLevel / shipVar.powerMax;



        // Recharges at 12 units per second while below maximum. The last step can go slightly past
        // powerMax.
        if (powerLevel < shipVar.powerMax) {
            powerLevel = powerLevel + (12 * Time.deltaTime);

        }
    }
    #region Weapons Stuff

    /// <summary>
    /// Spawns one flash quad one unit along world -z from flashRoot. It is parented to flashRoot
    /// and textured with flashTextures[imageIndex].
    /// </summary>
    void Flash(int imageIndex) {

        GameObject flare = (GameObject)Instantiate((GameObject)Resources.Load("CockpitUI/CockpitFlash"), flashRoot.transform.position - Vector3.forward, flashRoot.transform.rotation);
        flare.transform.parent = flashRoot.transform;
        flare.renderer.material.mainTexture = flashTextures[imageIndex];
        // A render queue of 5000 draws the flash after the other cockpit materials.
        flare.renderer.material.renderQueue = 5000;

    }
    #endregion

    #endregion
    #region Intro and Launch

    /// <summary>
    /// Steps the intro from the launch bay clip's normalized time t. The canopy closes and the
    /// gauges boot, the glass fades in, and an overlay fades over the cockpit from t 0.4. Past t
    /// 0.78 the overlay cycles frames, the cockpit shakes and speed builds. At t 0.975 the launch
    /// bay is destroyed, which ends the intro for every other method.
    /// </summary>
    void DoLaunch() {

        // The bay clip starts once the level has been loaded for two seconds.
        if (Time.timeSinceLevelLoad > 2) {
            launchObj.animation.Play("launch");
        }

        if (SkipIntro && Time.timeSinceLevelLoad > 0.25f) {
            launchObj.animation.Play("launch");
            launchObj.animation["launch"].normalizedTime = 0.9f;
        }

        // Points along the bay clip's normalized time. fadeStart shows the overlay, fadeEnd starts
        // frame cycling and thrust, and skipIntroEnd ends the launch.
        float fadeStart = 0.4f;
        float fadeEnd = 0.78f;
        float skipIntroEnd = 0.975f;


        float normalizedLaunchTime = launchObj.animation["launch"].normalizedTime;

        // While the canopy close clip is between 50% and 60%, every gauge's init clip is restarted
        // and the glass brightens.
        if (cockpitBase.transform.parent.animation["close"].normalizedTime >= 0.5f && cockpitBase.transform.parent.animation["close"].normalizedTime <= 0.6f) {

            throttle.animation.Play("init");
            fuel.animation.Play("init");
            ePower.animation.Play("init");
            sPower.animation.Play("init");
            gPower.animation.Play("init");
            capacitors.animation.Play("init");
            reticule.animation.Play("init");
            radar.animation.Play("init");
            hud.animation.Play("init");
            fShield.animation.Play("init");
            rShield.animation.Play("init");
            fArmor.animation.Play("init");
            bArmor.animation.Play("init");
            rArmor.animation.Play("init");
            lArmor.animation.Play("init");
            tarCom.animation.Play("init");
            status.animation.Play("init");




            if (glassValue < 1) {
                glassValue = glassValue + Time.deltaTime;
            }

            // MoveTowards(0, 1, g) equals g capped at 1, so the glass fades in over about one
            // second of frames spent inside the window.
            float glassCurrent = Mathf.MoveTowards(0, 1, glassValue);
            cockpitGlass.renderer.material.color = new Color(glassCurrent, glassCurrent, glassCurrent, glassCurrent);



        }

        // The overlay appears once, with texture 1. fadeToExternal latches it.
        if (normalizedLaunchTime >= fadeStart && fadeToExternal == false) {
            cockpitOverlay.renderer.material.mainTexture = cockpitTextures[1];
            cockpitOverlay.SetActive(true);
            fadeToExternal = true;
        }

        if (fadeToExternal && fadeValue < 1) {
            // Rises at half a unit per second, so the fade takes two seconds.
            fadeValue = fadeValue + Time.deltaTime / 2;
        }

        // When the fade is done, the canopy is destroyed and the base and background switch to the
        // final texture 7.
        if (fadeValue >= 1 && cockpitCanopy) {
            Destroy(cockpitCanopy);
            cockpitBase.renderer.material.mainTexture = cockpitTextures[7];
            if (cockpitBackground) {
                cockpitBackground.renderer.material.mainTexture = cockpitTextures[7];
            }
        }
        // The count grows fast with t. At t = 0.8: 0.02 * 2 * (9.6 + 0.5)^2 = 4.08, which ceils to
        // 5 and folds to 2, giving overlay texture 4.
        int counter = Mathf.CeilToInt((normalizedLaunchTime - fadeEnd) * 2 * ((normalizedLaunchTime * 12 + 0.5f) * (normalizedLaunchTime * 12 + 0.5f)));

        // Each step removes 3 from values above 3. Fourteen steps fold any value up to 45 into
        // 1..3. Larger values stay above 3 and pick a later frame, or skip the block at counter 6
        // or more.
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;
        if (counter > 3)
            counter -= 3;

        // Past fadeEnd, counters 1 to 4 show textures 3 to 6 and counter 5 destroys the overlay.
        // Thrust builds in the same frames.
        if (normalizedLaunchTime > fadeEnd && normalizedLaunchTime <= 1 && counter < 6) {
            if (counter + 2 <= 6) {

                cockpitOverlay.renderer.material.mainTexture = cockpitTextures[counter + 2];
            }
            else {
                Destroy(cockpitOverlay);
            }
            // The shake restarts only on the first thrust frame. Later frames let it decay through
            // ShakeManager.
            if (isLaunching == false) {
                StartShake();
            }
            ShakeManager(0.2f, 0.1f, 1, 0.2f, false);
            isLaunching = true;
            throttle.animation.Play("value");
            // Adds 1/200 of the launch speed per frame. A launch speed of 10 grows by 0.05 each
            // frame until the end sets it outright.
            currentForwardAcceleration += launchSpeed / 200;
        }

        // The engine gets louder with the bay clip, up to 0.75 at the end.
        engineAudio.volume = normalizedLaunchTime * 0.75f;

        // Pins the set speed to launchSpeed and removes the bay. launchObj then reads as missing,
        // which unlocks throttle, weapons and steering.
        if (normalizedLaunchTime >= skipIntroEnd) {
            currentForwardAcceleration = launchSpeed;
            Destroy(launchObj);
        }




        // Checked because the overlay may already be destroyed by frame cycling.
        if (cockpitOverlay) {
            cockpitOverlay.renderer.material.color = new Color(fadeValue, fadeValue, fadeValue, fadeValue);
        }
    }

    #endregion
    #region Move and Shake

    /// <summary>
    /// Restarts the shake at full strength. ShakeManager then decays it.
    /// </summary>
    void StartShake() {
        shakeLife = 1f;
    }

    /// <summary>
    /// Moves the cockpit, camera and collision proxy by the animated shaker offset, blended by
    /// shakeLife. With controls, the steering skew is added as well. Decays shakeLife on each call
    /// and does nothing when the cockpit shake option is off.
    /// </summary>
    void ShakeManager(float intensity, float minIntensity, float frequency, float fadeSpeed, Boolean withControls) {

        if (!GameplayOptionsMenu.cockpitShake)
            return;

        // The cursor offset from center becomes -1..1. On a 1920-wide screen, x = 1440 gives (1440
        // - 960) / 960 = 0.5.
        float xMove = Mathf.Clamp(((absoluteMousePosition.x - (Screen.width / 2)) / (Screen.width / 2)), -1.0f, 1.0f);
        float yMove = Mathf.Clamp(((absoluteMousePosition.y - (Screen.height / 2)) / (Screen.height / 2)), -1.0f, 1.0f);
        if (withControls) {
            // The shaken pose adds the shaker's local offset times intensity to the steering skew.
            // The resting pose is the skew alone, at the same 3.5 depth DoMouseLook uses.
            Vector3 cockpitShake = new Vector3(shaker.transform.localPosition.x * intensity - xMove * skewAmount, shaker.transform.localPosition.y * intensity - yMove * skewAmount / 2, 3.5f);
            Vector3 smoothDampShake = new Vector3(-xMove * skewAmount, -yMove * skewAmount / 2, 3.5f);
            shaker.animation["shake"].speed = frequency;
            // Lerp clamps its factor to 0..1. minIntensity keeps part of the shake even after
            // shakeLife reaches 0.
            cockpitRoot.transform.localPosition = Vector3.Lerp(smoothDampShake, cockpitShake, shakeLife + minIntensity);
            Camera.main.transform.localRotation = Quaternion.Euler(cockpitShake.x * intensity * 35 * (shakeLife + minIntensity) + centerAngle, cockpitShake.y * intensity * 35 * (shakeLife + minIntensity), 0);
            // The collision proxy follows the same blend at ten times the offset, without the
            // minIntensity floor.
            cockpitCollision.transform.localPosition = Vector3.Lerp(smoothDampShake * 10, cockpitShake * 10, shakeLife);

        }
        else {
            Vector3 cockpitShake = new Vector3(shaker.transform.localPosition.x * intensity, shaker.transform.localPosition.y * intensity, 3.5f);
            Vector3 smoothDampShake = new Vector3(0, 0, 3.5f);
            shaker.animation["shake"].speed = frequency;
            cockpitRoot.transform.localPosition = Vector3.Lerp(smoothDampShake, cockpitShake, shakeLife + minIntensity);
            Camera.main.transform.localRotation = Quaternion.Euler(cockpitShake.x * intensity * 35 * (shakeLife + minIntensity) + centerAngle, cockpitShake.y * intensity * 35 * (shakeLife + minIntensity), 0);
            cockpitCollision.transform.localPosition = Vector3.Lerp(smoothDampShake * 10, cockpitShake * 10, shakeLife);

        }

        if (shakeLife > 0f) {
            // Decays at (1 - fadeSpeed) per second. fadeSpeed 0.2 takes a full shake to zero in
            // 1.25 seconds of calls, and the value is clamped at 0.
            shakeLife -= Time.deltaTime * (1 - fadeSpeed);

            if (shakeLife < 0f)
                shakeLife = 0f;
        }
    }

    #endregion
    #region Steering

    /// <summary>
    /// Smooths the cursor into steering, then applies pitch and yaw torque and skews the cockpit
    /// opposite the cursor. Outside orbit mode it refreshes the smoothed values; in orbit mode the
    /// last ones are kept.
    /// </summary>
    void DoMouseLook(Boolean active) {
        #region Mouse Steering

        if (!inOrbitCameraMode) {
            float xMove = Mathf.Clamp(((absoluteMousePosition.x - (Screen.width / 2)) / (Screen.width / 2)), -1.0f, 1.0f);
            float yMove = Mathf.Clamp(((absoluteMousePosition.y - (Screen.height / 2)) / (Screen.height / 2)), -1.0f, 1.0f);
            // The velocity refs are reset on every call, so SmoothDamp carries no velocity between
            // calls and acts as a fixed-rate ease.
            float xRef = 0.0f;
            float yRef = 0.0f;

            this.xMove = Mathf.SmoothDamp(this.xMove, xMove, ref xRef, 0.05f);
            this.yMove = Mathf.SmoothDamp(this.yMove, yMove, ref yRef, 0.05f);
        }

        #endregion

        if (active) {
            #region Mouse Physics

            // Called from FixedUpdate, so deltaTime is the physics step. A cursor above center
            // gives a positive yMove and a torque about -right.
            movementRoot.rigidbody.AddRelativeTorque(-Vector3.right * yMove * pitchSpeed * Time.deltaTime, ForceMode.Impulse);
            movementRoot.rigidbody.AddRelativeTorque(Vector3.up * xMove * yawSpeed * Time.deltaTime, ForceMode.Impulse);
            /////////////////////////////////////////////////////////////////////

            #endregion

            #region Cockpit Bounce

            //Cockpit bounces to player steering/////////////////////////////////////////////////////
            cockpitRoot.transform.localPosition = new Vector3(-xMove * skewAmount, -yMove * skewAmount / 2, 3.5f);
            // The collision proxy moves ten times the cockpit's x offset at depth 35, keeping it
            // in step with the visible cockpit.
            cockpitCollision.transform.localPosition = new Vector3(-xMove * skewAmount * 10, -yMove * skewAmount * 5, 35);

            #endregion

        } else {
            #region Mouse Physics

            //Without mouse input, overides other physics
            movementRoot.rigidbody.AddRelativeTorque(-Vector3.right * 0 * Time.deltaTime, ForceMode.Impulse);
            movementRoot.rigidbody.AddRelativeTorque(Vector3.up * 0 * Time.deltaTime, ForceMode.Impulse);

            #endregion
        }
    }
    /// <summary>
    /// Smooths roll input, or rollRef during a maneuver, with a fresh velocity each call. It then
    /// adds torque about the ship's forward axis scaled by the ship's spin rate.
    /// </summary>
    void DoRoll() {

        //Roll
        float smoothDampRoll = 0; 
        // The roll axis is negated, so a positive axis gives a negative torque about forward.
        if (!inManeuver)
            Roll = Mathf.SmoothDamp(Roll, -cInput.GetAxis("Roll"), ref smoothDampRoll, 0.05f); else
            Roll = Mathf.SmoothDamp(Roll, rollRef, ref smoothDampRoll, 0.05f);
        movementRoot.rigidbody.AddRelativeTorque(Vector3.forward * Roll * rollSpeed * Time.deltaTime, ForceMode.Impulse);
    }

    #endregion
    #region Heads up Display    
    /// <summary>
    /// Places the movement cursor and reticule from the cursor offset halved to -0.5..0.5, fades
    /// the cursor with that offset, and after launch picks the reticule clip for the firing mode.
    /// </summary>
    void DoHUD() {

        //Movement cursor and reticule control - used for computing weapons and vectored fire
        float xMove = Mathf.Clamp(((absoluteMousePosition.x - (Screen.width / 2)) / (Screen.width / 2)), -1.0f, 1.0f) / 2;
        float yMove = Mathf.Clamp(((absoluteMousePosition.y - (Screen.height / 2)) / (Screen.height / 2)), -1.0f, 1.0f) / 2;

        // The cursor moves across a trapezoid: its x range widens or narrows with height. With
        // xMove 0.5, yMove 0.25, top 2 and bottom 1, x = -0.5 * 1.5 = -0.75.
        movementCursor.transform.localPosition = new Vector3(-xMove * (yMove * cursorTopWidth + cursorBottomWidth), -0.01f, yMove * cursorHeight);
        reticule.transform.localPosition = new Vector3(-xMove / 4, yMove / 8, 0);

        //Movement cursor highlight and brighten/////////////////////////////////
        Color movementCursorColor = new Color(1.0f, 1.0f, 1.0f, Mathf.Clamp01(Mathf.PingPong(xMove, 1.0f) + Mathf.PingPong(yMove, 1.0f)) * 0.8f + 0.2f);
        // PingPong treats small negative offsets as positive, so alpha runs from 0.2 at center up
        // toward 1 as |x| + |y| grows.
        movementCursor.renderer.material.color = movementCursorColor;
        ////////////////////////////////////////////////////////////////////////

        //Sophisticated reticule machine

        //Reticule behavior changes with different weapons selected.

        if (!launchObj) {
            //An if statement that controls which animation of the reticule is played, depending on the weapon selected.        
            if (firingMode == 0) {
                reticule.animation.Play("allguns");
            }
            if (firingMode == 1) {
                // Ripple mode names the clip by the one-based gun, so gun index 0 plays "gun1".
                // Group mode 2 plays "group1".
                string gunIndex = "gun" + (currentSequence + 1);
                reticule.animation.Play(gunIndex);
            }
            if (firingMode >= 2) {
                string gunIndex = "group" + (firingMode - 1);
                reticule.animation.Play(gunIndex);
            }
        }
        ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    }
    #endregion

    #region Controls
    // Speed Modifier - Ship Throttle, Afterburners
    void DoThrottle() {

        //Play throttle//////////////////////////////
        if (!launchObj) {
            // Throttle input, afterburner and speed streaks only run after launch. The clamp,
            // smoothing, readouts and forces below run every step, so launch thrust from DoLaunch
            // also moves the ship.
            throttle.animation.Play("value");
            #region After Burner Controls

            // Releasing Throttle opens the double-tap window.
            if (cInput.GetButtonUp("Throttle")) {
                detectDoublePress = Time.time + doublePress;
            }

            //Throttle Forward/Decelerate
            if (cInput.GetButton("Throttle") && !cInput.GetButton("Brake") && !afterburn) {
                // Normal throttle raises the set speed each step. The gauge maps the 0..top
                // fraction onto 0..0.775 of its clip, so 5 of 10 shows 0.3875.
                forwardTopSpeed = shipVar.maxSpeed / speedFactor;
                currentForwardAcceleration += throttleSpeed;
                throttle.animation["value"].normalizedTime = ((currentForwardAcceleration / forwardTopSpeed) * 0.775f);
            }
            if (cInput.GetButton("Brake") && !cInput.GetButton("Throttle")) {
                forwardTopSpeed = shipVar.maxSpeed / speedFactor;
                currentForwardAcceleration -= brakeSpeed;
                throttle.animation["value"].normalizedTime = ((currentForwardAcceleration / forwardTopSpeed) * 0.775f);
            }

            //engage burner - throttle to max and then apply a little more.
            if (cInput.GetButton("Throttle") && Time.time <= detectDoublePress) {

                // Afterburner raises the cap to afterBurnSpeed, accelerates twice as fast and maps
                // speed into the clip's last quarter. Refreshing the deadline each step keeps it
                // engaged while the key is held.
                forwardTopSpeed = shipVar.afterBurnSpeed / speedFactor;
                currentForwardAcceleration += throttleSpeed * 2;
                throttle.animation["value"].normalizedTime = ((currentForwardAcceleration / forwardTopSpeed) * 0.25f) + 0.75f;
                detectDoublePress = Time.time + doublePress;
                if (!afterburn) {
                    StartShake();
                }
                ShakeManager(0.25f, 0.1f, 1f, 0.2f, true);
                afterburn = true;
            }
            else {
                // Without afterburner the normal cap returns. The clamp below then pulls any
                // higher set speed down to it at once.
                forwardTopSpeed = shipVar.maxSpeed / speedFactor;
                afterburn = false;
                throttle.animation["value"].normalizedTime = ((currentForwardAcceleration / forwardTopSpeed) * 0.775f);
            }
            //////////////////////////////////////////////////////////////////////////

            //Speed streaks work//////////////////////////////////////////////////////
            if (!launchObj) {
                speedStreaks.Play();
                speedStreaks.enableEmission = true;
                if (!afterburn) {
                    // Streak color scales with 2 * fraction - 1, so the streaks are invisible
                    // below half throttle. At 75% they get color (0.5, 0.5, 0.5, 0.025).
                    speedStreaks.startColor = new Color(1f, 1f, 1f, 0.05f) * Mathf.Clamp01(((currentForwardAcceleration / forwardTopSpeed) * 2 - 1f));
                    speedStreaks.startSpeed = streakRefSpeed;
                }
                else {
                    speedStreaks.startColor = new Color(1f, 1f, 1f, 0.2f);
                    speedStreaks.startSpeed = streakRefSpeed * 2;
                }

                // Streaks are hidden in orbit view, though the particles keep emitting.
                if (inOrbitCameraMode) {
                    speedStreak.renderer.enabled = false;
                }
                else {
                    speedStreak.renderer.enabled = true;
                }
            }

            #endregion
        }
        ///////////////////////////////////////////

        #region Launchbay Physics and Particles

        if (launchObj && launchObj.animation["launch"].normalizedTime < 0.2) {
            // Early in the bay clip the throttle gauge is held at the start of its init clip.
            throttle.animation.Play("init");
            throttle.animation["init"].normalizedTime = 0.001f;
        }

        #endregion

        #region Physics slipping and sliding

        //Clamp speed////////////////////////////////
        currentForwardAcceleration = Mathf.Clamp(currentForwardAcceleration, 0, forwardTopSpeed);
        /////////////////////////////////////////////

        //Smooth out acceleration along a transition
        float smoothDampMove = 0;
        // The set speed has just been clamped to 0..forwardTopSpeed. actualSpeed eases toward it
        // with a fresh velocity: smoothing time is inertia / 50, or inertia / 120 with
        // afterburner. An inertia of 5 gives 0.1 or about 0.042.
        if (!afterburn) {
            actualSpeed = Mathf.SmoothDamp(actualSpeed, currentForwardAcceleration, ref smoothDampMove, inertialLag / 50);
        }
        else {
            actualSpeed = Mathf.SmoothDamp(actualSpeed, currentForwardAcceleration, ref smoothDampMove, inertialLag / 120);
        }

        #endregion

        #region HUD and SFX Readouts

        // Readouts scale back by speedFactor, so an actualSpeed of 4 reads MPS:60.
        float mpsValue = Mathf.CeilToInt(actualSpeed * speedFactor);
        mps.text = "MPS:" + mpsValue.ToString();
        float setSpeedValue = Mathf.CeilToInt(currentForwardAcceleration * speedFactor);
        setspeed.text = "SET:" + setSpeedValue.ToString();

        // Engine pitch follows the gauge, ranging from 0.5 at empty to 1.5 at the clip's end.
        engineAudio.pitch = (throttle.animation["value"].normalizedTime + 0.5f);

        #endregion

        // Forward thrust acts along the ship's local forward axis. Strafe force acts along the
        // stored world-space directionRef.
        movementRoot.rigidbody.AddRelativeForce(Vector3.forward * actualSpeed * Time.deltaTime * movementPhysXMultiplier, ForceMode.Force);
        movementRoot.rigidbody.AddForce(directionRef * strafeRef * Time.deltaTime * movementPhysXMultiplier, ForceMode.Force);

        // Fuel drops with set speed on each call, not actual speed. A set speed of 10 burns 0.001
        // per physics step.
        actualFuel = actualFuel - (0.0001f * currentForwardAcceleration);
    }
    #endregion

    /// <summary>
    /// After launch, shows remaining fuel as a fraction of the ship's capacity. Early in the bay
    /// clip, the init clip is held at 0.1 instead.
    /// </summary>
    void DoFuel() {


        //Run the fuel

        if (!launchObj) {
            normalizedFuel = actualFuel / shipVar.fuel;
            fuel.animation.Play("value");
            fuel.animation["value"].normalizedTime = normalizedFuel;
        }

        if (launchObj && launchObj.animation["launch"].normalizedTime < 0.2) {
            fuel.animation.Play("init");
            fuel.animation["init"].normalizedTime = 0.1f;
        }
    }
    /// <summary>
    /// Colors the status panel. While the status gauge boots, missile icons light one by one and
    /// gun icons flash active and then off. After launch, gun icons show readiness for the firing
    /// mode and the selected missile icon is highlighted.
    /// </summary>
    void DoStatus() {
        //Generate weapons Display////////
        #region Weapons Display Stuff

        //Common Colors
        //OFF: 0.3 0.05 0 1.0
        //Recharging: 0.65 0.15 0 1.0
        //Current Ready Green: 0.5 1.0 0 1.0
        //Current Recharge Green: 0.025 0.5 0 1.0
        //Active: 1.0 0.3 0 1.0

        float alpha = 1.0f;
        // The panel dims to 0.25 while the status gauge is in the first half of its boot during
        // launch.
        if (status.animation["init"].normalizedTime <= 0.5f && launchObj) {
            alpha = 0.25f;
        }

        float smoothDampAlpha = 0;
        alphaBlend = Mathf.SmoothDamp(alphaBlend, alpha, ref smoothDampAlpha, 0.2f);



        // RGB follow alphaBlend, so the panel dims toward grey. Alpha stays above 1.
        Color statusAlpha = new Color(alphaBlend, alphaBlend, alphaBlend, 3.5f);
        shipStatus.renderer.material.color = statusAlpha;


        Color statusOffColor = new Color(0.3f, 0.05f, 0.00f, 1.00f);
        Color statusRechargingColor = new Color(0.65f, 0.15f, 0.00f, 1.00f);
        Color statusActiveColor = new Color(1.0f, 0.3f, 0, 1.00f);
        Color statusReadyColor = new Color(0.5f, 1.0f, 0, 1.00f);
        Color statusCurrentColor = new Color(0.025f, 0.5f, 0, 1.0f);

        gunMode.renderer.material.color = statusActiveColor;
        missileType.renderer.material.color = statusActiveColor;

        // The icon whose id equals the sweep counter lights inside a 0.01-wide window of the
        // status clip. Each hit moves the window 0.02 later: with cycleStart 0.45, id 0 lights at
        // 0.45 and id 1 at 0.47.
        if (status.animation["init"].normalizedTime >= cycleStart && status.animation["init"].normalizedTime < (cycleStart + 0.01f)) {
            foreach (GameObject disp in weaponDisplay) {
                WeaponDisplayID dispID = (WeaponDisplayID)disp.GetComponent("WeaponDisplayID");
                if (dispID.weaponID == cycleWeaponsInit) {
                    disp.renderer.material.color = statusReadyColor;
                    cycleWeaponsInit++;
                    cycleStart = cycleStart + cycleLength;
                }
            }
        }

        // When the counter reaches one past the icon count, it advances once more. This shifts the
        // id that the next block marks as current.
        if (cycleWeaponsInit == weaponDisplay.Count + 1) {
            cycleWeaponsInit++;
        }

        // Once the window has passed, the most recently lit icon turns the darker current green.
        if (status.animation["init"].normalizedTime > (cycleStart - 0.01f)) {
            foreach (GameObject disp in weaponDisplay) {
                WeaponDisplayID dispID = (WeaponDisplayID)disp.GetComponent("WeaponDisplayID");
                if (dispID.weaponID == (cycleWeaponsInit - 1)) {
                    disp.renderer.material.color = statusCurrentColor;
                }
            }
        }

        // Gun icons show active for one slice of the boot clip, then switch to off for the rest.
        if (status.animation["init"].normalizedTime >= 0.43 && status.animation["init"].normalizedTime < 0.44) {

            foreach (GameObject disp in gunDisplay) {
                disp.renderer.material.color = statusActiveColor;
            }
        }
        else if (status.animation["init"].normalizedTime > 0.44) {
            foreach (GameObject disp in gunDisplay) {
                disp.renderer.material.color = statusOffColor;
            }
        }

        if (!launchObj) {
            if (firingMode == 1) {
                gunMode.text = "RIPPLE";

                int counter = 0;
                float cockpitCooldown = 0;

                foreach (GameObject disp in gunDisplay) {
                    // counter walks gunDisplay and playerGuns in step. The ripple gun shows active
                    // and the others blend from recharging to off.
                    if (counter == currentSequence) {
                        disp.renderer.material.color = statusActiveColor;
                    } else {
                        WeaponController selectedWeapon = (WeaponController)playerGuns[counter].GetComponent("WeaponController");
                        // The blend runs by remaining cooldown over refire rate. A cooldown of 0.1
                        // on a 0.4 refire gives 0.25 of the way toward off.
                        cockpitCooldown = selectedWeapon.cooldown / selectedWeapon.refireRate;
                        Color dispColor = Color.Lerp(statusRechargingColor, statusOffColor, cockpitCooldown);
                        disp.renderer.material.color = dispColor;

                    }


                    if (counter < (gunDisplay.Count - 1)) {
                        counter++;
                    } else {
                        counter = 0;
                    }
                }
            }
            if (firingMode == 0) {
                // With a single gun type, all guns matches the one group, so this mode hands over
                // to ripple.
                if (gunTypeList.Count == 1)
                    firingMode++;
                gunMode.text = "ALL GUNS";
                float cockpitCooldown = 0;

                int counter = 0;
                foreach (GameObject disp in gunDisplay) {
                    WeaponController selectedWeapon = (WeaponController)playerGuns[counter].GetComponent("WeaponController");

                    if (selectedWeapon.cooldown <= 0) {
                        disp.renderer.material.color = statusActiveColor;
                    } else {
                        cockpitCooldown = selectedWeapon.cooldown / selectedWeapon.refireRate;
                        Color dispColor = Color.Lerp(statusRechargingColor, statusOffColor, cockpitCooldown);
                        disp.renderer.material.color = dispColor;
                    }

                    if (counter < (gunDisplay.Count - 1)) {
                        counter++;
                    } else {
                        counter = 0;
                    }
                }

            }
            if (firingMode >= 2) {
                // Group mode shows the group's name and colors every gun by its own cooldown.
                gunMode.text = gunTypeList[(firingMode - 2)].ToString();

                float cockpitCooldown = 0;

                int counter = 0;
                foreach (GameObject disp in gunDisplay) {
                    WeaponController selectedWeapon = (WeaponController)playerGuns[counter].GetComponent("WeaponController");

                    if (selectedWeapon.cooldown <= 0) {
                        disp.renderer.material.color = statusActiveColor;
                    } else {
                        cockpitCooldown = selectedWeapon.cooldown / selectedWeapon.refireRate;
                        Color dispColor = Color.Lerp(statusRechargingColor, statusOffColor, cockpitCooldown);
                        disp.renderer.material.color = dispColor;
                    }

                    if (counter < (gunDisplay.Count - 1)) {
                        counter++;
                    } else {
                        counter = 0;
                    }
                }

            }

            // Shows the selected missile's type name. No match leaves the previous text.
            foreach (GameObject weapon in playerWeapons) {
                WeaponController currentWeap = (WeaponController)weapon.GetComponent("WeaponController");
                if (currentWeap.sequentialNumber == missileSelect) {
                    missileType.text = currentWeap.missileType.ToString();
                }
            }
            // The selected missile icon is ready green, and all others are current green.
            foreach (GameObject disp in weaponDisplay) {
                WeaponDisplayID dispID = (WeaponDisplayID)disp.GetComponent("WeaponDisplayID");
                if (dispID.weaponID == missileSelect) {
                    disp.renderer.material.color = statusReadyColor;
                } else {
                    disp.renderer.material.color = statusCurrentColor;
                }
            }
        }
        #endregion




        ////////////////////////////
    }

    /// <summary>
    /// Moves the root's transform directly, bypassing physics, at forwardTopSpeed times
    /// debugSpeedMultiplier units per second. Throttle/Brake move along forward, roll keys along
    /// right, and cycle keys along up.
    /// </summary>
    void DoDebugMovement() {
        if (cInput.GetKey("Throttle")) {
            movementRoot.transform.position += movementRoot.transform.forward * forwardTopSpeed * debugSpeedMultiplier * Time.deltaTime;
        }
        else if (cInput.GetKey("Brake")) {
            movementRoot.transform.position -= movementRoot.transform.forward * forwardTopSpeed * debugSpeedMultiplier * Time.deltaTime;
        }
        if (cInput.GetKey("Roll Left")) {
            movementRoot.transform.position -= movementRoot.transform.right * forwardTopSpeed * debugSpeedMultiplier * Time.deltaTime;
        }
        else if (cInput.GetKey("Roll Right")) {
            movementRoot.transform.position += movementRoot.transform.right * forwardTopSpeed * debugSpeedMultiplier * Time.deltaTime;
        }
        if (cInput.GetKey("Cycle Missiles")) {
            movementRoot.transform.position -= movementRoot.transform.up * forwardTopSpeed * debugSpeedMultiplier * Time.deltaTime;
        }
        else if (cInput.GetKey("Cycle Guns")) {
            movementRoot.transform.position += movementRoot.transform.up * forwardTopSpeed * debugSpeedMultiplier * Time.deltaTime;
        }
    }

    /// <summary>
    /// Detects double-tapped rolls and plays roll clips on maneuverRef at a speed tied to the
    /// ship's spin rate. It also turns that object's animated position into roll and strafe input
    /// and sets inManeuver while a maneuver clip is running.
    /// </summary>
    void DoManeuver() {

        //Some quickax, quicklateral and sliding maneuvers. All these are controlled by the maneuver reference object.

        float timeCompensator = rollSpeed / 180;
        // The maneuver object's height becomes roll input at 1.5 times its value. Its x becomes
        // strafe scaled by 2.5 times the speed cap.
        rollRef = -maneuverRef.transform.position.y * 1.5f;
        strafeRef = -maneuverRef.transform.position.x * forwardTopSpeed * 2.5f;

        Animation maneuverAnimation = maneuverRef.animation;

        // Releasing a roll key while its axis is still past 0.1 opens that side's double-tap
        // window.
        if (!inManeuver && cInput.GetAxis("Roll") > 0.1f && cInput.GetButtonUp("Roll Right")) {
            detectDoubleRollRPress = Time.time + doublePress;
        }
        if (cInput.GetAxis("Roll") < -0.1f && cInput.GetButtonUp("Roll Left")) {
            detectDoubleRollLPress = Time.time + doublePress;
        }
        if (cInput.GetButtonDown("Roll Right") && Time.time <= detectDoubleRollRPress) {
            maneuverAnimation.Play("rollRight");
            maneuverRef.animation["rollRight"].speed = timeCompensator;
        }
        if (cInput.GetButtonDown("Roll Left") && Time.time <= detectDoubleRollLPress) {
            maneuverAnimation.Play("rollLeft");
            maneuverRef.animation["rollLeft"].speed = timeCompensator;
        }

        // A maneuver lasts while any of these three clips is enabled.
        if (maneuverAnimation.animation["rollRight"].enabled || maneuverAnimation.animation["rollLeft"].enabled || maneuverAnimation.animation["fastBrake"].enabled) {
            inManeuver = true;
        }
        else {
            inManeuver = false;
        }

        // The strafe axis is refreshed only between maneuvers. During one, the cockpit shakes with
        // controls.
        if (!inManeuver) {
            //Reference the direction of the player so he starts forward from the maneuver when the maneuver occurs...
            directionRef = movementRoot.transform.right;
        }
        else {
            StartShake();
            ShakeManager(0.25f, 0.1f, 1f, 0.2f, true);

        }



    }
    /// <summary>
    /// Scrubs shield and armor gauges to their fractions of the ship's maxima; shields use 0..0.75
    /// of the clip, so 50 of 100 shows 0.375. Then recharges the front shield by a sixth of the
    /// ship's recharge rate per second, capped at its maximum.
    /// </summary>
    public void DoShieldRegen() {

        fShield.animation.Play("value");
        rShield.animation.Play("value");

        fShield.animation["value"].normalizedTime = Mathf.Abs((frontShield / shipVar.forwardShield) * 0.75f);
        rShield.animation["value"].normalizedTime = Mathf.Abs((rearShield / shipVar.rearShield) * 0.75f);

        fArmor.animation.Play("value");
        rArmor.animation.Play("value");

        fArmor.animation["value"].normalizedTime = Mathf.Abs(frontArmor / shipVar.frontArmor);
        rArmor.animation["value"].normalizedTime = Mathf.Abs(rearArmor / shipVar.backArmor);

        frontShield += (shipVar.shieldRechargeRate / 6) * Time.deltaTime;
        if (frontShield > shipVar.forwardShield) {
            frontShield = shipVar.forwardShield;
        }
    }
    /// <summary>
    /// Swaps between the cockpit cameras and an orbit camera around the ship. Holding the key, or
    /// being dead, selects orbit view; releasing the key restores the cockpit. While held and
    /// alive, cursor movement orbits the camera.
    /// </summary>
    public void DoOrbitCamera() {
        if (isPlayerDead) {
            // A dead player's orbit camera tracks the ship billboard.
            movementRoot.FindChild("Orbit Camera").transform.LookAt(shipBillboard.transform.position);
        }
        // Being dead re-runs this switch every frame, so the orbit view cannot be left.
        if (cInput.GetKeyDown("Orbit Camera") || isPlayerDead) {
            movementRoot.FindChild("Main Camera").camera.enabled = false;
            movementRoot.FindChild("Main Camera").FindChild("Display Camera").GetChild(0).renderer.enabled = false;
            movementRoot.FindChild("Main Camera").FindChild("Display Camera").GetChild(0).GetChild(0).renderer.enabled = false;
            movementRoot.FindChild("Main Camera").FindChild("Flare Camera").camera.enabled = false;
            transform.FindChild("Cockpit Camera").camera.enabled = false;

            movementRoot.FindChild("Orbit Camera").camera.enabled = true;

            // Camera.main returns the first enabled camera tagged MainCamera. Swapping tags makes
            // the shake and orbit code move the orbit camera instead.
            movementRoot.FindChild("Orbit Camera").tag = "MainCamera";
            movementRoot.FindChild("Main Camera").tag = "Untagged";
            shipBillboard.renderer.enabled = true;
            shipRef.audio.enabled = true;
            inOrbitCameraMode = true;
        }
        else if (cInput.GetKeyUp("Orbit Camera")) {
            movementRoot.FindChild("Main Camera").camera.enabled = true;
            movementRoot.FindChild("Main Camera").FindChild("Display Camera").GetChild(0).renderer.enabled = true;
            movementRoot.FindChild("Main Camera").FindChild("Display Camera").GetChild(0).GetChild(0).renderer.enabled = true;
            movementRoot.FindChild("Main Camera").FindChild("Flare Camera").camera.enabled = true;
            transform.FindChild("Cockpit Camera").camera.enabled = true;

            movementRoot.FindChild("Orbit Camera").camera.enabled = false;

            movementRoot.FindChild("Main Camera").tag = "MainCamera";
            movementRoot.FindChild("Orbit Camera").tag = "Untagged";
            shipBillboard.renderer.enabled = false;
            shipRef.audio.enabled = false;
            // The virtual cursor is recentered when leaving orbit view, so steering does not jump
            // to wherever orbiting left it.
            absoluteMousePosition = new Vector2(Screen.width / 2, Screen.height / 2);
            inOrbitCameraMode = false;
        }
        // Orbits by the cursor's change since the last frame, 0.1 degrees per pixel, about the
        // ship's up and right axes, then aims back at the ship.
        if (inOrbitCameraMode && !isPlayerDead) {
            float xMove = oldMousePosition.x - absoluteMousePosition.x;
            float yMove = oldMousePosition.y - absoluteMousePosition.y;
            Camera.main.transform.RotateAround(movementRoot.transform.position, movementRoot.transform.up, xMove * 0.1f);
            Camera.main.transform.RotateAround(movementRoot.transform.position, movementRoot.transform.right, -yMove * 0.1f);
            Camera.main.transform.LookAt(movementRoot.transform);
            oldMousePosition = absoluteMousePosition;
        }
    }

    //Graphics that are not written at creation

    void DoThrottlestickJoystick() {

        #region Throttlestick Texture Animation
        //Throttle Animation
        throttlestickAnim.SetCurrentFrame((int)((currentForwardAcceleration / forwardTopSpeed) * throttlestickAnim.totalCells));
        #endregion
        #region Joystick Animation
        //Joystick animated texture
        float xMove = (Mathf.Clamp(((absoluteMousePosition.x - (Screen.width / 2)) / (Screen.width / 2)), -1.0f, 1.0f) + 1) / 2;
        // Cursor x maps to 0..1 from left to right. Cursor y maps to 0..1 from top to bottom,
        // because of the negation.
        float yMove = (Mathf.Clamp(((absoluteMousePosition.y - (Screen.height / 2)) / (Screen.height / 2)), -1.0f, 1.0f) * -1 + 1) / 2;

        if (!ControlsOptionsMenu.invertPitch) {
            // The joystick sheet has 7 cells per row: row floor(y * 7) and column floor(x * 6). A
            // centered cursor gives 3 * 7 + 3 = 24. The throttle stick above picks its frame as
            // the speed fraction times totalCells, truncated.
            joystickAnim.SetCurrentFrame((int)(yMove * 7) * 7 + (int)(xMove * 6f));
        } else {
            joystickAnim.SetCurrentFrame((int)(yMove * 7) * 7 + (int)(xMove * 6f));
        }
        #endregion
        #region Joystick Texture Blend

        // The joystick shows its fire texture while the gun trigger is latched.
        if (triggerPulled) {
            joystick.renderer.material.mainTexture = joystickFire;
        }
        else {
            joystick.renderer.material.mainTexture = joystickNormal;
        }
        #endregion
    }

    /// <summary>
    /// Runs per frame: input, intro, weapons, HUD and status. Physics forces are left to
    /// FixedUpdate.
    /// </summary>
    void Update() {

        if (isPlayerDead) {
            DoOrbitCamera();
            return;
        }

        #region Get and track relavent mouse axes

        // The first frame starts the virtual cursor at the real mouse position. Later frames only
        // add input deltas.
        if (firstRun) {
            absoluteMousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            firstRun = false;
        }

        if (!missionManager.isPaused) {

            // The real cursor is locked while unpaused, so steering reads axes instead of the
            // pointer.
            if (!Screen.lockCursor) {
                Screen.lockCursor = true;
            }

            if (ControlsOptionsMenu.aimWithController) {
                // Controller aim places the cursor up to 500 pixels from center. Pitch is flipped
                // unless invertPitch is set.
                absoluteMousePosition.x = Screen.width / 2 + cInput.GetAxis("Joy Yaw") * 500f;
                absoluteMousePosition.y = Screen.height / 2 + cInput.GetAxis("Joy Pitch") * 500f * (ControlsOptionsMenu.invertPitch ? 1 : -1);
            } else {
                // Mouse aim accumulates 15 pixels per unit of axis times sensitivity. The vertical
                // step is scaled by height / width, 0.5625 at 1920x1080.
                absoluteMousePosition.x += cInput.GetAxis("Mouse Yaw") * 15f * ControlsOptionsMenu.mouseSensitivity;
                absoluteMousePosition.y += cInput.GetAxis("Mouse Pitch") * 15f * ControlsOptionsMenu.mouseSensitivity * (ControlsOptionsMenu.invertPitch ? 1 : -1) * ((float)Screen.height / Screen.width);
            }

            #endregion

            #region Launch

            // While the bay exists, the intro either steps forward or, with SkipIntro, is finished
            // in one frame by removing the bay and canopy.
            if (launchObj) {

                if (!SkipIntro) {
                    DoLaunch();
                } else {
                    Destroy(launchObj);
                    Destroy(cockpitCanopy);
                    cockpitGlass.renderer.material.color = new Color(1, 1, 1, 1);
                    cockpitBase.renderer.material.mainTexture = cockpitTextures[7];
                    if (cockpitBackground) {
                        cockpitBackground.renderer.material.mainTexture = cockpitTextures[7];
                    }
                }

            }

            #endregion

            // Weapons, camera switching and shield regeneration start only after the bay is gone
            // and at least 0.21 seconds into the level.
            if (!launchObj && Time.timeSinceLevelLoad > 0.21f) {
                DoWeapons();
                DoOrbitCamera();
                DoShieldRegen();
            }

            #region Do HUD

            DoHUD();
            DoThrottlestickJoystick();

            #endregion
            // During afterburner the ship's throttle keeps its last normal value; only the
            // afterBurn flag changes.
            if (!afterburn) {
                shipVar.throttle = currentForwardAcceleration / forwardTopSpeed;
            }
            shipVar.afterBurn = this.afterburn;
            // Fuel and status run every unpaused frame, including the intro, since they test
            // launchObj themselves.
            DoFuel();
            DoStatus();

        }
    }
    #endregion
    /// <summary>
    /// Runs the physics step. Steering and roll apply only after launch and one second into the
    /// level. Throttle runs every unpaused step, so launch thrust still moves the ship.
    /// </summary>
    void FixedUpdate() {

        if (isPlayerDead) {
            return;
        }

        #region Enable Physics

        if (!missionManager.isPaused) {
            //Player Control
            if (!launchObj && Time.timeSinceLevelLoad > 1f) {
                // Maneuvers run first, so rollRef, strafeRef and directionRef are fresh before
                // DoRoll and DoThrottle read them.
                DoManeuver();
                DoMouseLook(true);
                DoRoll();
                if (ShipPhysics.freezeRotation)
                    ShipPhysics.freezeRotation = false;
            } else {
                // Rotation stays frozen during the intro, so neither torque nor contact can turn
                // the ship inside the bay.
                ShipPhysics.freezeRotation = true;
            }

            //Result - speed
            DoThrottle();
            #endregion
        }
    }
}
