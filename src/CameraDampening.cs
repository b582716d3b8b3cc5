using UnityEngine;

public class CameraDampening : MonoBehaviour
{
    public GameObject player;
    public float hookeConstant = 2; // an floating point value representing the spring stiffness in newtons per meter.
    public Vector3 offset;
    private Vector3 idealCamPos;

    Player playerComponent;

	// Use this for initialization
	void Start () {
        // Starts exactly at the offset so the spring has nothing to pull on the first frame.
        idealCamPos = new Vector3(player.transform.position.x + offset.x, player.transform.position.y + offset.y, player.transform.position.z + offset.z);
        transform.position = idealCamPos;
        playerComponent = player.GetComponent<Player>();
	}
	
	// Update is called once per frame
	void LateUpdate () {

        // Once the player falls the camera stops following; this frame still runs, later ones do
        // not.
        if (playerComponent.Falling)
        {
            enabled = false;
        }

        float dt = Time.deltaTime;

        idealCamPos = new Vector3(player.transform.position.x + offset.x, player.transform.position.y + offset.y, player.transform.position.z + offset.z);
        Vector3 distance = idealCamPos - transform.position;

        // Pull grows with the gap: with stiffness 2 and a 3 m gap the camera moves 6 m/s toward
        // the ideal position.
        Vector3 force = hookeConstant * distance;
        transform.position += force * dt;
	
	}
}
