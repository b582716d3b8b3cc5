using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Legal info screen navigation.
/// </summary>
public class Manager : MonoBehaviour
{
    // Legal info panel place
    
    // Go back main menu scene
    public string menu = "Menu";

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // Load main menu (legal info)
    public void backMenu()
    {
        SceneManager.LoadScene(menu);
    }

    // Out of the game (legal info)
    public void closeApp()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }
}
