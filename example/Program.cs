/*
 * Runs the characters through a fixed series of events and prints what each one leaves behind.
 * Main alternates between acting on the scene by hand and stepping the clock with Scene.Run. It
 * acts through fist messages, GlobalConstant flags, RunOnFire, activeEnemy, moving the player and
 * activating the end cameras. It then reads hp, Animator flags, agent speed and distances back
 * through Scene's helpers. All stages share one world and the static flags, so each starts from
 * what earlier ones left.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Does the engine's part: builds the scene, steps it through each job, and does what the
/// player's fists and gun, physics, the police alarm and game over would do.
/// </summary>
class Program
{
    static void Main()
    {
        // Build starts with Engine.Reset and cleared GlobalConstant flags, so the clock starts at
        // 0 and Random draws the same numbers on every run.
        Scene scene = Scene.Build();
        AICharacterControl[] people = { scene.fighter, scene.runner, scene.shooter, scene.policeMan, scene.policeManStatic };
        Vector3[] start = people.Select(p => p.transform.position).ToArray();
        // 30 steps of 0.1 s with no input from Main, so any change printed next comes from the
        // characters' own scripts.
        Scene.Run(3);
        for (int i = 0; i < people.Length; i++)
        {
            Console.WriteLine("Wander: {0} from {1} to {2}", people[i].charaterAction, start[i], people[i].transform.position);
        }

        // SendMessage calls OnTriggerEnter on each script of the Fighter with the fist collider,
        // as a trigger touch would; isAttack is still false from Build.
        scene.fighter.gameObject.SendMessage("OnTriggerEnter", scene.fist);
        Console.WriteLine("Blow with isAttack off: Fighter hp {0}", Scene.Hp(scene.fighter));
        GlobalConstant.isAttack = true;
        // Take(4) leaves out policeManStatic, the last entry of people, whose agent Build switched
        // off.
        foreach (AICharacterControl person in people.Take(4))
        {
            person.gameObject.SendMessage("OnTriggerEnter", scene.fist);
            Console.WriteLine("Blow: {0} hp {1}, isAttack {2}, isRun {3}, isShooter {4}, weapon shown {5}, speed {6}, path left {7:F1}",
                person.charaterAction, Scene.Hp(person), Scene.Flag(person, "isAttack"), Scene.Flag(person, "isRun"), Scene.Flag(person, "isShooter"),
                person.WeaponObj.activeSelf, person.agent.speed, person.agent.remainingDistance);
        }

        // The blows landed at 3 s and 60 more steps bring the clock to 9 s; the player is still at
        // the origin, so distances are measured from there.
        Scene.Run(6);
        Console.WriteLine("Chase: Fighter {0:F1} from the player, walkInAttack {1}; Shooter {2:F1} and PoliceMan {3:F1} from the player, {4} projectiles in flight, hands-up sound {5}",
            scene.Distance(scene.fighter), Scene.Flag(scene.fighter, "walkInAttack"),
            scene.Distance(scene.shooter), scene.Distance(scene.policeMan), Scene.Count("Bullet(Clone)"),
            scene.policeMan.audioSource.isPlaying);
        Scene.Run(2);
        Console.WriteLine("8 s after the blow: Fighter weapon shown {0}, isAttack {1}, speed {2}",
            scene.fighter.WeaponObj.activeSelf, Scene.Flag(scene.fighter, "isAttack"), scene.fighter.agent.speed);

        scene.player.transform.position = scene.shooter.transform.position + new Vector3(1, 0, 0);
        Scene.Run(0.1f);
        Console.WriteLine("Player within 2 units of the Shooter: StartFight {0}, weapon shown {1}, isEnemyFight {2}",
            Scene.Flag(scene.shooter, "StartFight"), scene.shooter.WeaponObj.activeSelf, GlobalConstant.isEnemyFight);

        foreach (AICharacterControl person in people)
        {
            person.RunOnFire();
            Console.WriteLine("Gunfire: {0} RunOnfire {1}, isShooter {2}, speed {3}", person.charaterAction,
                Scene.Flag(person, "RunOnfire"), Scene.Flag(person, "isShooter"), person.agent.speed);
        }

        // activeEnemy is set by hand on the character whose NavMeshAgent Build disabled; the step
        // after it lets its scripts respond.
        scene.policeManStatic.activeEnemy = true;
        Scene.Run(0.1f);
        Console.WriteLine("Alarm: static police speed {0}, weapon shown {1}, {2:F1} from the player", scene.policeManStatic.agent.speed,
            scene.policeManStatic.WeaponObj.activeSelf, scene.Distance(scene.policeManStatic));
        Scene.Run(6);
        Console.WriteLine("Static police {0:F1} from the player, hands-up sound {1}, weaponOn {2}, StartFight {3}",
            scene.Distance(scene.policeManStatic), scene.policeManStatic.audioSource.isPlaying,
            Scene.Flag(scene.policeManStatic, "weaponOn"), Scene.Flag(scene.policeManStatic, "StartFight"));

        // Nothing moves the car: the velocity is only stored, and a collision handler reaches it
        // through Collision.rigidbody, which looks this Rigidbody up from the car's collider.
        Rigidbody car = scene.car.GetComponent<Rigidbody>();
        car.velocity = new Vector3(4, 0, 0);
        scene.runner.gameObject.SendMessage("OnCollisionEnter", new Collision(scene.car));
        Console.WriteLine("Car at speed 4 into the Runner: hp {0}", Scene.Hp(scene.runner));
        car.velocity = new Vector3(12, 0, 0);
        scene.runner.gameObject.SendMessage("OnCollisionEnter", new Collision(scene.car));
        Console.WriteLine("Car at speed 12 into the Runner: hp {0}, blood {1}, policeManActive {2}, KILL 100 PEOPLE {3}", Scene.Hp(scene.runner),
            Scene.Count("Blood(Clone)"), GlobalConstant.policeManActive, AchievementUpdater.Instance.counts["KILL 100 PEOPLE"]);
        // Destroy takes effect only at the end of a step, so a removed script or a spawned money
        // bag shows only after this one.
        Scene.Run(0.1f);
        Console.WriteLine("Next step: Runner's script {0}, money bags {1}", Script(scene.runner), Scene.Count("MoneyBag(Clone)"));

        // isAttack and isEnemyFight are set again before every blow, so each blow meets the same
        // flags even if the previous one cleared them; the loop ends once hp is 0 or less.
        while (Scene.Hp(scene.fighter) > 0)
        {
            GlobalConstant.isAttack = true;
            GlobalConstant.isEnemyFight = true;
            scene.fighter.gameObject.SendMessage("OnCollisionEnter", new Collision(scene.fist));
            Console.WriteLine("Blow into the Fighter: hp {0}, isAttack {1}, isEnemyFight {2}", Scene.Hp(scene.fighter), GlobalConstant.isAttack, GlobalConstant.isEnemyFight);
        }
        Scene.Run(0.1f);
        // Kept so the body can be checked later; a destroyed GameObject converts to false although
        // this reference is still held.
        GameObject body = scene.fighter.gameObject;
        Console.WriteLine("Death: script {0}, weapon shown {1}, push {2}, animator on {3}, controller on {4}, agent stopped {5}",
            Script(scene.fighter), scene.fighter.WeaponObj.activeSelf,
            scene.fighter.forcePoint.velocity, body.GetComponent<Animator>().enabled, scene.fighter.character.enabled, scene.fighter.agent.isStopped);
        Console.WriteLine("Ragdoll kinematic {0}, collider on {1}, sound {2} playing {3}, money bags {4}",
            scene.fighter.forcePoint.isKinematic, scene.fighter.playerRoot.GetComponent<Collider>().enabled,
            scene.fighter.audioSource.clip.name, scene.fighter.audioSource.isPlaying, Scene.Count("MoneyBag(Clone)"));
        Scene.Run(10);
        Console.WriteLine("10 s later: body there {0}, money bags {1}", (bool)body, Scene.Count("MoneyBag(Clone)"));

        // A static flag seen by every script; the step after it lets each Update read it.
        GlobalConstant.isGameOver = true;
        Scene.Run(0.1f);
        Vector3 caught = scene.policeManStatic.transform.position;
        scene.player.transform.position = new Vector3(-80, 0, -80);
        Scene.Run(3);
        Console.WriteLine("Game over: Shooter onGameOver {0}, PoliceMan onGameOver {1}", Scene.Flag(scene.shooter, "onGameOver"),
            Scene.Flag(scene.policeMan, "onGameOver"));
        Console.WriteLine("Game over: static police onGameOver {0}, walked from {1} to {2}, the player now at {3}",
            Scene.Flag(scene.policeManStatic, "onGameOver"), caught, scene.policeManStatic.transform.position, scene.player.transform.position);

        // Build left this object inactive, so Engine.Step has run none of EndCamera's Start or
        // Update until now.
        scene.endCamera.gameObject.SetActive(true);
        Scene.Run(0.1f);
        Console.WriteLine("End cameras: camera1 {0}, camera2 {1}, main camera {2}", scene.endCamera.camera1.activeSelf,
            scene.endCamera.camera2.activeSelf, scene.endCamera.megaRampFinished.mainCamera.enabled);
        Scene.Run(3);
        Console.WriteLine("3 s later: camera1 {0}, camera2 {1}, main camera {2}", scene.endCamera.camera1.activeSelf,
            scene.endCamera.camera2.activeSelf, scene.endCamera.megaRampFinished.mainCamera.enabled);
    }

    /// <summary>
    /// Object's bool conversion is false once the engine has destroyed the component, so this tells
    /// whether the script was removed from its body.
    /// </summary>
    static string Script(AICharacterControl person)
    {
        return person ? "running" : "removed";
    }
}
