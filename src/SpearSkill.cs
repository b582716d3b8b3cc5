/*
 * Moves a spear projectile in a straight line at the velocity Player assigns to Speed, and every
 * 0.05 seconds casts a ray down to find the floor square below it. On entering a new square it
 * marks the previous one idle, marks the new one attacked, stores the damage in it and applies
 * that damage. When the ray hits nothing, the last square is set idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpearSkill : MonoBehaviour {

    private SquareBehaviour currentSquare;
    private Vector3 speed = new Vector3(0, 0, 0);
    public float damage = 10;

    float maxRayDistance = 10;
    string tagFloor = "Floor";
    float coroutineWait = 0.05f;

    // Ver en que casilla estamos
    // Aplicar daño que ya estaba puesto de antes

	public Vector3 Speed
    {
        get
        {
            return speed;
        }

        set
        {
            speed = value;
        }
    }

	// Use this for initialization
	void Start () {
        StartCoroutine(DownwardsRaycast());
    }


    // Update is called once per frame
    void Update()
    {
        float dt = Time.deltaTime;
        // Speed is in units per second, so scaling by deltaTime makes travel independent of frame
        // rate; e.g. 15 units/s over a 0.02 s frame moves 0.3 units.
        transform.position += speed * dt;

    }

    #region detectCell
    IEnumerator DownwardsRaycast()
    {
        Vector3 downwardsDir = -new Vector3(0, 1, 0);
        RaycastHit hitInfo;
        if (Physics.Raycast(transform.position, downwardsDir, out hitInfo, maxRayDistance))
        {
            if (hitInfo.collider.CompareTag(tagFloor))
            {
                SquareBehaviour nextSquare = hitInfo.collider.GetComponent<SquareBehaviour>();
                if (currentSquare != nextSquare)
                {
                    if (currentSquare != null)
                    {
                        currentSquare.CurrentStatePlayer = SquareBehaviour.StateSquarePlayer.idle;
                    }

                    if (nextSquare != null)
                    {
                        nextSquare.CurrentStatePlayer = SquareBehaviour.StateSquarePlayer.attack;

                        nextSquare.DamageSkillPlayer = damage;
                        currentSquare = nextSquare;
                        currentSquare.applyDamageEnemy(damage);
                    }
                }
            }
        }

        else
        {
            if (currentSquare != null)
            {
                currentSquare.CurrentStatePlayer = SquareBehaviour.StateSquarePlayer.idle;
            }
        }
        yield return new WaitForSeconds(coroutineWait);
        // Starts a fresh instance after the wait, so the check repeats for as long as the
        // projectile exists.
        StartCoroutine(DownwardsRaycast());
    }
    #endregion
}
