/*
 * Builds a fresh world after clearing the engine and GlobalConstant, and keeps handles to the
 * player with its trigger fist, one character of each of five kinds, the car and the end cameras.
 * Character gives every body the same parts and wires them into AICharacterControl. The static
 * helpers step the clock in fixed 0.1 s steps and read state back by object name, StatusInGame hp
 * and Animator bools.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using HWRWeaponSystem;

/// <summary>
/// Builds in code what the scene and the prefabs hold: the player with a fist, the game
/// controller, the weapon system, one character of each kind, the player's car and the cameras
/// at the end of the mega ramp.
/// </summary>
public class Scene
{
    public const float StepSeconds = 0.1f;
    public GameObject player;
    public Collider fist;
    public AICharacterControl fighter, runner, shooter, policeMan, policeManStatic;
    public Collider car;
    public EndCamera endCamera;
    /// <summary>
    /// Templates for money bags, blood and bullets; their copies get a (Clone) suffix, which is how
    /// Count tells them from these.
    /// </summary>
    GameObject moneyBag, blood, bullet;

    public static Scene Build()
    {
        // Engine.Reset destroys every object, drops pending coroutines and Invokes and sets
        // Time.time back to 0, so Build can start another run.
        Engine.Reset();
        // GlobalConstant's flags are static and survive Engine.Reset, so they are cleared here.
        GlobalConstant.isGameOver = GlobalConstant.isGameSuccess = GlobalConstant.isAttack = false;
        GlobalConstant.isEnemyFight = GlobalConstant.policeManActive = GlobalConstant.isOnVehicle = false;
        Scene scene = new Scene();
        scene.player = new GameObject("Player");
        GameObject fist = new GameObject("Fist");
        fist.tag = "fightingOrgan";
        fist.transform.parent = scene.player.transform;
        scene.fist = fist.AddComponent<Collider>();
        scene.fist.isTrigger = true;
        // GameController.Awake runs inside AddComponent, so Instance points at this controller
        // before MainPlayer is set.
        new GameObject("GameController").AddComponent<GameController>().MainPlayer = scene.player.transform;
        new GameObject("WeaponSystem").AddComponent<WeaponSystem>();

        scene.moneyBag = new GameObject("MoneyBag");
        scene.blood = new GameObject("Blood");
        scene.bullet = new GameObject("Bullet");
        // Spread from 20 to about 42.4 units from the player at the origin; (30, 0, 30) is the
        // farthest, at the square root of 1800.
        scene.fighter = scene.Character(AICharacterControl.CharacterAction.Fighter, new Vector3(20, 0, 0));
        scene.runner = scene.Character(AICharacterControl.CharacterAction.Runner, new Vector3(-20, 0, 0));
        scene.shooter = scene.Character(AICharacterControl.CharacterAction.Shooter, new Vector3(0, 0, 30));
        scene.policeMan = scene.Character(AICharacterControl.CharacterAction.PoliceMan, new Vector3(0, 0, -30));
        scene.policeManStatic = scene.Character(AICharacterControl.CharacterAction.PoliceManStatic, new Vector3(30, 0, 30));

        GameObject car = new GameObject("Car");
        car.tag = "Vehicle";
        car.AddComponent<Rigidbody>();
        scene.car = car.AddComponent<Collider>();
        car.AddComponent<AIVehicle>().vehicleStatus = VehicleStatus.Player;

        // Turned on when the player finishes the ramp.
        GameObject cameras = new GameObject("EndCamera");
        // Inactive, so Engine.Step runs no Start or Update of EndCamera until Program activates
        // it; its Awake still runs when added.
        cameras.SetActive(false);
        scene.endCamera = cameras.AddComponent<EndCamera>();
        scene.endCamera.camera1 = new GameObject("Camera1");
        scene.endCamera.camera1.SetActive(false);
        scene.endCamera.camera2 = new GameObject("Camera2");
        scene.endCamera.megaRampFinished = new GameObject("MegaRampFinishedPoint").AddComponent<MegaRampFinishedPoint>();
        scene.endCamera.megaRampFinished.mainCamera = new GameObject("MainCamera").AddComponent<Camera>();
        scene.endCamera.megaRampFinished.mainCamera.enabled = false;
        return scene;
    }

    /// <summary>
    /// AICharacterControl is added before its fields are set, so its Awake sees them unset, while
    /// its Start, on the first Engine.Step, sees them all.
    /// </summary>
    AICharacterControl Character(AICharacterControl.CharacterAction action, Vector3 position)
    {
        GameObject body = new GameObject(action.ToString());
        body.transform.position = position;
        GameObject hips = new GameObject("Hips");
        hips.transform.parent = body.transform;
        Rigidbody limb = hips.AddComponent<Rigidbody>();
        // The limb is kinematic with its collider off, and AddForce leaves a kinematic Rigidbody
        // unchanged, so forcePoint takes no push until something turns kinematic off.
        limb.isKinematic = true;
        hips.AddComponent<Collider>().enabled = false;
        GameObject gun = new GameObject("Gun");
        gun.transform.parent = body.transform;
        gun.SetActive(false);
        body.AddComponent<Animator>();
        body.AddComponent<Rigidbody>();
        body.AddComponent<Collider>();
        WeaponController weapon = body.AddComponent<WeaponController>();
        weapon.projectiles = new[] { bullet };

        AICharacterControl ai = body.AddComponent<AICharacterControl>();
        ai.charaterAction = action;
        ai.playerRoot = hips.transform;
        ai.forcePoint = limb;
        ai.WeaponObj = gun;
        ai.weapon = weapon;
        ai.moneyBag = moneyBag;
        ai.blood = blood;
        ai.audioSource = body.AddComponent<AudioSource>();
        ai.deathSoundClips = new[] { new AudioClip { name = "Scream" } };
        // Gunmen and police stop 14 units off, as ResetStopingDistance sets; a Fighter within reach.
        if (action == AICharacterControl.CharacterAction.Fighter) ai.GetComponent<NavMeshAgent>().stoppingDistance = 1.5f;
        else if (action != AICharacterControl.CharacterAction.Runner) ai.GetComponent<NavMeshAgent>().stoppingDistance = 14;
        // Static police stand with the agent off until the alarm wakes them.
        if (action == AICharacterControl.CharacterAction.PoliceManStatic) ai.GetComponent<NavMeshAgent>().enabled = false;
        return ai;
    }

    public static void Run(float seconds)
    {
        // Only whole steps run, Math.Round(seconds / 0.1) of them, so Run(6) is 60 steps and
        // Run(0.25f) is 2.
        for (int i = 0; i < Math.Round(seconds / StepSeconds); i++)
        {
            Engine.Step(StepSeconds);
        }
    }

    public static int Count(string name)
    {
        // Searches every object the engine still holds, active or not; destroyed objects are
        // already gone from that list.
        return Engine.Objects.Count(o => o.name == name);
    }

    public static int Hp(AICharacterControl person)
    {
        return person.GetComponent<StatusInGame>().hp;
    }

    public static bool Flag(AICharacterControl person, string name)
    {
        // GetBool gives false for a name never set, so an unset flag prints False.
        return person.GetComponent<Animator>().GetBool(name);
    }

    public float Distance(AICharacterControl person)
    {
        return Vector3.Distance(person.transform.position, player.transform.position);
    }
}
