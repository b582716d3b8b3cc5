/*
 * Stores a damage amount that Player subtracts from health on trigger hits.
 */
using UnityEngine;

public class SkillDmg : MonoBehaviour {

    private float damage;

    public float Damage
    {
        get
        {
            return damage;
        }

        set
        {
            damage = value;
        }
    }
}
