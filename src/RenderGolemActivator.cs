using UnityEngine;

/// <summary>
/// Trigger volume that makes golems visible when they enter it.
/// </summary>
public class RenderGolemActivator : MonoBehaviour
{
    /// <summary>
    /// Command used to active enemy render and ui (if trigger with TriggerEnemy is touch)
    /// </summary>
    
    private void OnTriggerEnter(Collider other) 
    {
        // The tag must match exactly; anything else is ignored.
        if(other.gameObject.tag == "enemy")
        {
            //activates enemy render and ui if enemy trigger with TriggerEnemy is touch
            other.GetComponent<EnemyGround>().ActivateRendering();
        }
    }
}
