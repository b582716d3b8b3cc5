/*
 * Holds the floor square an explosion effect was spawned on and, when the effect object is
 * destroyed, sets that square's player state back to idle if a square was assigned.
 */
using UnityEngine;

public class ExplosionSkill : MonoBehaviour {

    private SquareBehaviour squareExplosion;

    public SquareBehaviour SquareExplosion
    {
        get
        {
            return squareExplosion;
        }

        set
        {
            squareExplosion = value;
        }
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        
    }

    private void OnDestroy()
    {
        if(squareExplosion!=null)
            squareExplosion.CurrentStatePlayer = SquareBehaviour.StateSquarePlayer.idle;
    }
}
