/*
 * Drives the example scene through its jobs, one test each. Every test builds a fresh scene with
 * Scene.Build and advances the engine with Scene.Run for a given number of seconds. It then
 * provokes characters by setting GlobalConstant flags or sending trigger and collision messages,
 * and asserts on hp, animator flags, agent state and counts of clones. The helpers Blow, RunOver
 * and Kills are also used by RuleTests through a static import.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// The engine, the scene and GlobalConstant are static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test for each job of the scripts, on the scene that the example builds.</summary>
public class JobTests
{
    /// <summary>
    /// Sets isAttack before sending the trigger message; RuleTests shows the same message without
    /// it leaves hp at 100. One blow takes 25 hp, so 100 becomes 75.
    /// </summary>
    internal static void Blow(AICharacterControl person, Scene scene)
    {
        GlobalConstant.isAttack = true;
        person.gameObject.SendMessage("OnTriggerEnter", scene.fist);
    }

    /// <summary>
    /// The car's velocity is set before the collision message so that the impact speed is in place
    /// when the character handles it; the tests expect a speed of 5 to kill and 4 to do nothing.
    /// </summary>
    internal static void RunOver(AICharacterControl person, Scene scene, float speed)
    {
        scene.car.GetComponent<Rigidbody>().velocity = new Vector3(speed, 0, 0);
        person.gameObject.SendMessage("OnCollisionEnter", new Collision(scene.car));
    }

    /// <summary>
    /// If the key is absent, TryGetValue sets kills to 0, so callers compare counts before and
    /// after an action rather than against a fixed number.
    /// </summary>
    internal static int Kills()
    {
        int kills;
        AchievementUpdater.Instance.counts.TryGetValue("KILL 100 PEOPLE", out kills);
        return kills;
    }

    [Fact]
    public void Wander_WalksToRandomPointsWhileStaticPoliceWaits()
    {
        Scene scene = Scene.Build();
        // A very high agent speed makes a single 0.1 second step move the runner far enough to
        // measure.
        scene.runner.GetComponent<NavMeshAgent>().speed = 10000;
        Scene.Run(0.1f);
        Vector3 first = scene.runner.transform.position;
        Scene.Run(0.1f);

        // The runner must have left (-20,0,0) and kept moving between the two samples, while the
        // static police officer is still at (30,0,30) three seconds later.
        Assert.NotEqual(new Vector3(-20, 0, 0), first);
        Assert.NotEqual(first, scene.runner.transform.position);
        Scene.Run(3);
        Assert.Equal(new Vector3(30, 0, 30), scene.policeManStatic.transform.position);
    }

    [Fact]
    public void Blow_HurtsAndEachTypeReacts()
    {
        Scene scene = Scene.Build();
        // The test advances one short step after building the scene before touching any character.
        Scene.Run(0.1f);
        foreach (AICharacterControl person in new[] { scene.fighter, scene.runner, scene.shooter, scene.policeMan })
        {
            Blow(person, scene);
            // Each of the four character types goes from 100 to 75 hp after one blow.
            Assert.Equal(75, Scene.Hp(person));
        }

        // Each type reacts differently: the fighter draws its weapon and sets isAttack, the runner
        // speeds up to 7 with isRun, and both gunmen set isShooter with a remaining distance of 0.
        Assert.True(scene.fighter.WeaponObj.activeSelf);
        Assert.True(Scene.Flag(scene.fighter, "isAttack"));
        Assert.Equal(7, scene.runner.agent.speed);
        Assert.True(Scene.Flag(scene.runner, "isRun"));
        foreach (AICharacterControl gunman in new[] { scene.shooter, scene.policeMan })
        {
            Assert.Equal(0, gunman.agent.remainingDistance);
            Assert.True(Scene.Flag(gunman, "isShooter"));
        }
    }

    [Fact]
    public void MeleeKill_ClearsTheFightFlagsAndKills()
    {
        Scene scene = Scene.Build();
        Scene.Run(0.1f);
        // Starting at 50 hp, the first hit leaves 25 and the fighter survives; the second hit
        // below is lethal.
        scene.fighter.GetComponent<StatusInGame>().hp = 50;
        GlobalConstant.isAttack = GlobalConstant.isEnemyFight = true;
        scene.fighter.gameObject.SendMessage("OnCollisionEnter", new Collision(scene.fist));
        Scene.Run(0.1f);
        Assert.Equal(25, Scene.Hp(scene.fighter));
        Assert.True(scene.fighter);

        // The lethal hit clears both global fight flags at once, but the object only counts as
        // destroyed after the next step, so the Unity null check on the fighter comes after Run.
        scene.fighter.gameObject.SendMessage("OnCollisionEnter", new Collision(scene.fist));
        Assert.False(GlobalConstant.isAttack);
        Assert.False(GlobalConstant.isEnemyFight);
        Scene.Run(0.1f);
        Assert.False(scene.fighter);
    }

    [Fact]
    public void RunOver_ByThePlayerBleedsAlertsPoliceAndCountsAKill()
    {
        Scene scene = Scene.Build();
        Scene.Run(0.1f);
        // Takes a kill count before the run-over so that the assert below checks for exactly one
        // more.
        int kills = Kills();
        RunOver(scene.runner, scene, 5);

        // At speed 5 the runner drops to 0 hp and one blood clone appears; the object still exists
        // until the next step.
        Assert.Equal(0, Scene.Hp(scene.runner));
        Assert.Equal(1, Scene.Count("Blood(Clone)"));
        Assert.True(GlobalConstant.policeManActive);
        Assert.Equal(kills + 1, Kills());
        Assert.True(scene.runner);
        Scene.Run(0.1f);
        Assert.False(scene.runner);
    }

    [Fact]
    public void Death_LeavesARagdollAMoneyBagAndRemovesTheBodyAfter10Seconds()
    {
        Scene scene = Scene.Build();
        Scene.Run(0.1f);
        AICharacterControl shooter = scene.shooter;
        GameObject body = shooter.gameObject;
        // The weapon is switched on so the test can see death hide it, and 25 hp makes one fist
        // hit lethal.
        shooter.WeaponObj.SetActive(true);
        shooter.GetComponent<StatusInGame>().hp = 25;
        GlobalConstant.isAttack = true;
        body.SendMessage("OnCollisionEnter", new Collision(scene.fist));
        Scene.Run(0.1f);

        // Death removes AICharacterControl and launches forcePoint at 300 to two decimals with
        // Animator and ThirdPersonCharacter off. It also stops the agent, enables the root
        // collider and plays the first death clip.
        Assert.Null(body.GetComponent<AICharacterControl>());
        Assert.False(shooter.WeaponObj.activeSelf);
        Assert.Equal(300, shooter.forcePoint.velocity.magnitude, 2);
        Assert.False(body.GetComponent<Animator>().enabled);
        Assert.False(body.GetComponent<ThirdPersonCharacter>().enabled);
        Assert.True(shooter.agent.isStopped);
        Assert.False(shooter.forcePoint.isKinematic);
        Assert.True(shooter.playerRoot.GetComponent<Collider>().enabled);
        Assert.Same(shooter.deathSoundClips[0], shooter.audioSource.clip);
        Assert.True(shooter.audioSource.isPlaying);
        Assert.Equal(1, Scene.Count("MoneyBag(Clone)"));
        // Death happens in the 0.1 second step, so the body is 9.9 seconds old here and still
        // present; 0.2 seconds later, at 10.1, it is gone while the money bag remains.
        Scene.Run(9.8f);
        Assert.True(body);
        Scene.Run(0.2f);
        Assert.False(body);
        Assert.Equal(1, Scene.Count("MoneyBag(Clone)"));
    }

    [Fact]
    public void ChaseAndFight_UntilGameOver()
    {
        Scene scene = Scene.Build();
        Scene.Run(0.1f);
        foreach (AICharacterControl person in new[] { scene.fighter, scene.shooter, scene.policeMan })
        {
            Blow(person, scene);
        }
        Scene.Run(0.1f);
        // The chasing fighter must aim its agent at the player and face the player, checked
        // through the y and w rotation parts to three decimals.
        Quaternion look = Quaternion.LookRotation(scene.player.transform.position - scene.fighter.transform.position);
        Assert.Equal(scene.Distance(scene.fighter), scene.fighter.agent.remainingDistance, 3);
        Assert.Equal(look.y, scene.fighter.transform.rotation.y, 3);
        Assert.Equal(look.w, scene.fighter.transform.rotation.w, 3);

        // After 6 seconds the police officer is 2 to 14 units from the player, shooting sound is
        // playing and bullets exist; game over must clear every bullet within 2.1 seconds.
        Scene.Run(6);
        Assert.InRange(scene.Distance(scene.policeMan), 2, 14);
        Assert.True(scene.policeMan.audioSource.isPlaying);
        Assert.NotEqual(0, Scene.Count("Bullet(Clone)"));
        GlobalConstant.isGameOver = true;
        Scene.Run(2.1f);
        Assert.Equal(0, Scene.Count("Bullet(Clone)"));
        Assert.True(Scene.Flag(scene.shooter, "onGameOver"));
        Assert.True(Scene.Flag(scene.policeMan, "onGameOver"));
    }

    [Fact]
    public void StaticPolice_WakesOnTheAlarmChasesAndFires()
    {
        Scene scene = Scene.Build();
        Scene.Run(0.1f);
        // Raising activeEnemy wakes the static officer, which then runs at speed 6 straight toward
        // the player.
        scene.policeManStatic.activeEnemy = true;
        Scene.Run(0.1f);
        Assert.Equal(6, scene.policeManStatic.agent.speed);
        Assert.Equal(scene.Distance(scene.policeManStatic), scene.policeManStatic.agent.remainingDistance, 3);

        Scene.Run(5);
        Assert.InRange(scene.Distance(scene.policeManStatic), 2, 14);
        Assert.True(scene.policeManStatic.audioSource.isPlaying);
        Assert.True(scene.policeManStatic.WeaponObj.activeSelf);
        Assert.NotEqual(0, Scene.Count("Bullet(Clone)"));
    }

    [Fact]
    public void Gunfire_RunnersFleeAndGunmenAttack()
    {
        Scene scene = Scene.Build();
        Scene.Run(0.1f);
        foreach (AICharacterControl person in new[] { scene.fighter, scene.runner, scene.shooter, scene.policeMan })
        {
            person.RunOnFire();
        }

        // Under gunfire the fighter flees like the runner at speed 6, while both gunmen head for
        // the player after a step.
        foreach (AICharacterControl runner in new[] { scene.fighter, scene.runner })
        {
            Assert.True(Scene.Flag(runner, "RunOnfire"));
            Assert.Equal(6, runner.agent.speed);
        }
        foreach (AICharacterControl gunman in new[] { scene.shooter, scene.policeMan })
        {
            Assert.True(Scene.Flag(gunman, "isShooter"));
            Scene.Run(0.1f);
            Assert.Equal(scene.Distance(gunman), gunman.agent.remainingDistance, 3);
        }
    }

    [Fact]
    public void EndCamera_HandsBackToTheMainCameraAfter3Seconds()
    {
        Scene scene = Scene.Build();
        // Activating the end camera shows camera1 and disables the main camera; after 3 seconds
        // the main camera is back and both end cameras are off.
        scene.endCamera.gameObject.SetActive(true);
        Scene.Run(0.1f);
        Assert.True(scene.endCamera.camera1.activeSelf);
        Assert.False(scene.endCamera.megaRampFinished.mainCamera.enabled);

        Scene.Run(3);
        Assert.True(scene.endCamera.megaRampFinished.mainCamera.enabled);
        Assert.False(scene.endCamera.camera1.activeSelf);
        Assert.False(scene.endCamera.camera2.activeSelf);
    }
}
