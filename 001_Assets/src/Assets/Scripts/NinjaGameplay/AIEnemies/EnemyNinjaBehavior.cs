/*
 * Drives one enemy in the running mode. When the local player enters a game mode, it registers
 * with that player's running controller and caches the main ninja's RunningBehavior, which every
 * per-frame routine reads. Each frame, Update returns early for game over, death drift, fall-out
 * and hit knockback, and for enemies not yet spawned. It then dispatches by EnemyType to a
 * per-type attack routine; the default types first move through a run, prepare and lunge state
 * machine. Contact damages the ninja unless the ninja is attacking, in which case TakeDamage on
 * this enemy either starts a short knockback or kills it, and delayed follow-ups run through
 * SafeInvoke.Invoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class EnemyNinjaBehavior : MonoBehaviour
{
    /// <summary>
    /// Selects the routine Update runs: Shield, Spear, Gopher and BombGopher, Snake and Shark each
    /// have their own, while Default, DefaultBig and DefaultDark all fall through to
    /// UpdateLocomotion plus DefaultAttackUpdate.
    /// </summary>
    public enum EnemyType { Default, Spear, Gopher, BombGopher, DefaultBig, Snake, Shark, DefaultDark, Shield}
    public EnemyType type;

    /// <summary>
    /// Zero means aggro starts at any distance and is never dropped, because both drop checks
    /// require a nonzero value.
    /// </summary>
    public float aggroDistance;
    /// <summary>
    /// Read only by the spear routine, as the z window in front of the enemy in which it attacks.
    /// </summary>
    public float attackRange = 10;
    /// <summary>
    /// Spear only: how far below the enemy's z an attacking ninja can be and still hit it.
    /// </summary>
    public float deathRange = 5;
    /// <summary>
    /// Pulls deathVelocity.z toward zero each second while dead; the x component keeps its speed.
    /// </summary>
    public float deathDecel = 20f;
    public float poofTime = 2f;

    public GameObject projectileObject;
    private Animator animController;
    /// <summary>
    /// Each value maps to an Animator state name in CrossFadeToNewAnim.
    /// </summary>
    enum AnimState : int { IDLE = 0, ATTACK, DEATH, WARN, HIT, JUMP, RUN, READYATTACK, LUNGE};
    AnimState animState;
    RunningBehavior runNinja;
    /// <summary>
    /// TakeDamage subtracts from this, and a value at or below zero takes the death branch.
    /// </summary>
    public float currentHealth = 1;
    bool isDead;
    /// <summary>
    /// Subtracted from hitVelocity.y every second of knockback, so the push traces a falling arc.
    /// </summary>
    public float hitDecel = 20f;
    public Vector3 startingPos;
    Vector3 velocity;
    Vector3 hitVelocity;
    Vector3 deathVelocity;
    Vector3 prepAngle;
    GameController gameController;
    RunningController runningController;
    GameStatsController gameStats;
    
    /// <summary>
    /// Seconds the default enemy holds PREP before lunging; Attack and the RUN state both reset the
    /// timer to this.
    /// </summary>
    readonly float prepareAttackTime = 1;
    float prepareAttackTimer = 1;

    /// <summary>
    /// Seconds a lunge lasts before the state machine returns to RUN.
    /// </summary>
    readonly float lungeTime = 0.5f;
    float lungeTimer = 0.5f;
    EnemyProjectile projectile;

    NinjaGameMode currentGameMode;
    GamePlayer gamePlayer;

    /// <summary>
    /// Gopher melee latch: it stops repeat hits until BackToIdle clears it.
    /// </summary>
    bool bAttacked;
    /// <summary>
    /// Lets one contact damage the ninja only once; the reset callbacks clear it.
    /// </summary>
    bool hasKilled;

    EnemyNinjaEffectController fx;
    /// <summary>
    /// True during knockback. The default and shield routines skip damaging the enemy while it is
    /// set, so one knockback absorbs further hits.
    /// </summary>
    bool isHit;
    bool aggroed;
    bool prepareAttack;
    /// <summary>
    /// Positive while knockback runs; during that time Update only moves the enemy and does nothing
    /// else.
    /// </summary>
    float hitTimer;

    SoundController soundController;

    [Header("Aggro")]
    public GameObject exclamationPoint;
    public Transform aggroSocket;

    /// <summary>
    /// The default enemy cycles RUN, then PREP, then LUNGE, then back to RUN; the shield enemy
    /// toggles between RUN and BLOCK.
    /// </summary>
    enum AttackState { RUN, PREP, ADJUST, LUNGE, ATTACK, BLOCK}

    AttackState attackState;

    /// <summary>
    /// Set by PoofSpawn. Death drift and knockback run in Update before this is checked, so only
    /// attacks wait for it.
    /// </summary>
    bool spawned = false;

    /// <summary>
    /// Radians per second, passed as the maximum step to Vector3.RotateTowards in
    /// ShieldAttackUpdate.
    /// </summary>
    public float shieldRotationSpeed;

    private void OnDrawGizmosSelected()
    {
        // Shows the aggro radius in the editor when the object is selected.
        Gizmos.color = new Color(0.8f, 1, 0,0.3f);
        Gizmos.DrawSphere(transform.position, aggroDistance);
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so an enemy deactivated after death stops
        // receiving game-mode events.
        EventManager.OnEnterGameMode += OnEnterGameMode;
    }

    private void OnDisable()
    {
        EventManager.OnEnterGameMode -= OnEnterGameMode;
    }

    public void PlaceBelowMap()
    {
    }

    public void PoofSpawn()
    {
        // Unlocks the attack logic in Update; a BombGopher also plays the dirt effect, but only if
        // the effect controller was found.
        spawned = true;

        if (type == EnemyType.BombGopher && fx)
        {
            fx.PlayDirtEffect();
        }
            
    }

    public bool IsSpawned()
    {
        return spawned;
    }

    private void OnEnterGameMode(GamePlayer player)
    {
        // Events for other players are ignored, so gamePlayer, currentGameMode and runNinja always
        // refer to the local player.
        if (player.IsLocalPlayer())
        {
            gamePlayer = player;
            currentGameMode = player.GameMode;

            runningController = player.RunningController;
            runningController.RegisterEnemy(this);

            gameStats = player.GameStats;

            // Every attack and locomotion routine dereferences runNinja, so they depend on this
            // event having fired.
            runNinja = runningController.GetMainNinja().GetComponent<RunningBehavior>();
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        startingPos = transform.position;

        // The Animator is fetched here only if it has not already been set.
        if (!animController)
        {
            animController = GetComponent<Animator>();
        }

        gameController = FindObjectOfType<GameController>();

        if (projectileObject)
        {
            // LaunchProjectile uses projectile without a null check, so the ranged path relies on
            // projectileObject being assigned.
            projectile = projectileObject.GetComponent<EnemyProjectile>();
        }

        fx = GetComponent<EnemyNinjaEffectController>();

        soundController = GetComponent<SoundController>();
    }

    public bool IsDead()
    {
        return isDead;
    }

    void ProjectileAttack()
    {
        // Starts the attack animation and sound now; the projectile leaves 0.1 seconds later.
        Attack();

        SafeInvoke.Invoke(this, LaunchProjectile, 0.1f);
    }

    void LaunchProjectile()
    {
        // If the ninja is inactive, nothing launches and BackToIdle is not scheduled, so the
        // ATTACK animation stays until another state change.
        if (!runNinja.isActiveAndEnabled)
            return;

        projectile.transform.gameObject.SetActive(true);
        // The projectile spawns 6 units above the enemy. Its direction is flattened to the ground
        // plane and aimed at the ninja's current position.
        projectile.transform.position = transform.position + Vector3.up * 6;

        Vector3 projectileDir = runNinja.transform.position - transform.position;
        projectileDir.y = 0;
        projectile.LaunchProjectile(projectileDir.normalized);

        // Half a second later the enemy returns to idle, which also clears bAttacked.
        SafeInvoke.Invoke(this, BackToIdle, 0.5F);

        // The cast assumes a BombGopher's SoundController is a GopherSoundController.
        if (soundController && type == EnemyType.BombGopher)
        {
            ((GopherSoundController)soundController).PlayThrow();
        }
    }

    void BackToIdle()
    {
        SetAnimState(AnimState.IDLE, 0.02f);
        bAttacked = false;
    }

    /// <summary>
    /// Crossfades only when the state changes, so routines can request RUN or ATTACK every frame
    /// without restarting the clip. The blend argument is used only by IDLE, DEATH and WARN; the
    /// other states use fixed blends.
    /// </summary>
    void SetAnimState(AnimState s, float b = 0.02f)
    {
        if (animState != s)
        {
            animState = s;
            CrossFadeToNewAnim(s, b);
        }
    }

    void CrossFadeToNewAnim(AnimState s, float blend)
    {
        switch (s)
        {
            case AnimState.IDLE:
                animController.CrossFade("Idle", blend);
                break;
            case AnimState.ATTACK:
                // ATTACK and LUNGE reset RunSpeed to 1 and snap to the clip with zero blend.
                animController.SetFloat("RunSpeed", 1);
                animController.CrossFade("Attack", 0);
                break;
            case AnimState.LUNGE:
                animController.SetFloat("RunSpeed", 1);
                animController.CrossFade("AttackLunge", 0);
                break;
            case AnimState.DEATH:
                animController.CrossFade("Death", blend);
                break;
            case AnimState.WARN:
                animController.CrossFade("Warn", blend);
                break;
            case AnimState.HIT:
                animController.CrossFade("Hit", 0.05f);
                break;
            case AnimState.JUMP:
                animController.CrossFade("Jump", 0.05f);
                break;
            case AnimState.RUN:
                animController.CrossFade("Run", 0.02f);
                break;
            case AnimState.READYATTACK:
                animController.CrossFade("PrepAttack", 0);
                break;
        }
    }

    /// <summary>
    /// The enemy turns to face the ninja on the ground plane before the death check, so it keeps
    /// tracking even a dead ninja.
    /// </summary>
    void DefaultAttackUpdate()
    {
        Vector3 dif = runNinja.transform.position - transform.position;

        float dify = dif.y;

        dif.y = 0;

        transform.forward = dif.normalized;
        if (runNinja.IsDead())
            return;

        float dist = dif.magnitude;

        // Within 10 units the enemy plays its attack and schedules ResetEnemy for 0.5 seconds
        // later, once for each frame the ninja stays in range.
        if (dist < 10)
        {
            Attack();
            SafeInvoke.Invoke(this, ResetEnemy, 0.5F);
            // Contact also requires a vertical gap under 4 units, so a ninja jumping high above
            // the enemy passes it safely.
            if (dist < 12 && (Mathf.Abs(dify) < 4))
            {
                if (runNinja.IsAttacking())
                {
                    if(!isHit)
                        TakeDamage(-runNinja.velocity.normalized, runNinja.DealDamage());
                }
                else
                {
                    if (!hasKilled)
                    {
                        // The ninja takes 1 damage; hasKilled blocks repeats until ResetEnemy
                        // clears it.
                        runNinja.TakeDamage(1, transform.position);
                        hasKilled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the contact latch. Unless a knockback is still running, it returns to idle and sets
    /// pauseForTimer, freezing the default enemy's movement and attacks for 0.5 seconds.
    /// </summary>
    void ResetEnemy()
    {
        hasKilled = false;
        if(hitTimer <= 0)
        {
            SetAnimState(AnimState.IDLE, 0.02f);
            pauseForTimer = 0.5f;
        }
    }

    void ResetSnake()
    {
        hasKilled = false;
    }

    void ResetEnemySkipState()
    {
        hasKilled = false;
    }

    /// <summary>
    /// The spear enemy never moves. It attacks when the ninja's z is inside the window just below
    /// its own; for example, with attackRange 10 and the enemy at z 100, that is z between 90 and
    /// 100.
    /// </summary>
    void SpearAttackUpdate()
    {
        if (runNinja.transform.position.z > transform.position.z - attackRange && runNinja.transform.position.z < transform.position.z)
        {
            Attack();
            Vector3 dif = runNinja.transform.position - transform.position;
            dif.y = 0;
            transform.forward = dif.normalized;

            // To hurt the spear enemy, the attacking ninja must also be within 1 unit on x and
            // within deathRange on z, which is z above 95 with the defaults. This routine never
            // damages the ninja.
            if(runNinja.transform.position.x > transform.position.x - 1 && runNinja.transform.position.x < transform.position.x + 1)
            {
                if (runNinja.transform.position.z > transform.position.z - deathRange && runNinja.IsAttacking())
                {
                    if(!runNinja.HasKilled)
                        TakeDamage(dif, runNinja.DealDamage());
                }
            }

        }
    }

    /// <summary>
    /// Distances here are measured on the ground plane, because y is zeroed before any magnitude is
    /// taken.
    /// </summary>
    void GopherAttackUpdate()
    {

        Vector3 dif = runNinja.transform.position - transform.position;

        if (!runNinja.isActiveAndEnabled)
            return;

        dif.y = 0;

        transform.forward = dif.normalized;

        // The cooldown counts down every frame, even when the ninja is out of range. It starts at
        // 0, so the first shot fires on the first in-range frame.
        projectileTimer -= Time.deltaTime;

        // Ranged attacks fire between 100 and 270 units, or between 100 and 500 for a BombGopher.
        // After each shot the cooldown is 2 seconds, or 6 for a BombGopher.
        if (dif.magnitude < 270 || (dif.magnitude < 500 && type == EnemyType.BombGopher))
        {
            if(dif.magnitude > 100)
            {
                if (projectileTimer <= 0)
                {
                    ProjectileAttack();

                    if (type == EnemyType.BombGopher)
                        projectileTimer = 6f;
                    else
                        projectileTimer = 2f;
                }
            }

            // Within 16 units it switches to melee. An attacking ninja damages the gopher;
            // otherwise the ninja takes one hit, and the next is possible once BackToIdle clears
            // bAttacked 0.4 seconds later.
            if (dif.magnitude < 16)
            {
                if (runNinja.IsAttacking())
                {
                    if (!runNinja.HasKilled)
                        TakeDamage(dif, runNinja.DealDamage());
                }
                else if(!bAttacked)
                {
                    runNinja.TakeDamage(1, transform.position);
                    SetAnimState(AnimState.ATTACK, 0.02f);
                    SafeInvoke.Invoke(this, BackToIdle, 0.4f);
                    bAttacked = true;
                }
            }
        }
    }

    /// <summary>
    /// The attack animation plays within 30 units, and contact happens within 12. The hasKilled
    /// latch is not cleared inside this routine.
    /// </summary>
    void SnakeAttackUpdate()
    {
        Vector3 dif = runNinja.transform.position - transform.position;
        dif.y = 0;

        transform.forward = dif.normalized;

        if (dif.magnitude < 30)
        {
            Attack();

            if (dif.magnitude < 12)
            {
                if (runNinja.IsAttacking())
                {
                    if(!runNinja.HasKilled)
                        TakeDamage(dif, runNinja.DealDamage());
                }
                else
                {
                    if(!hasKilled && !runNinja.IsDead())
                    {
                        runNinja.TakeDamage(1, transform.position);
                        hasKilled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tests each direct child transform separately using full 3D distance, without flattening.
    /// Each child within 12 units makes its own damage call, so one frame can apply the ninja's
    /// damage more than once.
    /// </summary>
    void SharkAttackUpdate()
    {
        List<Vector3> directions = new List<Vector3>();

        foreach(Transform t in transform)
        {
            Vector3 dif = runNinja.transform.position - t.position;
            directions.Add(dif);
        }

        foreach(Vector3 dif in directions)
        {
            if(dif.magnitude < 12)
            {
                if (runNinja.IsAttacking())
                {
                    if (!runNinja.HasKilled)
                        TakeDamage(dif, runNinja.DealDamage());
                }
                else
                {
                    if (!hasKilled && !runNinja.IsDead())
                    {
                        runNinja.TakeDamage(1, transform.position);
                        hasKilled = true;

                        // The ninja can be hit again after 0.3 seconds. This reset leaves the
                        // animation state alone.
                        SafeInvoke.Invoke(this, ResetEnemySkipState, 0.3f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the nearest of up to 10 raycast hits. With no hits it returns the default
    /// RaycastHit, whose collider is null, which is why every caller checks h.collider.
    /// </summary>
    RaycastHit GetClosestCollision(Ray r)
    {
        RaycastHit[] hits = new RaycastHit[10];

        int numHits = Physics.RaycastNonAlloc(r, hits);

        int closestEntry = 0;
        if (numHits > 0)
        {
            float dist = hits[0].distance;

            for (int i = 1; i < numHits; i++)
            {
                if (hits[i].distance < dist)
                {
                    closestEntry = i;
                    dist = hits[i].distance;
                }
            }
        }

        return hits[closestEntry];
    }

    /// <summary>
    /// Set by ResetEnemy and counted down only on the default-type path in Update.
    /// </summary>
    float pauseForTimer;
    float projectileTimer = 0;
    // Update is called once per frame
    void Update()
    {
        // Outside the running mode or after game over, everything freezes, including death drift
        // and knockback.
        if (currentGameMode != NinjaGameMode.Running || gamePlayer.IsGameOver)
            return;

        if (isDead)
        {
            // While dead, the enemy only drifts along deathVelocity until Poof and DeactivateNinja
            // remove it.
            transform.position += deathVelocity * Time.deltaTime;
            deathVelocity.z -= (deathVelocity.z < 0 ? -deathDecel : deathDecel) * Time.deltaTime;
            return;
        }

        // An enemy that falls below y -4000 is killed with 1000 damage and a zero direction, so it
        // does not drift after death.
        if (transform.position.y < -4000)
        {
            TakeDamage(Vector3.zero, 1000);
        }

        if(hitTimer > 0)
        {
            hitTimer -= Time.deltaTime;

            if(hitTimer <= 0)
            {
                SetAnimState(AnimState.IDLE, 0.02f);
                isHit = false;
            }

            // Knockback moves the enemy along hitVelocity. A ray cast down from 100 units above
            // lifts it back onto any surface it has sunk below.
            transform.position += hitVelocity * Time.deltaTime;
            hitVelocity.y -= hitDecel * Time.deltaTime;

            Ray r = new Ray(transform.position + Vector3.up * 100, -Vector3.up);

            RaycastHit h = GetClosestCollision(r);
            if(h.collider && h.point.y > transform.position.y)
            {
                transform.position = h.point;
            }

            return;
        }

        if (!IsSpawned())
            return;

        if(type == EnemyType.Shield)
        {
            ShieldAttackUpdate();
            return;
        }

        if(type == EnemyType.Spear)
        {
            SpearAttackUpdate();
            return;
        }

        if(type == EnemyType.Gopher || type == EnemyType.BombGopher)
        {
            GopherAttackUpdate();
            return;
        }

        if(type == EnemyType.Snake)
        {
            SnakeAttackUpdate();
            return;
        }

        if (type == EnemyType.Shark)
        {
            SharkAttackUpdate();
            return;
        }


        // Default types move and attack only when no pause is pending; otherwise the pause counts
        // down instead.
        if (pauseForTimer <= 0 && hitTimer <= 0)
        {
            UpdateLocomotion();
            DefaultAttackUpdate();
        }
        else
            pauseForTimer -= Time.deltaTime;
    }

    void UpdateLocomotion ()
    {
        Vector3 dif = runNinja.transform.position - transform.position;

        dif.y = 0;

        // When the ninja dies, aggro is cleared without calling RemoveAggroEnemy.
        if (runNinja.IsDead())
        {
            aggroed = false;
            return;
        }

        if (!aggroed)
        {
            // Entering aggro registers the enemy with the ninja's pointer list using a type per
            // EnemyType. Default and Shield also show the exclamation mark; Spear and the gophers
            // register nothing.
            if (dif.magnitude < aggroDistance || aggroDistance == 0)
            {
                aggroed = true;

                switch(type)
                {
                    case EnemyType.Default:
                        runNinja.AddAggroEnemy(this.gameObject, PointerController.EnemyType.SAMURAI);
                        AggrosExclamation();
                        break;
                    case EnemyType.Spear:
                        break;
                    case EnemyType.Gopher:
                        break;
                    case EnemyType.BombGopher:
                        break;
                    case EnemyType.DefaultBig:
                        runNinja.AddAggroEnemy(this.gameObject, PointerController.EnemyType.BIGSAMURAI);
                        break;
                    case EnemyType.DefaultDark:
                        runNinja.AddAggroEnemy(this.gameObject, PointerController.EnemyType.DARK);
                        break;
                    case EnemyType.Shield:
                        runNinja.AddAggroEnemy(this.gameObject, PointerController.EnemyType.SAMURAI);
                        AggrosExclamation();
                        break;
                    default:
                        break;
                }
            }
        }

        // Aggro drops only past aggroDistance plus 100. For example, with aggroDistance 200 the
        // enemy aggroes under 200 and gives up only beyond 300.
        if (aggroed && aggroDistance != 0 && dif.magnitude > aggroDistance + 100f)
        {
            aggroed = false;
            runNinja.RemoveAggroEnemy(this.gameObject);
            SetAnimState(AnimState.IDLE, 0.02f);
        }

        // These transitions run whether or not the enemy is aggroed. RUN becomes PREP under 50
        // units, and any state returns to RUN beyond 65, which aborts a prepare or a lunge.
        if (attackState == AttackState.RUN && dif.magnitude < 50)
        {
            attackState = AttackState.PREP;
            // The facing is recorded on entering PREP. CheckPrepAngle ends PREP early once the
            // enemy has turned more than 60 degrees from it; for example, entering at yaw 10 and
            // reaching yaw 80 gives a 70 degree change.
            prepAngle = transform.eulerAngles;
            SetAnimState(AnimState.READYATTACK, 0.02f);
        }else if (dif.magnitude > 65)
        {
            attackState = AttackState.RUN;
            
        }

        if (attackState == AttackState.PREP)
        {
            prepareAttackTimer -= Time.deltaTime;
            if (prepareAttackTimer < 0 || CheckPrepAngle())
            {
                prepareAttackTimer = prepareAttackTime;
                attackState = AttackState.LUNGE;
                SetAnimState(AnimState.LUNGE, 0.02f);
            }
        }

        if (attackState == AttackState.LUNGE)
        {
            // A lunge moves at 150 units per second for lungeTime, compared with 60 when running.
            ApproachTarget(dif, 150);
            lungeTimer -= Time.deltaTime;
            if(lungeTimer < 0)
            {
                lungeTimer = lungeTime;
                attackState = AttackState.RUN;
            }
        }

        if (aggroed && attackState == AttackState.RUN)
        {
           
            lungeTimer = lungeTime;
            prepareAttackTimer = prepareAttackTime;
            ApproachTarget(dif, 60);

            // The run animation is not forced while ATTACK is playing, so a swing is not cut off.
            if (animState != AnimState.ATTACK)
            {
                SetAnimState(AnimState.RUN, 0.02f);
            }
        }
    }

    /// <summary>
    /// Moves the enemy toward dif at the given speed, then snaps it to the nearest surface hit by a
    /// ray from 12 units above. With no hit, the height is unchanged.
    /// </summary>
    void ApproachTarget(Vector3 dif, float speed)
    {
        velocity = dif.normalized * speed;

        transform.position += velocity * Time.deltaTime;

        Vector3 pos = transform.position;

        Ray r = new Ray(transform.position + Vector3.up * 12f, -Vector3.up);
        RaycastHit h = GetClosestCollision(r);
        if (h.collider)
            pos.y = h.point.y;

        transform.position = pos;
    }

    void Attack()
    {
        SetAnimState(AnimState.ATTACK, 0.02f);
        // Resetting the prepare timer here means a strike always restarts the full PREP wait.
        prepareAttackTimer = prepareAttackTime;

        if(soundController)
        {
            // The sound casts assume the SoundController subtype matches the enemy type.
            if (type == EnemyType.Default)
            {
                ((EnemySoundController)soundController).PlayAttack();
            }
            else if (type == EnemyType.BombGopher)
            {
                ((GopherSoundController)soundController).PlayPunch();
            }
        }
        
    }

    public void PlayAttackFX ()
    {
        // Only Default and DefaultBig have attack effects; every other type does nothing here.
        if (fx)
        {
            switch(type){
                case EnemyType.Default:
                    fx.PlayDefaultAttackEffect();
                    break;
                case EnemyType.DefaultBig:
                    fx.PlayGiantAttackEffect();
                    break;
                default:
                    break;
            }
        }
    }

    public void TakeDamage(Vector3 d, float a, bool force = false)
    {
        Debug.Log("Take Damage: " + a);
        // The damage number is truncated to an int, so 1.7 damage shows as 1. This happens, along
        // with the camera shake at the end, even when the enemy is already dead.
        FindObjectOfType<FloatingTextController>().AddDamageNumbers(this.gameObject, (int)a);

        currentHealth -= a;
        // force sets health to zero regardless of the amount, which guarantees the death branch
        // unless the enemy is already dead.
        if (force)
            currentHealth = 0;

        if (!isDead && currentHealth > 0)
        {
            if (fx)
            {
                fx.PlayHitEffect();
            }

            hitTimer = 0.3f;
            isHit = true;
            // Knockback lasts 0.3 seconds at 150 units per second, opposite to d and keeping d's
            // vertical part.
            hitVelocity = d.normalized * -(150);

            SetAnimState(AnimState.HIT, 0.02f);

            FlashHit();
        }
        else if(!isDead && currentHealth <= 0)
        {
            if (fx)
            {
                fx.PlayHitEffect();
            }

            // Only an aggroed enemy was added to the ninja's list, so only an aggroed one is
            // removed.
            if (aggroed)
                runNinja.RemoveAggroEnemy(this.gameObject);

            if (projectile)
            {
                projectile.OnParentDeath();
            }

            isDead = true;
            SetAnimState(AnimState.DEATH, 0.02f);
            d.y = 0;
            // Death drift is flattened to the ground plane, moves opposite to d at 250 units per
            // second, and is later slowed by deathDecel.
            deathVelocity = d.normalized * -250;

            // Smoke starts 0.25 seconds after death, and the object deactivates 0.5 seconds after
            // that.
            SafeInvoke.Invoke(this, Poof, 0.25F);

            FlashHit();

            if (GetComponent<EnemySoundController>())
            {
                GetComponent<EnemySoundController>().PlayDie();
            }
                
            if (gameStats)
            {
                gameStats.IncNinjasKilled();

                
            }
        }

        StartCoroutine(Camera.main.GetComponent<GolfCameraBehaviour>().Shake(0.15f, 2f, true));
    }

    void Poof()
    {
        SafeInvoke.Invoke(this, DeactivateNinja, 0.5F);
        StartSmokeEffect();
    }

    private void DeactivateNinja()
    {
        transform.gameObject.SetActive(false);
    }

    public void StartSmokeEffect()
    {
        if(fx)
        {
            fx.PlayDieEffect();
        }
    }
    public Material redMat;

    /// <summary>
    /// Together with the three coroutines below, this flashes the first child renderer red, normal,
    /// red, normal, in steps of 0.1 seconds.
    /// </summary>
    void FlashHit()
    {
        var renderer = GetComponentInChildren<Renderer>();
        var normalMat = renderer.material;

        renderer.material = redMat;

        StartCoroutine(FlashHitEnd(normalMat));
    }

    IEnumerator FlashHitEnd(Material originalMat)
    {
        yield return new WaitForSeconds(0.1f);
        GetComponentInChildren<Renderer>().material = originalMat;

        StartCoroutine(FlashHit2(originalMat));
    }

    IEnumerator FlashHit2(Material originalMat)
    {
        var renderer = GetComponentInChildren<Renderer>();
        // Captures the material restored a moment ago, so the second flash also ends on the
        // original material.
        var normalMat = renderer.material;
        yield return new WaitForSeconds(0.1f);
        renderer.material = redMat;
        StartCoroutine(FlashHitEnd2(normalMat));
    }

    IEnumerator FlashHitEnd2(Material originalMat)
    {
        yield return new WaitForSeconds(0.1f);
        GetComponentInChildren<Renderer>().material = originalMat;
    }

    void AggrosExclamation()
    {
        if (exclamationPoint)
        {
            // The mark is parented to aggroSocket and destroyed after one second. The sound cast
            // assumes an EnemySoundController is present whenever exclamationPoint is set.
            GameObject exclam = Instantiate(exclamationPoint, aggroSocket);
            StartCoroutine(AggroExclaim(exclam));
            ((EnemySoundController)soundController).PlayAggro();
        }
    }

    IEnumerator AggroExclaim(GameObject exclam)
    {
        yield return new WaitForSeconds(1);
        Destroy(exclam);
    }

    bool CheckPrepAngle()
    {
        return Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, prepAngle.y)) > 60;
    }

    void ShieldAttackUpdate()
    {
        Vector3 dif = runNinja.transform.position - transform.position;
        float dify = dif.y;
        dif.y = 0;

        if (runNinja.IsDead())
        {
            aggroed = false;
            return;
        }

        if (!aggroed)
        {
            // The shield enemy aggroes like the default one but shows no exclamation mark, and it
            // drops aggro beyond aggroDistance plus 75.
            if (dif.magnitude < aggroDistance || aggroDistance == 0f)
            {
                aggroed = true;
                
                runNinja.AddAggroEnemy(this.gameObject, PointerController.EnemyType.SAMURAI);
            }
        }

        if (aggroed && aggroDistance != 0f && dif.magnitude > aggroDistance + 75f)
        {
            aggroed = false;
            runNinja.RemoveAggroEnemy(this.gameObject);
            SetAnimState(AnimState.IDLE, 0.02f);
        }

        // Under 30 units it stops advancing and blocks, and it resumes running only beyond 75.
        if (attackState == AttackState.RUN && dif.magnitude < 30)
        {
            attackState = AttackState.BLOCK;
        }
        else if (attackState == AttackState.BLOCK && dif.magnitude > 75)
        {
            attackState = AttackState.RUN;
        }

        if (aggroed && attackState == AttackState.RUN)
        {

            lungeTimer = lungeTime;
            prepareAttackTimer = prepareAttackTime;
            ApproachTarget(dif, 60);
        }

        // The shield turns toward the ninja at no more than shieldRotationSpeed, so a ninja that
        // circles faster than that can reach its unguarded side.
        float maxRadiansDelta = shieldRotationSpeed * Time.deltaTime;
        Vector3 newRotation = Vector3.RotateTowards(transform.forward, dif, maxRadiansDelta, 0f);
        transform.rotation = Quaternion.LookRotation(newRotation);

        if (dif.magnitude < 15 && Mathf.Abs(dify) < 4 && runNinja.IsAttacking())
        {
            Debug.Log("Angle: " + Mathf.Abs(Vector3.Angle(transform.forward, dif)));
            // An attacking ninja within 15 units and 4 vertical units damages the enemy only from
            // more than 30 degrees off its facing; for example, 45 degrees off lands a hit, while
            // 20 degrees off is blocked.
            if(Mathf.Abs(Vector3.Angle(transform.forward, dif)) > 30)
            {
                if (!isHit)
                    TakeDamage(-runNinja.velocity.normalized, runNinja.DealDamage());
            }
            else
            {
                // A blocked attack damages the ninja. No latch applies here, so this repeats on
                // every frame the conditions hold.
                runNinja.TakeDamage(1, transform.position);
            }
        }
    }
}
