/*
 * A ground golem whose attack is the ShockwaveAttack animation. SetShockwavePos records the
 * player's position, and CreateExplosionFX later spawns the explosionFX prefab there with the
 * golem's current damage. The blast therefore lands where the player was when the position was
 * recorded, not where they are now. It overrides two base steps: it keeps rotating toward the
 * player even while the attack animation plays, and during the attack it only halts the agent
 * without changing updateRotation.
 */
using UnityEngine;

public class RedGolem : EnemyGround
{
    private readonly string stringAttackAnimState = "ShockwaveAttack";
    public GameObject explosionFX;

    private Vector3 shockwaveCastPos;

    // Use this for initialization
    void Start ()
    {
        InitRedGolem();
    }

    // Update is called once per frame
    void Update ()
    {
        float dt = Time.deltaTime;
        FactsAttackAnim(dt);
        UpdateState(dt);
        if (healingActivated)
            healEnemy(healing);
    }

    void InitRedGolem()
    {
        InitGolem();
        hashAttackAnimState = Animator.StringToHash(stringAttackAnimState);
    }

    void SetShockwavePos()
    {
        // If this has not run before CreateExplosionFX, the blast spawns at the previously
        // recorded spot, or at the world origin the first time.
        shockwaveCastPos = player.position;
    }

    void CreateExplosionFX()
    {
        GameObject bufferExplosionFX = GameObject.Instantiate(explosionFX);
        bufferExplosionFX.transform.position = shockwaveCastPos;
        SkillDmg bufferSkillDmg = bufferExplosionFX.GetComponent<SkillDmg>();
        // Copies damage at spawn time, so modifiers applied afterwards do not change this blast.
        bufferSkillDmg.Damage = damage;
    }

    protected override void RotatingBeforeAttacking(float dt)
    {
        Vector3 bufferPosition = new Vector3(player.position.x, transform.position.y, player.position.z) - transform.position;

        float desiredAngle = Mathf.Atan2(bufferPosition.z, bufferPosition.x) * Mathf.Rad2Deg;
        float actualAngle = Mathf.Atan2(transform.forward.z, transform.forward.x) * Mathf.Rad2Deg;

        // Damping
        SmoothFaceToPlayer(dt * smoothFactorRotating);

        float marginError = 5f;
        // Same 5 degree window as the base class, measured on the heading from before this frame's
        // turn.
        if (Mathf.Abs(Mathf.DeltaAngle(actualAngle, desiredAngle)) <= marginError)
        {
            currentState = StateGolem.Attacking;
            navMeshAgent.enabled = false;
            animatorController.CrossFade(hashAttackAnimState, crossFadeAnimTime);
        }

    }

    protected override void FactsAttackAnim(float dt)
    {
        if (animatorController.GetCurrentAnimatorStateInfo(0).shortNameHash != hashAttackAnimState)
            IncreaseTimerBetweenAttacks(dt);
        else
            navMeshAgent.velocity = Vector3.zero;
    }
}
