/*
 * A ground golem whose attack state is the RightPunchAttack animation. Each frame it updates the
 * attack cooldown, steps the shared state machine, and then heals if healing is switched on.
 */
using UnityEngine;

public class BlueGolem : EnemyGround
{
    private readonly string stringAttackAnimState = "RightPunchAttack";
    public Collider fistCollider;

    // Use this for initialization
    void Start ()
    {
        InitBlueGolem();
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
    
    void InitBlueGolem()
    {
        InitGolem();
        // This has to follow InitGolem, which sets every animation hash except the attack one.
        hashAttackAnimState = Animator.StringToHash(stringAttackAnimState);
    }

    void ActivateFistCollider()
    {
        fistCollider.enabled = true;
    }

    void DeactivateFistCollider()
    {
        fistCollider.enabled = false;
    }
}
