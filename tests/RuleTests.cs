/*
 * Checks the conditions the behaviours in JobTests depend on. These are the thresholds and flags
 * that block damage, alerts or reactions, one money bag per death, timing limits, and the distance
 * that switches gunmen from firing to melee. The tests follow the same build, run, provoke and
 * assert pattern.
 */
using UnityEngine;
using Xunit;
using static JobTests;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void Harmless_BlowWithoutAttackSlowCarAndOtherDriversAlertNoPolice()
    {
        Scene scene = Scene.Build();
        Scene.Run(0.1f);
        // Without isAttack set, the trigger message does no damage and draws no weapon.
        scene.fighter.gameObject.SendMessage("OnTriggerEnter", scene.fist);
        Assert.Equal(100, Scene.Hp(scene.fighter));
        Assert.False(scene.fighter.WeaponObj.activeSelf);

        // Speed 4 is below the lethal speed of 5, so there is no damage and no blood.
        RunOver(scene.runner, scene, 4);
        Assert.Equal(100, Scene.Hp(scene.runner));
        Assert.Equal(0, Scene.Count("Blood(Clone)"));

        int kills = Kills();
        // With vehicleStatus set to Empty, a lethal run-over still kills but raises no police
        // alarm and adds no kill.
        scene.car.GetComponent<AIVehicle>().vehicleStatus = VehicleStatus.Empty;
        RunOver(scene.runner, scene, 5);
        Assert.Equal(0, Scene.Hp(scene.runner));
        Assert.False(GlobalConstant.policeManActive);
        Assert.Equal(kills, Kills());
    }

    [Fact]
    public void Death_SpawnsOneMoneyBagEach()
    {
        Scene scene = Scene.Build();
        Scene.Run(0.1f);
        // The runner at 0 hp dies without being hit and the fighter dies from one hit, giving one
        // money bag for each death.
        scene.runner.GetComponent<StatusInGame>().hp = 0;
        scene.fighter.GetComponent<StatusInGame>().hp = 25;
        GlobalConstant.isAttack = true;
        scene.fighter.gameObject.SendMessage("OnCollisionEnter", new Collision(scene.fist));
        Scene.Run(1);
        Assert.Equal(2, Scene.Count("MoneyBag(Clone)"));
    }

    [Fact]
    public void Fighter_WandersAgain8SecondsAfterABlowNotBefore()
    {
        Scene scene = Scene.Build();
        Scene.Run(0.1f);
        Blow(scene.fighter, scene);
        // At 7.9 seconds after the blow the fighter is still armed; at 8.0 it has put the weapon
        // away and resumed wandering at speed 7.
        Scene.Run(7.9f);
        Assert.True(scene.fighter.WeaponObj.activeSelf);
        Assert.True(Scene.Flag(scene.fighter, "isAttack"));

        Scene.Run(0.1f);
        Assert.False(scene.fighter.WeaponObj.activeSelf);
        Assert.False(Scene.Flag(scene.fighter, "isAttack"));
        Assert.Equal(7, scene.fighter.agent.speed);
        // A new wander target means the agent's remaining distance no longer matches the distance
        // to the player.
        Assert.NotEqual(scene.Distance(scene.fighter), scene.fighter.agent.remainingDistance, 1);
    }

    [Fact]
    public void Gunfire_IgnoredByTheDeadByShootersOncePoliceAreActiveAndOnAVehicle()
    {
        Scene scene = Scene.Build();
        Scene.Run(0.1f);
        // The police officer dies during the next step, before policeManActive and isOnVehicle are
        // set; afterwards no character reacts to gunfire and each keeps speed 3.5.
        scene.policeMan.GetComponent<StatusInGame>().hp = 0;
        Scene.Run(0.1f);
        GlobalConstant.policeManActive = true;
        GlobalConstant.isOnVehicle = true;
        foreach (AICharacterControl person in new[] { scene.fighter, scene.runner, scene.shooter, scene.policeMan })
        {
            person.RunOnFire();
            Assert.False(Scene.Flag(person, "isShooter"));
            Assert.False(Scene.Flag(person, "RunOnfire"));
            Assert.Equal(3.5f, person.agent.speed);
        }
        Assert.NotEqual(0, scene.shooter.agent.remainingDistance);
    }

    [Fact]
    public void Gunmen_FireBeyond2UnitsAndFightWithin2()
    {
        Scene scene = Scene.Build();
        Scene.Run(0.1f);
        foreach (AICharacterControl gunman in new[] { scene.shooter, scene.policeMan })
        {
            Blow(gunman, scene);
            Scene.Run(6);
            Assert.True(Scene.Flag(gunman, "weaponOn"));
            Assert.False(Scene.Flag(gunman, "StartFight"));
            Assert.True(gunman.WeaponObj.activeSelf);

            // The 6 seconds of chasing leave the gunman firing from more than 2 units away;
            // placing the player 1 unit away switches it to melee, hides the weapon and sets
            // isEnemyFight.
            scene.player.transform.position = gunman.transform.position + new Vector3(1, 0, 0);
            Scene.Run(0.1f);
            Assert.True(Scene.Flag(gunman, "StartFight"));
            Assert.False(gunman.WeaponObj.activeSelf);
            Assert.True(GlobalConstant.isEnemyFight);
        }
    }

    [Fact]
    public void StaticPolice_WaitForTheAlarmAndStopChasingAtGameOver()
    {
        Scene scene = Scene.Build();
        // Without the alarm the static officer stays put and fires nothing for 3 seconds.
        Scene.Run(3);
        Assert.Equal(new Vector3(30, 0, 30), scene.policeManStatic.transform.position);
        Assert.Equal(0, Scene.Count("Bullet(Clone)"));

        scene.policeManStatic.activeEnemy = true;
        Scene.Run(5);
        GlobalConstant.isGameOver = true;
        Scene.Run(0.1f);
        // Moving the player far away after game over shows that the officer stops following, since
        // its remaining distance no longer matches the distance to the player.
        scene.player.transform.position = new Vector3(-80, 0, -80);
        Scene.Run(2.1f);
        Assert.True(Scene.Flag(scene.policeManStatic, "onGameOver"));
        Assert.Equal(0, Scene.Count("Bullet(Clone)"));
        Assert.NotEqual(scene.Distance(scene.policeManStatic), scene.policeManStatic.agent.remainingDistance, 1);
    }
}
