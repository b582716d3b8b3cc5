/*
 * Loads the scene named by menu when the Back button goes down this frame or while Escape is held.
 * Both inputs are checked every frame in Update.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Back : MonoBehaviour
{
    private bool back;
    public string menu = "Menu";

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        GetInputs();
        if (back)
            Credits();
        if (Input.GetKey(KeyCode.Escape))
            SceneManager.LoadScene(menu);
    }
    public void Credits()
    {
        SceneManager.LoadScene(menu);
    }
    private void GetInputs()
    {
        back = Input.GetButtonDown("Back");
    }

}
