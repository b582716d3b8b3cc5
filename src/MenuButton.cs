using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Returns to the menu, first restoring time, since timeScale survives scene loads.
/// </summary>
public class MenuButton : MonoBehaviour
{
    public string menu = "Menu";
    // Start is called before the first frame update
    void Start()
    {  
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Menu()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(menu);
    }   
}
