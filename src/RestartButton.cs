using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Lose-panel restart. It undoes pause state before reloading, since timeScale persists across
/// scene loads.
/// </summary>
public class RestartButton : MonoBehaviour
{
    //Panel lost from Pause script actived
    public Transform lostPanel; 
    
    // Get access to Player Script
    public Player player;


    // Start is called before the first frame update
    void Start()
    {  
    }

    // Update is called once per frame
    void Update()
    {
    }

    //Restart level 1
    public void Restart()
    {
        lostPanel.gameObject.SetActive(false);
        player.GetComponent<Player>().enabled = true;
        // Needed because a scene load keeps Time.timeScale at 0 if it was paused.
        Time.timeScale = 1f;
        Cursor.visible = false;
        SceneManager.LoadScene("Level1");
    }
}
