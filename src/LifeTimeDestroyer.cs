/*
 * Destroys its GameObject once the frame time summed over its Updates reaches maxLifeTime, so a
 * value of zero or less destroys it on the first Update.
 */
using UnityEngine;

public class LifeTimeDestroyer : MonoBehaviour {

    public float maxLifeTime;
    private float timer = 0;
    
	
	// Update is called once per frame
	void Update () {
        CheckForDestroy();
    }

    void CheckForDestroy()
    {
        timer += Time.deltaTime;
        if (timer >= maxLifeTime)
        {
            Destroy(this.gameObject);
        }
    }
}
