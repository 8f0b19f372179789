/*
 * Runs a hammer prop through a repeating swing cycle driven by the state machine in Update. The
 * cycle is: initial delay, swing about z toward angleToGround, pause, swing back to the starting
 * angle, pause, then swing again. cooldownTimer is the single countdown shared by the three
 * waiting stages, and reaching the ground plays a sound and spawns an effect.
 */
using UnityEngine;

public class HammerController : SoundController
{
    public GameObject hammer;
    [Header("Properties")]
    public float angleToGround;
    public float hitSpeed;
    public float resetSpeed;
    public float waitToReset;
    public float waitToSmash;
    public float initialOffset;
    float uprightAngle;
    public Transform hitPoint;
    [Header ("Effects")]
    public AudioClip hitSound;
    public GameObject hitFX;

    enum SmashStage{
        INITOFFSET,
        SMASH,
        COOLDOWN,
        RESET,
        WAITTOSMASH
    }

    SmashStage stage;

    float cooldownTimer;

    bool gizmoSet;

    public override void Start()
    {
        base.Start();
        cooldownTimer = waitToReset;
        // Upright is captured from the hammer's scene pose, so RESET returns it there.
        uprightAngle = hammer.transform.eulerAngles.z;
        stage = SmashStage.INITOFFSET;
        // The first smash waits 1 second plus initialOffset, so an offset of 0.5 gives 1.5
        // seconds.
        cooldownTimer = 1.0f + initialOffset;
    }

    void Update()
    {
        
        switch(stage){
            case SmashStage.INITOFFSET:
            cooldownTimer -= Time.deltaTime;
            if(cooldownTimer <= 0.0f){
                stage = SmashStage.SMASH;
            }
            break;
            case SmashStage.SMASH:
            Vector3 hitAngle = hammer.transform.eulerAngles;
            hitAngle.z += hitSpeed * Time.deltaTime;
            hammer.transform.eulerAngles = hitAngle;
            // DeltaAngle returns the signed shortest turn from the current angle to the ground
            // angle, so this fires once that angle is less than 5 degrees ahead: with the ground
            // at 90, a hammer at 60 gives 30 and keeps swinging, and at 86 it gives 4 and hits.
            if (Mathf.DeltaAngle(hammer.transform.eulerAngles.z, angleToGround) < 5.0f){
                HitGround();
                stage = SmashStage.COOLDOWN;
                cooldownTimer = waitToReset;
            }
            break;
            case SmashStage.COOLDOWN:
            cooldownTimer -= Time.deltaTime;
            if(cooldownTimer <= 0.0f){
                stage = SmashStage.RESET;
            }
            break;
            case SmashStage.RESET:
            Vector3 resetAngle = hammer.transform.eulerAngles;
            resetAngle.z -= resetSpeed * Time.deltaTime;
            hammer.transform.eulerAngles = resetAngle;
            // This mirrors the smash test for a backward turn: with upright at 0, a hammer at 90
            // gives -90 and keeps resetting, and at 4 it gives -4 and moves to waiting.
            if (Mathf.DeltaAngle(hammer.transform.eulerAngles.z, uprightAngle) > -5.0f){
                stage = SmashStage.WAITTOSMASH;
                cooldownTimer = waitToSmash;
            }
            break;
            case SmashStage.WAITTOSMASH:
            cooldownTimer -= Time.deltaTime;
            if(cooldownTimer <= 0.0f){
                stage = SmashStage.SMASH;
            }
            break;
        }
    }

    private void HitGround()
    {
        //We have a collision with the ground
        if (audioSource && hitSound)
        {
            audioSource.clip = hitSound;
            audioSource.Play();
        }

        if (hitPoint && hitFX)
        {
            // The effect gets no parent, so it stays at the hit pose while the hammer moves.
            GameObject hitEffect = Instantiate(hitFX);
            hitEffect.transform.position = hitPoint.position;
            hitEffect.transform.rotation = hitPoint.rotation;
        }
    }

    private void OnDrawGizmos()
    {
        Vector3 smashP = hammer.transform.eulerAngles;
        smashP.z = angleToGround;
        Mesh hammerMesh = hammer.GetComponent<MeshFilter>().sharedMesh;
        if (hammerMesh) {
            Gizmos.DrawWireMesh(hammerMesh, hammer.transform.position, Quaternion.Euler(smashP), hammer.transform.localScale);
        }
    }
}
