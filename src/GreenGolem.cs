/*
 * A ground golem whose attack is the SpinAttack animation. It runs the shared per-frame update
 * and, through CreateSpinAttack, spawns a copy of the spintAttack prefab at its own position
 * carrying its current damage.
 */
using UnityEngine;

public class GreenGolem : EnemyGround
{
    private readonly string stringAttackAnimState = "SpinAttack";
    public GameObject spintAttack;

    // Use this for initialization
    void Start ()
    {
        InitGreenGolem();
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

    void InitGreenGolem()
    {
        InitGolem();
        hashAttackAnimState = Animator.StringToHash(stringAttackAnimState);
    }
    
    // Se llama en la animación de ataque
    void CreateSpinAttack()
    {
        GameObject bufferSpinAttack = GameObject.Instantiate(spintAttack);
        bufferSpinAttack.transform.position = transform.position;
        SkillDmg bufferSkillDmg = bufferSpinAttack.GetComponent<SkillDmg>();
        // Reads damage when the spin is spawned, so multipliers from ModifyDamage apply to it.
        bufferSkillDmg.Damage = damage;
    }
}
