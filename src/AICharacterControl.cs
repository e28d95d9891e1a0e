/*
 * Drives a NavMesh-steered NPC that wanders, chases or shoots at the main player depending on its
 * CharacterAction, and turns into a ragdoll when its hit points run out. Start picks a first
 * random destination and launches ChangePosition, a loop that ticks every 0.1 seconds. On each
 * tick the loop either wanders through MuckAbout and character.Move, or chases the player, turns
 * toward them and switches between a melee fight animation and firing the weapon. Collision and
 * trigger callbacks lower status.hp, and Dead runs once hp is at or below zero. Static
 * GlobalConstant flags share attack, hit-power and game-end state with the rest of the game.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;


/// <summary>
/// RequireComponent makes Unity add the NavMeshAgent, ThirdPersonCharacter and StatusInGame that
/// Start fetches. The Animator, Rigidbody, Collider and AudioSource that other methods fetch are
/// not required this way.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(ThirdPersonCharacter))]
[RequireComponent(typeof(StatusInGame))]
public class AICharacterControl : MonoBehaviour
{

    /// <summary>
    /// The role picks which case runs in ChangePosition, OnTriggerEnter and RunOnFire. Other has no
    /// case in any of those switches, so such a character only takes damage and dies.
    /// </summary>
    public enum CharacterAction{
		Fighter,Runner, Shooter, PoliceManStatic, PoliceMan, Other
	}
	public CharacterAction charaterAction;
    /// <summary>
    /// Root whose child rigidbodies and colliders EnableRagdoll switches on at death.
    /// </summary>
    public Transform playerRoot;
    /// <summary>
    /// Dead plays one of these at random. With an empty array the indexing throws, the catch in
    /// Dead logs it, and the death steps after it are skipped.
    /// </summary>
    public AudioClip[] deathSoundClips;
    private Animator h_animator;
    private Transform player;
    private StatusInGame status;
    private Vector3 randomDirection;
    /// <summary>
    /// While the player is out of melee reach but inside the stopping distance, LaunchWeapon(0) is
    /// called on every 0.1 second tick.
    /// </summary>
    public HWRWeaponSystem.WeaponController weapon;
    /// <summary>
    /// Shown while firing or while a Fighter is attacking, and hidden in melee range, while
    /// chasing, and at death.
    /// </summary>
    public GameObject WeaponObj;
    /// <summary>
    /// Spawned at the character's position when it dies.
    /// </summary>
    public GameObject moneyBag;
    /// <summary>
    /// Public but hidden in the Inspector; only the PoliceManStatic case reads it, as the signal to
    /// start its chase.
    /// </summary>
    [HideInInspector]
    public bool activeEnemy;
    int temp;
    int[] randomNumArray = new int[]{1,2,3};
    public GameObject blood;
    public AudioSource audioSource;
    public NavMeshAgent agent { get; private set; }             // the navmesh agent required for the path finding
    public ThirdPersonCharacter character { get; private set; } // the character we are controlling
    bool playerTouch;
    /// <summary>
    /// Unit vector pointing away from the last melee hitter, set only in OnCollisionEnter. Dead
    /// uses it as the direction of the ragdoll push.
    /// </summary>
    Vector3 forceDirection;
    /// <summary>
    /// Set once the character is provoked; it moves Fighter, Shooter and PoliceMan from wandering
    /// to chasing the player.
    /// </summary>
    bool isAttack;
    /// <summary>
    /// Loop condition of ChangePosition; cleared at death, when playerFind sees the game ended, and
    /// in OnDestroy.
    /// </summary>
    bool isActive;
    /// <summary>
    /// Guard that makes Dead run its body once, even though Update and ChangePosition both keep
    /// calling it while hp is at or below zero.
    /// </summary>
    bool isDead;
    public Rigidbody forcePoint;
    public CharacterJoint joint;
    IEnumerator myCoroutine;

    /// <summary>
    /// Checked only after the agent has reached its stopping distance. Within 2 units the character
    /// plays the melee fight animation; farther away it fires the weapon.
    /// </summary>
    float fightrangeDistance = 2f;
    Quaternion targetlook;
    Vector3 dir;
    bool isnearOn;
	
    /// <summary>
    /// Latch for PoliceManStatic: once set, the one-time setup block is skipped and the chase block
    /// runs every tick. Only game over clears it.
    /// </summary>
    bool isPlayerInRange = false;

    /// <summary>
    /// Caches components, then sends every role except PoliceManStatic to a random point within 200
    /// units. The static police stays put but caches the player, because its case reads player on
    /// every tick.
    /// </summary>
    private void Start()
    {
        temp = randomNumArray[Random.Range(0, randomNumArray.Length)];
        h_animator = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        character = GetComponent<ThirdPersonCharacter>();
        status = GetComponent<StatusInGame>();
        isActive = true;
		if (charaterAction == CharacterAction.PoliceManStatic) {
			player = GameController.Instance.MainPlayer;
		} else {
			agent.SetDestination (RandomNavmeshLocation (200f));
		}

        // The running coroutine comes from the first ChangePosition() call, while myCoroutine
        // holds a second, never-started enumerator, so StopCoroutine(myCoroutine) in Dead does not
        // stop the loop that is running; the loop ends through isActive or this component being
        // destroyed.
        StartCoroutine(ChangePosition());
        myCoroutine = ChangePosition();
    }

    /// <summary>
    /// Gives the agent a new wander target within 100 units. ChangePosition calls it whenever the
    /// agent has reached its current target.
    /// </summary>
    protected virtual void MuckAbout()
    {
		agent.SetDestination(RandomNavmeshLocation(100f));
    }
    /// <summary>
    /// Offsets the position by a random point inside a sphere of the given radius, then snaps it to
    /// the nearest NavMesh point within that radius, using area mask 1. For example, radius 100 at
    /// (50,0,20) with a unit-sphere sample of (0.2,-0.1,0.5) gives (70,-10,70) before snapping. If
    /// sampling finds nothing, the result is Vector3.zero, so the agent heads for the world origin.
    /// </summary>
    public Vector3 RandomNavmeshLocation(float radius)
    {
        randomDirection = Random.insideUnitSphere * radius;
        randomDirection += transform.position;
        NavMeshHit hit;
        Vector3 finalPosition = Vector3.zero;
        if (NavMesh.SamplePosition(randomDirection, out hit, radius, 1))
        {
            finalPosition = hit.position;
        }
        return finalPosition;
    }


    /// <summary>
    /// Caches the player only while the game is neither lost nor won. Otherwise it clears isActive
    /// so ChangePosition ends after the current tick, and player stays null for that tick.
    /// </summary>
    void playerFind()
    {
        if (!GlobalConstant.isGameOver && !GlobalConstant.isGameSuccess)
        {
            player = GameController.Instance.MainPlayer;
        }
        else
        {
            isActive = false;
        }
    }
    /// <summary>
    /// With true, every rigidbody under playerRoot stops being kinematic and every collider there
    /// is enabled, so physics moves the limbs; false reverses both. GetComponentsInChildren also
    /// includes playerRoot itself.
    /// </summary>
    private void EnableRagdoll(bool active)
    {
        Component[] rigidbodies = playerRoot.GetComponentsInChildren(typeof(Rigidbody));
        Component[] colliders = playerRoot.GetComponentsInChildren(typeof(Collider));

        foreach (Rigidbody rigi in rigidbodies)
        {

            rigi.isKinematic = !active;
        }
        foreach (Collider collid in colliders)
        {
            collid.enabled = active;
        }
    }

    /// <summary>
    /// Handles two independent cases. A melee hit counts only while GlobalConstant.isAttack is set,
    /// subtracts hitPower, and on a killing blow clears the global fight flags and dies at once. A
    /// vehicle impact faster than the threshold sets hp to zero and leaves the death itself to
    /// Update.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("fightingOrgan"))
        {
            if (GlobalConstant.isAttack)
            {
                // The first vector points from this character to the hitter; negating and
                // normalising turns it into a unit push away from the hitter. For example, a
                // hitter at (2,0,0) and this at the origin give (2,0,0), which becomes (-1,0,0).
                forceDirection = collision.transform.position - transform.position;
                forceDirection = -forceDirection.normalized;
                status.hp -= GlobalConstant.hitPower;
                if (status.hp <= 0)
                {
                    GlobalConstant.isEnemyFight = false;
                    GlobalConstant.isAttack = false;
                    Dead();
                    return;
                }
            }
        }
        if (collision.collider.CompareTag("Vehicle")|| collision.collider.CompareTag("vehicle_collider"))
        {
            
            // Only a vehicle body moving faster than 4 units per second kills; slower contact does
            // nothing here. The code expects the colliding object to have a Rigidbody, and later
            // an AIVehicle.
            if (collision.rigidbody.velocity.magnitude >4f)
            {
                
                // The first child serves as the spawn point and orientation for the pooled blood
                // effect.
                Transform lookAtWeapon = gameObject.transform.GetChild(0);
                if (lookAtWeapon != null && blood!=null && HWRWeaponSystem.WeaponSystem.Pool!=null)
                    HWRWeaponSystem.WeaponSystem.Pool.Instantiate(blood, lookAtWeapon.transform.position, lookAtWeapon.transform.rotation,1f);
                // Only kills by the player's own vehicle set policeManActive, which RunOnFire
                // reads to keep Shooters from turning hostile, and count toward the achievement.
                if (collision.gameObject.GetComponent<AIVehicle>().vehicleStatus == VehicleStatus.Player) {
                    GlobalConstant.policeManActive = true;
                    AchievementUpdater.Instance.Add("KILL 100 PEOPLE", 1);
                }
                status.hp = 0;
            }
            
        }


    }
    /// <summary>
    /// Trigger version of the melee hit. Like OnCollisionEnter it needs GlobalConstant.isAttack,
    /// but it never sets forceDirection. On a killing blow it clears only isEnemyFight and leaves
    /// Dead to Update; otherwise it provokes the character according to its role.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
     
        if (other.gameObject.tag == "fightingOrgan")
        {
            if (GlobalConstant.isAttack)
            {
                status.hp -= GlobalConstant.hitPower;
                if (status.hp <= 0)
                {
                    GlobalConstant.isEnemyFight = false;
                    return;
                }
                // Fighter draws its weapon, plays the attack animation, and starts an 8 second
                // countdown back to wandering. Runner keeps wandering but at speed 7 with the
                // running animations. Shooter and PoliceMan drop their path so that the next
                // ChangePosition tick sets the player as destination. PoliceManStatic and Other
                // only take the damage.
                switch (charaterAction)
                {
                    case CharacterAction.Fighter:
                        WeaponObj.SetActive(true);
                        print("isFighter");
                        isAttack = true;
                        AttackAnimControl(isAttack);
                        GlobalConstant.isEnemyFight = true;
                        // A Fighter stays hostile for 8 seconds after the last blow, then
                        // MoveControlAfterAttack sends it back to wandering.
                        CancelInvoke("MoveControlAfterAttack");
                        Invoke("MoveControlAfterAttack", 8f);
                        break;
                    case CharacterAction.Runner:
					
                        isAttack = true;
                        h_animator.SetBool("isRun", true);
                        h_animator.SetBool("isAttack", true);
                        h_animator.SetBool("RunOnfire", false);
                        agent.speed = 7;
                        print("RunAttack");
                        break;
                    case CharacterAction.Shooter:
                        agent.ResetPath();
                        isAttack = true;
                        h_animator.SetBool("isShooter", true);
                        h_animator.SetBool("RunOnfire", false);
                        GlobalConstant.isEnemyFight = true;
                        break;
                     case CharacterAction.PoliceMan:
                        agent.ResetPath();
                        isAttack = true;
                        h_animator.SetBool("isShooter", true);
                        h_animator.SetBool("RunOnfire", false);
                        GlobalConstant.isEnemyFight = true;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Runs its body once, in order: stop the coroutine, hide the weapon, schedule removal of this
    /// script, detach the root body from physics, switch animation and steering off, enable the
    /// ragdoll, push it, play a death sound, schedule the corpse's removal and drop the money bag.
    /// Any exception is logged and skips the steps after it.
    /// </summary>
    private void Dead()                                      //the dying with his own direction
    {
        if (isDead) return;
        isDead = true;
        try
        {

            StopCoroutine(myCoroutine);
            if (WeaponObj != null) WeaponObj.SetActive(false);

            // Destroying this component ends its coroutines and its Update at the end of the frame;
            // until then isDead keeps the calls from Update and ChangePosition from dying again.
            Destroy(GetComponent<AICharacterControl>());
            // A kinematic root body no longer reacts to forces, and a trigger collider produces no
            // contacts, so the root capsule stops blocking the freed limbs.
            GetComponent<Rigidbody>().isKinematic= true;
            transform.GetComponent<Collider>().isTrigger = true;
            // Disabling the Animator stops it from writing bone poses over the ones the ragdoll
            // physics now produces.
            transform.GetComponent<Animator>().enabled = false;
            agent.isStopped = true;
            GetComponent<ThirdPersonCharacter>().enabled = false;
            EnableRagdoll(true);
            // VelocityChange ignores mass, so the limb, no longer kinematic, gets 300 units per
            // second along forceDirection; forceDirection is only set by a melee hit, so a vehicle
            // kill uses whatever value it already held, which is zero if there was no earlier hit.
            forcePoint.AddForce(forceDirection * 300, ForceMode.VelocityChange);
            GetComponent<AudioSource>().clip = deathSoundClips[Random.Range(0, deathSoundClips.Length)];
            GetComponent<AudioSource>().Play();

            // The corpse stays for 10 seconds before the whole GameObject is destroyed.
            Destroy(gameObject, 10);
            Instantiate(moneyBag, transform.position, transform.rotation);
       
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
    }
    /// <summary>
    /// Runs every frame, so deaths from vehicle hits and trigger damage are caught even though
    /// those paths only lower hp. Once Dead has run, isDead turns later calls into no-ops, and
    /// Update stops when the component is destroyed.
    /// </summary>
    public void Update()
    {
        if (status.hp <= 0)
        {
            Dead();
            isActive = false;
        }
    }

    /// <summary>
    /// Sets the arrival threshold that every remainingDistance comparison in ChangePosition uses to
    /// decide between moving, wandering and attacking.
    /// </summary>
    void ResetStopingDistance()
    {
        agent.stoppingDistance = 14;
    }
    /// <summary>
    /// Ticks every 0.1 seconds while isActive holds. A tick does work only while the agent is
    /// enabled, except for PoliceManStatic, which must run with the agent disabled so it can enable
    /// it. Each tick's exceptions, such as a null player, are logged and the loop carries on to the
    /// next tick.
    /// </summary>
    public IEnumerator ChangePosition()
    {
        while (isActive)
        {
            try
            {
                if (agent.enabled || charaterAction == CharacterAction.PoliceManStatic)
                {
                    if (status.hp <= 0)
                    {
                        Dead();
                        isActive = false;
                    }
                    // The player is looked up only once the character has been provoked and has
                    // none cached yet.
                    if (isAttack && player == null)
                    {
                        playerFind();
                    }
                    switch (charaterAction)
                    {
                        // When provoked, the Fighter chases the player and stands still, with
                        // ThirdPersonCharacter off and walkInAttack false, once within the
                        // stopping distance. When not provoked, it picks a new wander target on
                        // arrival and otherwise walks toward the current one.
                        case CharacterAction.Fighter:
                            if (status.hp > 0)
                            {
                                if (isAttack)
                                {
                                    agent.SetDestination(player.transform.position);

                                    targetlook = Quaternion.LookRotation(player.transform.position - transform.position);
                                    // Time.deltaTime here is the current frame's time, not the 0.1
                                    // second tick. At 60 fps the factor is about 0.167, so each
                                    // tick turns the character about a sixth of the remaining
                                    // angle toward the player.
                                    transform.rotation = Quaternion.Lerp(transform.rotation, targetlook, Time.deltaTime * 10);

                                    if (agent.remainingDistance <= agent.stoppingDistance)
                                    {
                                        GetComponent<ThirdPersonCharacter>().enabled = false;
                                        h_animator.SetBool("walkInAttack", false);
                                    }
                                    else if (agent.remainingDistance > agent.stoppingDistance)
                                    {
                                        GetComponent<ThirdPersonCharacter>().enabled = true;
                                        h_animator.SetBool("walkInAttack", true);
                                    }
                                }
                                else if (agent.remainingDistance <= agent.stoppingDistance)
                                {
                                    MuckAbout();
                                }
                                else if (agent.remainingDistance > agent.stoppingDistance && status.hp > 0)
                                {
                                    // Half the agent's desired velocity is fed to
                                    // ThirdPersonCharacter, so wanderers walk at half the speed
                                    // the agent would choose.
                                    character.Move(agent.desiredVelocity/2, false, false);
                                }
                                else
                                {
                                    character.Move(Vector3.zero, false, false);
                                }
                            }
                            break;
                        // Chases like the Fighter, but at the stopping distance the Shooter picks
                        // melee or ranged by the actual distance. For example, with a stopping
                        // distance of 14, a player 10 units away is shot at, and one 1.5 units
                        // away triggers StartFight. remainingDistance is Infinity while the
                        // distance is unknown, and in that case neither branch acts on that tick.
                        case CharacterAction.Shooter:
                            if (status.hp > 0)
                            {
                                if (isAttack)
                                {
                                    agent.SetDestination(player.transform.position);

                                    targetlook = Quaternion.LookRotation(player.transform.position - transform.position);
                                    transform.rotation = Quaternion.Lerp(transform.rotation, targetlook, Time.deltaTime * 10);

                                    if (agent.remainingDistance <= agent.stoppingDistance && status.hp > 0)
                                    {
                                        float distance_ = Vector3.Distance(player.transform.position, transform.position);

                                        if (distance_ <= fightrangeDistance)
                                        {
                                            GlobalConstant.isEnemyFight = true;
                                            h_animator.SetBool("StartFight", true);
                                            if (WeaponObj != null) WeaponObj.SetActive(false);
                                        }
                                        else
                                        {
                                            if (WeaponObj != null) WeaponObj.SetActive(true);
                                            GlobalConstant.isEnemyFight = false;
                                            h_animator.SetBool("StartFight", false);
                                            h_animator.SetBool("weaponOn", true);
                                            if (weapon)
                                            {
                                                weapon.LaunchWeapon(0);

                                            }
                                        }

                                    }
                                    else if (agent.remainingDistance > agent.stoppingDistance && agent.remainingDistance != Mathf.Infinity && status.hp > 0)
                                    {

                                        if (WeaponObj != null) WeaponObj.SetActive(false);
                                        h_animator.SetBool("weaponOn", false);
                                        agent.speed = 6;
                                        GetComponent<ThirdPersonCharacter>().enabled = true;
                                    }

                                }
                                else if (agent.remainingDistance <= agent.stoppingDistance && status.hp > 0)
                                {
                                    MuckAbout();
                                }
                                else if (agent.remainingDistance > agent.stoppingDistance && status.hp > 0)
                                {
                                    character.Move(agent.desiredVelocity/2, false, false);
                                }
                                else
                                {
                                    character.Move(Vector3.zero, false, false);
                                }
                                // At game over the chase is dropped from the next tick on and the
                                // game-over animation plays.
                                if (GlobalConstant.isGameOver)
                                {
                                    isAttack = false;
                                    h_animator.SetBool("onGameOver", true);
                                }
                            }
                            break;
                        // A Runner only wanders, whatever isAttack says; provocation changes only
                        // its speed and animations, set in OnTriggerEnter and RunOnFire.
                        case CharacterAction.Runner:
                            if (status.hp > 0)
                            {

                                if (agent.remainingDistance <= agent.stoppingDistance && status.hp > 0)
                                {
                                    MuckAbout();
                                }
                                else if (agent.remainingDistance > agent.stoppingDistance && status.hp > 0)
                                {
                                    character.Move(agent.desiredVelocity/2, false, false);
                                }
                                else
                                {
                                    character.Move(Vector3.zero, false, false);
                                }
                            }
                            break;
                        // Idles until activeEnemy is set. On the first such tick it enables the
                        // agent, warps it to the current transform position, turns toward the
                        // player and fires at once; from then on isPlayerInRange makes the chase
                        // block below run on every tick.
                        case CharacterAction.PoliceManStatic:
                            // Needs player cached in Start; if player is null, this line throws,
                            // and the catch skips the rest of the tick.
                            float playerDistance = Vector3.Distance(player.transform.position, transform.position);
                            if (activeEnemy && !isPlayerInRange && !GlobalConstant.isGameOver)
                            {
                                isPlayerInRange = true;
                                if (!agent.enabled)
                                {
                                    agent.enabled = true;
                                }
                                agent.speed = 6f;
                                agent.Warp(transform.position);
                                agent.SetDestination(player.transform.position);

                                targetlook = Quaternion.LookRotation(player.transform.position - transform.position);
                                // At 60 fps the factor is about 1.67, and Lerp clamps it to 1, so
                                // the character faces the player in a single tick.
                                transform.rotation = Quaternion.Lerp(transform.rotation, targetlook, Time.deltaTime * 100);
                                h_animator.SetBool("isShooter", true);
                                if (WeaponObj != null) WeaponObj.SetActive(true);
                                GlobalConstant.isEnemyFight = false;
                                h_animator.SetBool("StartFight", false);
                                h_animator.SetBool("weaponOn", true);
                                if (weapon)
                                {
                                    weapon.LaunchWeapon(0);

                                }
                                if (agent.remainingDistance > agent.stoppingDistance && agent.remainingDistance != Mathf.Infinity && status.hp > 0)
                                {
                                    HandsUpStop();
                                    if (WeaponObj != null) WeaponObj.SetActive(false);
                                    h_animator.SetBool("weaponOn", false);
                                    agent.speed = 6;
                                    GetComponent<ThirdPersonCharacter>().enabled = true;
                                }

                            }
                            // HandsUpPlay starts the audio while the player is within the stopping
                            // distance, and HandsUpStop stops it once the player pulls away.
                            if (isPlayerInRange)
                            {
                                agent.SetDestination(player.transform.position);

                                targetlook = Quaternion.LookRotation(player.transform.position - transform.position);
                                transform.rotation = Quaternion.Lerp(transform.rotation, targetlook, Time.deltaTime * 10);
                                if (agent.remainingDistance <= agent.stoppingDistance && status.hp > 0)
                                {
                                    HandsUpPlay();
                                    GetComponent<ThirdPersonCharacter>().enabled = false;
                                    float distance_ = Vector3.Distance(player.transform.position, transform.position);

                                    if (distance_ <= fightrangeDistance)
                                    {
                                        GlobalConstant.isEnemyFight = true;
                                        h_animator.SetBool("StartFight", true);
                                        if (WeaponObj != null) WeaponObj.SetActive(false);
                                    }
                                    else
                                    {
                                        if (WeaponObj != null) WeaponObj.SetActive(true);
                                        GlobalConstant.isEnemyFight = false;
                                        h_animator.SetBool("StartFight", false);
                                        h_animator.SetBool("weaponOn", true);
                                        if (weapon)
                                        {
                                            weapon.LaunchWeapon(0);

                                        }
                                    }

                                }
                                else if (agent.remainingDistance > agent.stoppingDistance && agent.remainingDistance != Mathf.Infinity && status.hp > 0)
                                {
                                    HandsUpStop();
                                    if (WeaponObj != null) WeaponObj.SetActive(false);
                                    h_animator.SetBool("weaponOn", false);
                                    agent.speed = 6;
                                    GetComponent<ThirdPersonCharacter>().enabled = true;
                                }
                                // At game over this block sets one last wander target, plays the
                                // game-over animation and clears the latch. Because isGameOver now
                                // blocks the setup block, no branch of this case runs again.
                                if (GlobalConstant.isGameOver)
                                {
                                    if (agent.remainingDistance <= agent.stoppingDistance && status.hp > 0)
                                    {
                                        MuckAbout();
                                    }
                                    else if (agent.remainingDistance > agent.stoppingDistance)
                                    {
                                        character.Move(agent.desiredVelocity / 2, false, false);
                                    }
                                    else
                                    {
                                        character.Move(Vector3.zero, false, false);
                                    }
                                    h_animator.SetBool("onGameOver", true);
                                    isPlayerInRange = false;
                                }
                            }
                            break;
                        // Chases like PoliceManStatic but is provoked through isAttack, set by a
                        // melee trigger hit or by RunOnFire; unprovoked it wanders. Game over
                        // clears isAttack, so it goes back to wandering on the next tick.
                        case CharacterAction.PoliceMan:
                            if (isAttack)
                            {
                                agent.SetDestination(player.transform.position);
                                targetlook = Quaternion.LookRotation(player.transform.position - transform.position);
                                transform.rotation = Quaternion.Lerp(transform.rotation, targetlook, Time.deltaTime * 10);
                                if (agent.remainingDistance <= agent.stoppingDistance && status.hp > 0)
                                {
                                    HandsUpPlay();
                                    GetComponent<ThirdPersonCharacter>().enabled = false;
                                    float distance_ = Vector3.Distance(player.transform.position, transform.position);

                                    if (distance_ <= fightrangeDistance)
                                    {
                                        GlobalConstant.isEnemyFight = true;
                                        h_animator.SetBool("StartFight", true);
                                        if (WeaponObj != null) WeaponObj.SetActive(false);
                                    }
                                    else
                                    {
                                        if (WeaponObj != null) WeaponObj.SetActive(true);
                                        GlobalConstant.isEnemyFight = false;
                                        h_animator.SetBool("StartFight", false);
                                        h_animator.SetBool("weaponOn", true);
                                        if (weapon)
                                        {
                                            weapon.LaunchWeapon(0);
                                        }
                                    }

                                }
                                else if (agent.remainingDistance > agent.stoppingDistance && agent.remainingDistance != Mathf.Infinity && status.hp > 0)
                                {
                                    HandsUpStop();
                                    if (WeaponObj != null) WeaponObj.SetActive(false);
                                    h_animator.SetBool("weaponOn", false);
                                    agent.speed = 6;
                                    GetComponent<ThirdPersonCharacter>().enabled = true;
                                }
                            }
                            else if (status.hp > 0)
                            {
                                if (agent.remainingDistance <= agent.stoppingDistance && status.hp > 0)
                                {
                                    MuckAbout();
                                }
                                else if (agent.remainingDistance > agent.stoppingDistance && status.hp > 0)
                                {
                                    character.Move(agent.desiredVelocity / 2, false, false);
                                }
                                else
                                {
                                    character.Move(Vector3.zero, false, false);
                                }
                            }

                            if (GlobalConstant.isGameOver)
                            {
                                isAttack = false;
                                h_animator.SetBool("onGameOver", true);
                            }
                            break;

                    }
                    
                }

            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
            }
            // Scaled-time wait, so the loop runs about ten times a second and halts while
            // Time.timeScale is zero.
            yield return new WaitForSeconds(0.1f); 
        }
    }
    /// <summary>
    /// Checking isPlaying first keeps the calls on every tick from stopping or restarting the clip
    /// over and over.
    /// </summary>
    public void HandsUpStop()
    {
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }

    }
    public void HandsUpPlay()
    {
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }

    }
    /// <summary>
    /// Public entry that alarms a living character according to its role. Fighters and Runners
    /// switch to the RunOnfire animation at speed 6, unless the player is in a vehicle. Shooters
    /// turn hostile unless policeManActive is set, and PoliceMan always does. PoliceManStatic and
    /// Other do nothing here.
    /// </summary>
    public void RunOnFire()
    {
        if (status.hp <= 0) return;
        switch (charaterAction)
        {
            case CharacterAction.Fighter:
                if (!GlobalConstant.isOnVehicle)
                {
                    h_animator.SetBool("RunOnfire", true);
                    agent.speed = 6;
                }
                break;
            case CharacterAction.Runner:
                if (!GlobalConstant.isOnVehicle)
                {
                    h_animator.SetBool("RunOnfire", true);
                    agent.speed = 6;
                }
                break;
            case CharacterAction.Shooter:
                if (!GlobalConstant.policeManActive)
                {
                    agent.ResetPath();
                    isAttack = true;
                    h_animator.SetBool("isShooter", true);
                    h_animator.SetBool("RunOnfire", false);
                }
                break;
            case CharacterAction.PoliceMan:
                agent.ResetPath();
                isAttack = true;
                h_animator.SetBool("isShooter", true);
                h_animator.SetBool("RunOnfire", false);
               
                break;
        }
    }

    /// <summary>
    /// Invoked 8 seconds after a Fighter's last trigger hit. It undoes the attack state: weapon
    /// hidden, running animations back on, speed 7, isAttack cleared, agent enabled and given a
    /// fresh wander target.
    /// </summary>
    void MoveControlAfterAttack()
    {
        GlobalConstant.isEnemyFight = false;
        GetComponent<ThirdPersonCharacter>().enabled = true;
        WeaponObj.SetActive(false);
        agent.speed = 7;
        isAttack = false;
        AttackAnimControl(false);

        agent.enabled = true;
        agent.ResetPath();
        MuckAbout();
    }
    /// <summary>
    /// The attack flag is set opposite to both run flags. True plays the attack with isRun and
    /// RunOnfire off; false turns both run animations back on.
    /// </summary>
    void AttackAnimControl(bool h_attack)
    {
        h_animator.SetBool("isAttack", h_attack);
        h_animator.SetBool("isRun", !h_attack);
        h_animator.SetBool("RunOnfire", !h_attack);
    }

    /// <summary>
    /// Clearing isActive makes the ChangePosition loop condition fail, in addition to Unity
    /// stopping the coroutines of a destroyed component.
    /// </summary>
    void OnDestroy() {
        isActive = false;
    }
}
