/*
 * Shared base for ground golems. It runs a per-frame state machine that drives a NavMeshAgent and
 * an Animator toward the player, and it also handles hp, damage, speed and healing. The subclasses
 * shown call InitGolem from Start and set hashAttackAnimState after it. Each frame they call
 * FactsAttackAnim before UpdateState, so the attack cooldown timer is filled before the states
 * read it through IsTimeToAttack. A coroutine started in InitGolem casts a ray downward every
 * coRoutineWait seconds to track which floor square the golem stands on and to register it there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public abstract class EnemyGround : MonoBehaviour
{
    /// <summary>
    /// Dying is entered only from DamageEnemy, and no handler moves out of it.
    /// </summary>
    public enum StateGolem { Idle, MovingToPlayer, RotatingBeforeAttacking, Attacking, Dying }

#region Public variables

    public Transform Player
    {
        get { return player; }
        set { player = value; }
    }

    public float MaxLife
    {
        get { return maxHp; }
        set { maxHp = value; }
    }

    public float InitialDamage
    {
        get { return initialDamage; }
        set { initialDamage = value; }
    }

    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }

    public float Healing
    {
        get { return healing; }
        set { healing = value; }
    }

    public bool HealingActivated
    {
        get { return healingActivated; }
        set { healingActivated = value; }
    }
    public EnemyManager EnemyManager
    {
        get { return enemyManager; }
        set { enemyManager = value; }
    }

#endregion Public variables

#region Private variables

    /// <summary>
    /// Must be assigned before the golem dies, because DamageEnemy removes this golem from its
    /// Enemies list.
    /// </summary>
    protected EnemyManager enemyManager;
    [SerializeField]
    protected HpBar hpBar;
    protected ParticleSystem waveWhirl;
    [SerializeField]
    protected Transform bodyGolem;
    [SerializeField]
    protected string pathToWaveParticle = "RigPelvis/Wave";
    [SerializeField]
    protected float crossFadeAnimTime = 0.2f;
    protected float timeBetweenAttacks = 1f;
    /// <summary>
    /// Starts equal to timeBetweenAttacks, so the first attack is allowed at once.
    /// ChooseIdleOrMovingToPlayer sets it back to 0 to restart the cooldown.
    /// </summary>
    protected float timerBetweenAttacks = 1f;
    /// <summary>
    /// Both smooth factors multiply dt to give the Slerp fraction per frame. At 60 fps, 5 gives
    /// about 0.083 and 40 gives about 0.67 of the remaining turn.
    /// </summary>
    protected float smoothFactorIdle = 5f;
    protected float smoothFactorRotating = 40f;
    protected NavMeshAgent navMeshAgent;
    protected float initialAgentSpeed;
    protected Transform player;
    protected Animator animatorController;
    protected int hashIdleAnimState;
    protected int hashFlyForwardState;
    protected int hashAttackAnimState;
    protected int hashDieAnimTrigger;
    protected StateGolem currentState;
    protected float maxHp;
    protected float currentHp;
    protected bool healingActivated;
    protected float healing;
    protected float damage;
    protected float initialDamage;
    [SerializeField]
    protected float maxRayDistance = 10f;
    [SerializeField]
    protected string tagFloor = "Floor";
    [SerializeField]
    protected float coRoutineWait = 0.1f;
    /// <summary>
    /// Passed as the raycast layer mask, so 1024 selects only layer 10.
    /// </summary>
    protected int layerFloor = 1024;

    protected SquareBehaviour currentSquare;

    [SerializeField]
    protected float bodyPersistencyTime = 3f;
    /// <summary>
    /// Grows in Dying. The object is destroyed once it reaches bodyPersistencyTime.
    /// </summary>
    protected float bodyPersistencyTimer = 0f;

#endregion Private variables
    
#region Protected methods

    /// <summary>
    /// Reads maxHp and initialDamage here. Values set later through MaxLife or InitialDamage
    /// therefore do not reset currentHp or damage.
    /// </summary>
    protected void InitGolem()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        // Kept so that ResetStats can undo the multipliers stacked by ModifySpeed.
        initialAgentSpeed = navMeshAgent.speed;
        navMeshAgent.velocity = Vector3.zero;
        animatorController = GetComponent<Animator>();
        hashIdleAnimState = Animator.StringToHash("Base Layer.Idle");
        hashFlyForwardState = Animator.StringToHash("Base Layer.FlyForward");
        hashDieAnimTrigger = Animator.StringToHash("hasDied");
        currentState = StateGolem.Idle;
        currentHp = maxHp;
        damage = initialDamage;
        // The path is searched below this transform. The Renderer on that child is what
        // ActivateRendering and DeactivateRendering toggle.
        waveWhirl = transform.Find(pathToWaveParticle).GetComponent<ParticleSystem>();
        // The golem starts with its body, wave and hp bar hidden until ActivateRendering is
        // called.
        DeactivateRendering();

        StartCoroutine(DownwardsRaycast());
    }

    /// <summary>
    /// Runs one handler per call. Handlers change currentState themselves, so a new state's handler
    /// first runs on the next frame.
    /// </summary>
    protected virtual void UpdateState(float dt)
    {
        switch (currentState)
        {
            case StateGolem.Idle:
                Idle(dt);
                break;
            case StateGolem.MovingToPlayer:
                MovingToPlayer();
                break;
            case StateGolem.RotatingBeforeAttacking:
                RotatingBeforeAttacking(dt);
                break;
            case StateGolem.Attacking:
                Attacking();
                break;
            case StateGolem.Dying:
                Dying(dt);
                break;
            default:
                Debug.Log("StateGolem not found " + currentState);
                break;
        }
    }

    /// <summary>
    /// Turns slowly toward the player while in range. If the player leaves stopping distance, the
    /// golem starts chasing. Otherwise it attacks as soon as the cooldown is full, without the
    /// RotatingBeforeAttacking alignment step.
    /// </summary>
    protected virtual void Idle(float dt)
    {
        SmoothFaceToPlayer(dt * smoothFactorIdle);

        if (MagnitudeToPlayer() > navMeshAgent.stoppingDistance)
        {
            currentState = StateGolem.MovingToPlayer;
            // The agent is enabled only in MovingToPlayer. Every other transition disables it.
            navMeshAgent.enabled = true;
            animatorController.CrossFade(hashFlyForwardState, crossFadeAnimTime);
        }
        else if (IsTimeToAttack())
        {
            currentState = StateGolem.Attacking;
            navMeshAgent.enabled = false;
            animatorController.CrossFade(hashAttackAnimState, crossFadeAnimTime);
        }
    }

    protected virtual void MovingToPlayer()
    {
        // The destination is refreshed every frame, so the agent follows a moving player.
        navMeshAgent.SetDestination(player.position);

        if (MagnitudeToPlayer() <= navMeshAgent.stoppingDistance && !IsTimeToAttack())
        {
            currentState = StateGolem.Idle;
            navMeshAgent.enabled = false;
            animatorController.CrossFade(hashIdleAnimState, crossFadeAnimTime);
        }
        else if (MagnitudeToPlayer() <= navMeshAgent.stoppingDistance && IsTimeToAttack())
        {
            // No cross-fade here. The current animation keeps playing until the golem faces the
            // player and the attack starts.
            currentState = StateGolem.RotatingBeforeAttacking;
            navMeshAgent.enabled = false;
        }
    }

    protected virtual void RotatingBeforeAttacking(float dt)
    {
        // Turning waits while the attack animation is still the current state. The golem stays in
        // this state until that animation ends.
        if (animatorController.GetCurrentAnimatorStateInfo(0).shortNameHash != hashAttackAnimState)
        {
            Vector3 bufferPosition = new Vector3(player.position.x, transform.position.y, player.position.z) - transform.position;

            // Both angles are measured in the XZ plane with Atan2(z, x); their difference is taken
            // across the ±180 wrap.
            float desiredAngle = Mathf.Atan2(bufferPosition.z, bufferPosition.x) * Mathf.Rad2Deg;
            // Both angles are read before this frame's rotation, so the check sees last frame's
            // heading.
            float actualAngle = Mathf.Atan2(transform.forward.z, transform.forward.x) * Mathf.Rad2Deg;

            SmoothFaceToPlayer(dt * smoothFactorRotating);

            // Example: a heading of 170 and a target of -175 give DeltaAngle 15, so the golem
            // keeps turning. A heading of 178 and a target of -179 give 3, so it attacks.
            float marginError = 5f;
            if (Mathf.Abs(Mathf.DeltaAngle(actualAngle, desiredAngle)) <= marginError)
            {
                currentState = StateGolem.Attacking;
                navMeshAgent.enabled = false;
                animatorController.CrossFade(hashAttackAnimState, crossFadeAnimTime);
            }
        }
    }

    /// <summary>
    /// While the player stays within stopping distance this does nothing, and the state remains
    /// Attacking.
    /// </summary>
    protected virtual void Attacking()
    {
        // Este if provoca que siempre estos enemigos vayan hacia el player, aunque este a una gran distancia
        if (MagnitudeToPlayer() > navMeshAgent.stoppingDistance)
        {
            currentState = StateGolem.MovingToPlayer;
            navMeshAgent.enabled = true;

            AnimatorStateInfo animState = animatorController.GetCurrentAnimatorStateInfo(0);
            
            // Example: clip length 2 and normalizedTime 2.1 give 0.1, so the attack is cross-faded
            // in again. normalizedTime 1.1 gives 1.1, so nothing happens.
            if (animState.shortNameHash == hashAttackAnimState && animState.normalizedTime % animState.length <= 0.2f)
            {
                animatorController.CrossFade(hashAttackAnimState, crossFadeAnimTime);
            }
        }
    }

    /// <summary>
    /// Runs every frame while dying, repeating the shutdown steps. With the default
    /// bodyPersistencyTime of 3, the body stays about 180 frames at 60 fps.
    /// </summary>
    protected virtual void Dying(float dt)
    {
        navMeshAgent.enabled = false;
        animatorController.SetTrigger(hashDieAnimTrigger);
        GetComponent<CapsuleCollider>().enabled = false;
        hpBar.gameObject.SetActive(false);
        bodyPersistencyTimer += dt;
        if (bodyPersistencyTimer >= bodyPersistencyTime)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Outside the attack animation the cooldown fills and the agent rotates the golem. During the
    /// attack the agent is halted and stops rotating it.
    /// </summary>
    protected virtual void FactsAttackAnim(float dt)
    {
        if (animatorController.GetCurrentAnimatorStateInfo(0).shortNameHash != hashAttackAnimState)
        {
            IncreaseTimerBetweenAttacks(dt);
            navMeshAgent.updateRotation = true;
        }
        else
        {
            navMeshAgent.velocity = Vector3.zero;
            navMeshAgent.updateRotation = false;
        }
    }
    
    protected void SmoothFaceToPlayer(float factoredDt)
    {
        // The target is flattened to the golem's own height, so only yaw changes. A factoredDt of
        // 1 or more snaps straight to facing the player.
        Vector3 bufferPosition = new Vector3(player.position.x, transform.position.y, player.position.z) - transform.position;
        Quaternion newRotation = Quaternion.LookRotation(bufferPosition, Vector3.up);
        transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, factoredDt);
    }
    
    protected float MagnitudeToPlayer()
    {
        // Uses full 3D distance, height included, unlike the flattened facing calculations.
        return (player.position - transform.position).magnitude;
    }
    
    protected void IncreaseTimerBetweenAttacks(float dt)
    {
        // Stops once full, overshooting by at most one frame: 0.99 + 0.0167 ends at 1.0067.
        if (timerBetweenAttacks < timeBetweenAttacks)
            timerBetweenAttacks += dt;
    }
    
    protected bool IsTimeToAttack()
    {
        return timerBetweenAttacks >= timeBetweenAttacks;
    }
    
    protected bool HasDied()
    {
        // Exactly zero hp counts as dead.
        if (currentHp <= 0f)
        {
            return true;
        }
        return false;
    }
    
    protected void ChooseIdleOrMovingToPlayer()
    {
        // Restarts the cooldown, then picks a state by distance. The idle cross-fade uses 0, so it
        // snaps instantly.
        timerBetweenAttacks = 0f;

        if (MagnitudeToPlayer() <= navMeshAgent.stoppingDistance)
        {
            currentState = StateGolem.Idle;
            navMeshAgent.enabled = false;
            animatorController.CrossFade(hashIdleAnimState, 0f);
        }
        else
        {
            currentState = StateGolem.MovingToPlayer;
            navMeshAgent.enabled = true;
            animatorController.CrossFade(hashFlyForwardState, crossFadeAnimTime);
        }
    }

#endregion Protected methods

#region Public methods

    /// <summary>
    /// On reaching zero, hp is clamped to 0, the golem is dropped from the manager and set to
    /// Dying. Example: 30 hp taking 50 ends at 0, not -20. The bar is updated in both cases.
    /// </summary>
    public void DamageEnemy(float damage)
    {
        currentHp -= damage;
        
        if (HasDied())
        {
            currentHp = 0f;
            enemyManager.Enemies.Remove(this);
            currentState = StateGolem.Dying;
        }

        hpBar.UpdateHpBar(maxHp, currentHp);
    }

    /// <summary>
    /// Multiplicative and stacking. Two calls with 0.5 leave a quarter of the speed until
    /// ResetStats. The null check covers calls made before InitGolem has cached the agent.
    /// </summary>
    public void ModifySpeed(float speedModifier)
    {
        // Si está en la plataforma donde le spawnea el enemigo
        // El agent está desactivado y peta
        if (navMeshAgent != null)
            navMeshAgent.speed *= speedModifier;
    }
    
    /// <summary>
    /// Also stacks multiplicatively, and ResetStats restores initialDamage.
    /// </summary>
    public void ModifyDamage(float damageModifier)
    {
        damage *= damageModifier;
    }

    protected void healEnemy(float healing)
    {
        float dt = Time.deltaTime;
        // Heals healing per second, capped so hp does not pass maxHp.
        float remainedToHeal = this.maxHp - this.currentHp;
        // Example: healing 10, dt 0.02, at 95 of 100 hp. The remaining 5 is clamped to 0.2, giving
        // 95.2. At full hp the clamp gives 0.
        remainedToHeal = Mathf.Clamp(remainedToHeal, 0f, healing * dt);
        this.currentHp += remainedToHeal;
        hpBar.UpdateHpBar(maxHp, currentHp);
    }

    /// <summary>
    /// Restores the damage and speed values captured in InitGolem, discarding all stacked
    /// modifiers.
    /// </summary>
    public void ResetStats()
    {
        damage = initialDamage;
        // Si está en la plataforma donde le spawnea el enemigo
        // El agent está desactivado y peta
        if (navMeshAgent != null)
            navMeshAgent.speed = initialAgentSpeed;
    }

    public void InstantKill()
    {
        // Brings any hp up to maxHp to zero through the normal death path.
        DamageEnemy(maxHp);
    }

    public void ActivateRendering()
    {
        // Mostrar la barra de HP
        hpBar.gameObject.SetActive(true);
        // Activar el particle system de la ola del body del golem
        waveWhirl.GetComponent<Renderer>().enabled = true;
        // Activar el skinnedmesh render del body del golem
        bodyGolem.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = true;
    }

    /// <summary>
    /// Only hides the golem. Update keeps running, so it still moves and attacks while invisible.
    /// </summary>
    public void DeactivateRendering()
    {
        // Ocultar la barra de HP
        hpBar.gameObject.SetActive(false);
        // Desactivar el particle system de la ola del body del golem
        waveWhirl.GetComponent<Renderer>().enabled = false;
        // Desactivar el skinnedmesh render del body del golem
        bodyGolem.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
    }

    
    #endregion Public methods

    #region Settle enemie in ground

    /// <summary>
    /// On reaching a floor-tagged collider whose SquareBehaviour differs from the current one,
    /// moves this golem's registration from the old square to the new one. AddEffect is called only
    /// on that change. If nothing is hit, the golem stays registered on its last square.
    /// </summary>
    protected IEnumerator DownwardsRaycast()
    {
        RaycastHit hitInfo;

        if (Physics.Raycast(transform.position, -Vector3.up, out hitInfo, maxRayDistance, layerFloor))
        {
            // Si es el suelo
            if (hitInfo.collider.CompareTag(tagFloor))
            {
                SquareBehaviour nextSquare = hitInfo.collider.GetComponent<SquareBehaviour>();

                if (currentSquare != nextSquare)
                {
                    // Si estaba en un suelo, quitarlo de la lista de enemigos dentro
                    if (currentSquare != null)
                        currentSquare.EnemiesIn.Remove(this);

                    currentSquare = nextSquare;
                    currentSquare.EnemiesIn.Add(this);
                    currentSquare.AddEffect(this);
                }
            }
        }

        yield return new WaitForSeconds(coRoutineWait);
        // Starts a fresh instance after the wait and ends this one, so one check repeats every
        // coRoutineWait seconds while the object lives.
        StartCoroutine(DownwardsRaycast());
    }

    #endregion Settle enemie in ground
}
