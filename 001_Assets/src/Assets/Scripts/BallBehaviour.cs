/*
 * Simulates a golf ball's flight, bounces and roll with its own fixed-step physics instead of a
 * rigidbody. HitBall and PutBall set the launch velocity, slice and spin and raise inFlight or
 * inPut. UpdateGolfPhysics, which must be called every frame, then runs 0.008-second steps at
 * twice game time through StepFlightPhysics. Around each step it adds wind and slice, reports
 * terrain contacts, spins the model, and calls StopBall when a step asks to stop. The two Predict
 * methods reuse StepFlightPhysics without rolling to find a first bounce. That step function reads
 * the isRolling, spinTimer and physicsStep fields as well as its arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BallBehaviour : MonoBehaviour
{
    /// <summary>
    /// Per-club launch settings. forwardVel and loftVel are the horizontal and vertical launch
    /// speeds at power 1. accuracyModifier scales slice, the spin modifiers scale ballSpin, and
    /// extraDamp is subtracted from bounce damping.
    /// </summary>
    public struct ClubPhysicsProto
    {
        public float forwardVel;
        public float loftVel;
        public float accuracyModifier;
        public float topSpinModifier;
        public float backSpinModifier;
        public float extraDamp;
    }

    // One step of the ball's simulated flight or roll
    public struct BallStepResult
    {
        public Vector3 pos;
        public Vector3 vel;
        public bool bounced;
        public bool shouldStop;
        public GolfTerrain terrain;
    }

    public ClubPhysicsProto currentClubProto;

    /// <summary>
    /// Gravity is added only in the flight branch; a rolling ball ignores it and follows the
    /// terrain normal instead.
    /// </summary>
    public Vector3 gravity = new Vector3(0f, -98.1f, 0f);
    public Vector3 windForce;
    /// <summary>
    /// Only the z part is used, as the putting speed at power 1.
    /// </summary>
    public Vector3 puttingVelocity = new Vector3(0f, 0f, 25f);
    private Vector3 startingPos;
    private Vector3 velocity;
    private Vector3 ballSpin;
    private Vector3 sliceAccel;
    private Vector3 rotationSpeed;

    public float bounceDamp;
    public float stopThreshold;
    public float greenFriction;
    public float putStopThreshold;

    public float sliceWeight;
    public float greenContourWeight;

    private bool hasBounced = false;
    private bool inFlight = false;
    private bool inPut = false;

    private bool inHole = false;
    private float currentPhysicsTimer = 0.0f;
    /// <summary>
    /// The integration step for StepFlightPhysics. UpdateGolfPhysics sets it to 0.008 on every
    /// iteration, and the step argument only sizes the collision look-ahead.
    /// </summary>
    private float physicsStep = 0.008f;
    [HideInInspector]
    public GolfTerrain currentTerrain;

    public GolfParticleController golfParticleController;

    private GamePlayer gamePlayer;

    private bool isRolling;
    /// <summary>
    /// Simulated seconds during which ballSpin keeps being added while the ball rolls; HitBall sets
    /// it to half of the absolute spin.
    /// </summary>
    private float spinTimer;
    /// <summary>
    /// Raised by StopBall; nothing in this class clears it.
    /// </summary>
    public bool waitForEndShot;

    private void Start()
    {
        gamePlayer = this.GetGamePlayer();
        startingPos = transform.position;
        inFlight = false;
        inPut = false;

        currentClubProto.forwardVel = 150.0f;
        currentClubProto.loftVel = 115.0f;

        defaultParent = transform.parent;
    }

    private Transform defaultParent;
    private bool onMovingPlatform;

    private void Update()
    {
        // After a rolling stop, this carries the resting ball along with any moving platform below
        // it. The ray starts 5 units up so that it still hits the surface the ball sits on.
        if (onMovingPlatform)
        {
            RaycastHit hit;
            Vector3 pos = transform.position;
            pos.y += 5.0f;
            if (Physics.Raycast(pos, Vector3.down, out hit))
            {
                MovingTerrainController mtc = hit.collider.GetComponent<MovingTerrainController>();

                if (mtc)
                {
                    Vector3 newPos = transform.position;
                    if (mtc.Forward)
                    {
                        newPos += mtc.speed * mtc.direction * Time.deltaTime;
                    }
                    else
                    {
                        newPos += mtc.speed * (mtc.direction * -1) * Time.deltaTime;
                    }
                    transform.position = newPos;
                }
            }
        }
    }

    public List<EnemyNinjaBehavior> enemyListRef;

    /// <summary>
    /// Advances one step. It rolls when isRolling or forceRoll is set, and flies otherwise.
    /// Position and velocity always integrate with physicsStep, not with step.
    /// </summary>
    public BallStepResult StepFlightPhysics(Vector3 pos, Vector3 vel, float step,
        bool simulateRolling = false, bool forceRoll = false)
    {
        BallStepResult res = new BallStepResult();

        if (isRolling || forceRoll)
        {
            // A rolling ball moves first and is then snapped onto the ground found below it.
            pos = pos + vel * physicsStep;

            RaycastHit outerHit;
            Vector3 upPos = pos;
            upPos.y += 5.0f;

            if (Physics.Raycast(upPos, Vector3.down, out outerHit))
            {
                MovingTerrainController mtc = outerHit.collider.GetComponent<MovingTerrainController>();

                if (mtc)
                {
                    // The platform's move during one step (the steps run at twice the game's time)
                    if (mtc.Forward)
                    {
                        pos += mtc.speed * mtc.direction * physicsStep * 0.5f;
                    }
                    else
                    {
                        pos += mtc.speed * (mtc.direction * -1) * physicsStep * 0.5f;
                    }
                }
            }
            else
            {
                // Nothing at all below the ball means it has left every collider, so the roll
                // ends.
                res.shouldStop = true;
            }


            // RaycastNonAlloc does not sort its hits, so the nearest of up to 10 hits is picked by
            // hand.
            Ray r = new Ray(pos + Vector3.up * 3.0f, -Vector3.up);

            RaycastHit[] hits = new RaycastHit[10];
            int n = Physics.RaycastNonAlloc(r, hits);

            if (n > 0)
            {
                int idx = 1;
                int bestIdx = 0;
                float closest = hits[0].distance;
                for (; idx < n; idx++)
                {
                    if (hits[idx].distance < closest)
                    {
                        bestIdx = idx;
                        closest = hits[idx].distance;
                    }
                }

                Vector3 normal = hits[bestIdx].normal;
                pos = hits[bestIdx].point;
                // Keeps the ball centre 0.5 units above the surface, the same margin the flight
                // branch keeps.
                pos.y += 0.5f;

                GolfTerrain g = hits[bestIdx].transform.gameObject.GetComponent<GolfTerrain>();

                // Without a GolfTerrain component, the roll uses a friction of 10.
                float rollFric = 10.0f;
                if (g != null)
                {
                    rollFric = g.GetTerrainFriction();
                    res.terrain = g;
                }

                vel.y = 0.0f;
                // The vertical speed is cleared, then speed is cut by friction times step along
                // the direction of motion; a friction of 10 removes 0.08 speed per step.
                vel = vel - vel.normalized * physicsStep * rollFric;

                // Pushing along the surface normal makes slopes steer the ball downhill. On flat
                // ground the push is purely upward, and the next step clears it again.
                vel = vel + normal * physicsStep * 45.0f;

                if (spinTimer > 0.0f)
                {
                    vel = vel + ballSpin * physicsStep;
                    spinTimer -= (physicsStep);
                }
            }

            // A rolling stop needs both low speed and spent spin. The onMovingPlatform flag lets
            // Update carry the ball if the ground is a moving platform.
            if (vel.magnitude < putStopThreshold && spinTimer <= 0.0f)
            {
                res.shouldStop = true;
                onMovingPlatform = true;
            }
        }
        else
        {
            Vector3 posStep = pos;
            Vector3 velStep = vel;

            // Explicit Euler: the position moves with the old velocity before gravity is added.
            posStep = posStep + velStep * physicsStep;
            velStep = velStep + gravity * physicsStep;

            // The ray points along the velocity with no length limit; hits that are too far are
            // filtered out below.
            Ray r = new Ray(posStep, velStep * (step + 0.001f));
            
            RaycastHit[] hits = new RaycastHit[10];
            int n = Physics.RaycastNonAlloc(r, hits);
            if (n > 0)
            {
                int idx = 1;
                int bestIdx = 0;
                // Hits on layer 9 are skipped. If every hit is on that layer, bestIdx stays 0 and
                // the check below rejects it.
                float closest = hits[0].transform.gameObject.layer != 9 ? hits[0].distance : float.MaxValue;
                for (; idx < n; idx++)
                {
                    if (hits[idx].distance < closest && hits[idx].transform.gameObject.layer != 9)
                    {
                        bestIdx = idx;
                        closest = hits[idx].distance;
                    }
                }
                // A hit counts as contact only within this step's travel plus 0.5. At speed 100
                // with a step of 0.008, that is 0.9 + 0.5 = 1.4 units.
                if (hits[bestIdx].distance < velStep.magnitude * (step + 0.001) + 0.5 && hits[bestIdx].transform.gameObject.layer != 9)
                {
                    GolfTerrain g = hits[bestIdx].transform.gameObject.GetComponent<GolfTerrain>();

                    if (hits[bestIdx].distance < 0.5)
                    {
                        // If the ball is already closer than 0.5 to the surface, it is pulled back
                        // along its path to restore the margin.
                        posStep = posStep - velStep.normalized * (0.5f - hits[bestIdx].distance);
                    }

                    // Damping order: the terrain value replaces bounceDamp, the bouncy ball
                    // overrides both with 0.6, then the club's extraDamp is subtracted and the
                    // result is floored at 0.
                    float tempBounce = bounceDamp;
                    if (g != null)
                    {
                        tempBounce = g.GetTerrainDamp();
                        res.terrain = g;
                    }
                    if (BouncyBall)
                    {
                        tempBounce = 0.6f;
                    }

                    velStep = Vector3.Reflect(velStep, hits[bestIdx].normal);

                    tempBounce -= currentClubProto.extraDamp;

                    if (tempBounce < 0.0f)
                    {
                        tempBounce = 0.0f;
                    }
                    velStep *= tempBounce;

                    res.bounced = true;
                    // Spin is added once at each bounce.
                    velStep = velStep + ballSpin;

                    // A bounce weaker than 12 upward ends the flight. In the real run it switches
                    // to rolling; in a prediction it stops, and the bouncy ball flag is cleared
                    // only on this path.
                    if (velStep.y < 12.0f)
                    {
                        if (simulateRolling)
                        {
                            isRolling = true;
                        }
                        else
                        {
                            res.shouldStop = true;

                            if (BouncyBall)
                            {
                                BouncyBall = false;
                            }
                        }
                    }
                }
            }
            else if(simulateRolling)
            {
                // With no surface contact in the real run, every live enemy within 10 units takes
                // damage. The ball is reflected horizontally off that enemy, its speed is cut to
                // 0.4, and any downward speed is turned into half as much upward speed.
                foreach (EnemyNinjaBehavior enemy in enemyListRef)
                {
                    if (!enemy.IsDead())
                    {
                        Vector3 dir = enemy.transform.position - posStep;
                        if (dir.magnitude < 10.0f)
                        {
                            enemy.TakeDamage(-dir.normalized * 150.0f, 100.0f, false);
                            dir.y = 0.0f;
                            velStep = Vector3.Reflect(velStep, dir.normalized);
                            velStep *= 0.4f;
                            if (velStep.y < 0.0f)
                            {
                                velStep.y *= -0.5f;
                            }
                            res.bounced = true;
                        }
                    }
                }
            }

            // A ball that falls below -3000 is treated as lost and stops.
            if (posStep.y < -3000.0f)
            {
                res.shouldStop = true;
            }

            pos = posStep;
            vel = velStep;
        }
        res.pos = pos;
        res.vel = vel;

        return res;
    }

    public void UpdateGolfPhysics()
    {
        // This is an accumulator at double game speed. At 60 fps each frame adds 0.0333, which
        // runs 4 steps and carries about 0.0013 into the next frame.
        currentPhysicsTimer += Time.deltaTime * 2.0f;
        float expectedStep = 0.008f;

        while (currentPhysicsTimer >= expectedStep)
        {
            physicsStep = expectedStep;
            currentPhysicsTimer -= expectedStep;

            if (inHole)
            {
                // In the hole, the ball sinks 0.08 per step, which is 20 units per game second.
                transform.position -= Vector3.up * physicsStep * 10.0f;
            }
            else if (inFlight || inPut)
            {
                // Passing true makes weak bounces turn into a roll instead of a stop.
                BallStepResult res = StepFlightPhysics(transform.position, velocity, physicsStep, true);

                transform.position = res.pos;
                velocity = res.vel;

                if (!isRolling)
                {
                    // Wind and slice act only while the ball is airborne.
                    velocity = velocity + windForce * physicsStep;
                    velocity = velocity + sliceAccel * physicsStep;

                    if (res.bounced && !hasBounced)
                    {
                        hasBounced = true;
                    }

                    if (res.terrain)
                    {
                        currentTerrain = res.terrain;
                        // In the air, every step that touches terrain is reported, with the
                        // current speed.
                        currentTerrain.OnTerrainCollision(gamePlayer, transform.position, velocity.magnitude);
                    }

                    transform.Rotate(rotationSpeed * physicsStep);
                }
                else
                {
                    if (res.terrain)
                    {
                        currentTerrain = res.terrain;
                        // While rolling, only water contact is reported.
                        if(res.terrain.terrainType == GolfTerrain.TerrainType.WATER)
                        {
                            currentTerrain.OnTerrainCollision(gamePlayer, transform.position, velocity.magnitude);
                        }
                    }

                    // The ball faces its direction of travel, and the dimpled mesh turns in
                    // proportion to speed.
                    transform.forward = velocity.normalized;
                    GeneralFunctions.SearchHierarchy(transform, "Ball_SmallDimples_Skelmesh").transform.Rotate(velocity.magnitude * physicsStep * Vector3.right * (40));
                }

                if (res.shouldStop)
                {
                    StopBall();
                }
            }
        }
    }

    //have to do this check every frame, too volitile for event system
    //because think players shot it into water at a certain point in their swing
    //and that terrain got trespassed
    //but by the time it actually entered the world, it is on another terrain 
    public GolfTerrain GetCurrentTerrain()
    {
        RaycastHit hit;

        // Only colliders on layer 8 are checked. A miss, or a hit without a GolfTerrain, returns
        // the last cached terrain.
        int layerMask = (1 << 8);

        if (Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, layerMask))
        {
            GolfTerrain terrain = hit.collider.GetComponent<GolfTerrain>();
            if (terrain != null)
            {
                currentTerrain = terrain;
            }
        }
        else
        {
            return currentTerrain;
        }

        return currentTerrain;
    }

    public Vector3 CalculateStartingBallVelocity(float power, Vector3 direction)
    {
        // Flattening the direction first means aim pitch is ignored. With the defaults of 150 and
        // 115, power 1 along x gives (150, 115, 0).
        direction.y = 0.0f;
        direction = direction.normalized * currentClubProto.forwardVel * power;
        direction.y = currentClubProto.loftVel * power;
        return direction;
    }

    public Vector3 CalculateStartingBallVelocity(float power, Vector3 direction, ClubPhysicsProto proto)
    {
        direction.y = 0.0f;
        direction = direction.normalized * proto.forwardVel * power;
        direction.y = proto.loftVel * power;
        return direction;
    }

    public ClubPhysicsProto SetupProto(float forward, float loft, float terrain)
    {
        // Only the launch speeds are set; the accuracy, spin and damping modifiers stay 0.
        ClubPhysicsProto proto = new ClubPhysicsProto();
        proto.forwardVel = forward;
        proto.loftVel = loft;

        return proto;
    }

    public void SetupCurrentClubParams(float forwardVel, float loft, float terRelease)
    {
        // Only the launch speeds change; the club's accuracy, spin and damping modifiers keep
        // their values.
        currentClubProto.forwardVel = forwardVel;
        currentClubProto.loftVel = loft;
    }

    public void HitBall(float power, float accuracy, Vector3 direction, float powerPercent, float spin)
    {
        // A hit while the ball is already in flight is ignored.
        if (!inFlight)
        {
            inFlight = true;
            velocity = CalculateStartingBallVelocity(power, direction);
            // powerPercent scales only the vertical launch, so it changes the shot's height, not
            // its forward speed.
            velocity.y *= powerPercent;

            // The slice axis is horizontal and at right angles to the aim. Its length follows the
            // length of the horizontal part of direction.
            sliceAccel = Vector3.Cross(direction, Vector3.up);
            float calcAccel = 0.0f;
            float directionAccel = 1.0f;

            // Slice grows piecewise with the size of accuracy: weight 2 up to 0.2, weight 4 from
            // 0.2 to 0.6, and weight 1 above 0.6. For 0.7 that is 0.4 + 1.6 + 0.1 = 2.1 times
            // accuracyModifier; the sign of accuracy picks the side.
            float newAcc = Mathf.Abs(accuracy);
            if (accuracy < 0.0f)
            {
                directionAccel = -1.0f;
            }

            if (newAcc > 0.6f)
            {
                calcAccel += currentClubProto.accuracyModifier * (newAcc - 0.6f);
                newAcc = 0.6f;
            }

            if (newAcc > 0.2f)
            {
                calcAccel += currentClubProto.accuracyModifier * (newAcc - 0.2f) * 4.0f;
                newAcc = 0.2f;
            }

            if (newAcc > 0.0f)
            {
                calcAccel += currentClubProto.accuracyModifier * (newAcc) * 2.0f;
            }

            // Slower shots get less slice. The factor is speed/250 clamped to 0.3..1, so a speed
            // of 125 halves it.
            float targetNulling = Mathf.Clamp(velocity.magnitude / 250.0f, 0.3f, 1.0f);

            sliceAccel *= (calcAccel * directionAccel * targetNulling);

            // Positive spin uses the topspin modifier and negative spin the backspin modifier. In
            // both cases ballSpin lies along the aim direction.
            spinTimer = Mathf.Abs(spin) * 0.5f;
            if (spin > 0.0f)
            {
                ballSpin = direction * (spin * currentClubProto.topSpinModifier);
            }
            else
            {
                ballSpin = direction * (spin * currentClubProto.backSpinModifier);
            }

            hasBounced = false;
            rotationSpeed.x = 140.0f;
            // Clearing this stops Update from dragging the ball with a platform once it has been
            // hit.
            onMovingPlatform = false;
        }
    }

    public void PutBall(float power, float accuracy, Vector3 direction)
    {
        // The putt starts directly in roll mode, so gravity and bounces never apply. A new putt is
        // ignored while one is running.
        if (!inPut)
        {
            inPut = true;
            isRolling = true;
            onMovingPlatform = false;
            velocity = direction * puttingVelocity.z * power;

            sliceAccel = Vector3.Cross(direction, Vector3.up);
            // The side offset is added to the velocity once, in proportion to speed. A unit
            // direction at power 1 gives speed 25, and accuracy 0.2 then adds 1.25 sideways.
            sliceAccel *= accuracy * velocity.magnitude * 0.25f;

            velocity += sliceAccel;
            transform.rotation = Quaternion.LookRotation(velocity);
        }
    }

    public void StopBall()
    {
        // Clears all motion state so that UpdateGolfPhysics stops stepping the ball.
        inFlight = false;
        inPut = false;
        isRolling = false;
        velocity = Vector3.zero;
        rotationSpeed.x = 0.0f;
        rotationSpeed.z = 0.0f;
        ballSpin = Vector3.zero;
        waitForEndShot = true;
    }

    public void InHole()
    {
        inHole = true;
    }

    public bool InFlight()
    {
        return inFlight;
    }

    public bool InPut()
    {
        return inPut;
    }

    public bool BouncyBall { get; private set; }

    public Vector3 PredictNextBounce()
    {
        // dt only widens the collision look-ahead, because StepFlightPhysics integrates with
        // physicsStep. The search stops after about 1000 steps and then returns the last position
        // reached.
        float dt = 32.0f / 1000.0f;

        Vector3 pos = transform.position;
        Vector3 vel = velocity;
        BallStepResult res;

        res = StepFlightPhysics(pos, vel, dt);

        int iters = 0;
        while (!res.bounced)
        {
            iters++;

            if (iters > 1000)
            {
                break;
            }

            BallStepResult newRes = StepFlightPhysics(res.pos, res.vel, dt);
            res = newRes;
        }

        return res.pos;
    }

    public Vector3 PredictFirstBounce(float pow, Vector3 dir)
    {
        float dt = 32.0f / 1000.0f;

        Vector3 pos = transform.position;
        // Starts from the launch velocity of the current club without powerPercent, and it ignores
        // wind and slice because UpdateGolfPhysics adds those outside StepFlightPhysics.
        Vector3 vel = CalculateStartingBallVelocity(pow, dir);
        BallStepResult res = StepFlightPhysics(pos, vel, dt);

        int iters = 0;
        while (!res.bounced)
        {
            iters++;

            if (iters > 1000)
            {
                break;
            }

            BallStepResult newRes = StepFlightPhysics(res.pos, res.vel, dt);
            res = newRes;
        }

        return res.pos;
    }

    public void SetLocation(Vector3 v)
    {
        transform.position = v;
    }

    public Vector3 GetVelocity()
    {
        return velocity;
    }

    public void ActivateBouncyBall()
    {
        BouncyBall = true;
    }
}
