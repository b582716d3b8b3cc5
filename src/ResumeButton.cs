using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Unpauses from the pause panel by undoing what Pause did when it opened.
/// </summary>
public class ResumeButton : MonoBehaviour
{
    public GameObject pause;
    public Player player; 

    // Start is called before the first frame update
    void Start()
    {  
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // This should be applied to the button Resume, so when it's pressed pausepanel
    // will disappear and the game continues
    public void Resume()
    {
        pause.gameObject.SetActive(false);
        player.GetComponent<Player>().enabled = true;
        Time.timeScale = 1f;
        // Unlocks the cursor but keeps it hidden for gameplay.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = false;
    }  
}
