using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main menu scene loads and quit confirmation. GetInputs is not called from Update, so the
/// keyboard fields stay at their defaults.
/// </summary>
public class ButtonController : MonoBehaviour
{
    //Final scene script main menu
    //Create a options in main menu 
    //Control depends on keys or the button, you can select from both
    public string game = "Level1"; //Select play go to main game
    public string controls = "Controls"; //Select controls go to area with control explanation

    public string credits = "Credits"; //Select control go to player credits 

    public Transform menuScreen; //For getting access to the rest of the buttons (exitGame)
    public Transform exitScreen; //For back when exageration of button "no" is happened
    
    private Vector2 selectOption; //Go to main game if play is pressed
    private bool optionSelected; //Boolean for selecting option

    //Control the repeated times the buttons are pressed before change the scene
    //Because it start to be disappointing for players wait 3 seconds when pressed
    private float counter = 0;
    private float timer = 0;
    private float counterExit = 0;
    private float timerExit = 0;
    public float timeResponse = 1f;

    public Button play;
    public Button ctrl;
    public Button creds;
    public Button exit;

    public void PlayButton() 
    {
        SceneManager.LoadScene(game);
    }
    public void ControlsButton()
    {
        SceneManager.LoadScene(controls);
    }
    public void CreditsButton()
    {
        SceneManager.LoadScene(credits);
    }

    //Exit button loads the scene asking "are you sure?"
    public  void ExitButton()
    {
        // The scene name is fixed here rather than exposed like the others.
        SceneManager.LoadScene("Exit");
    }
    public void ExitYes()
    {       
        // Application.Quit does nothing in the editor.
        Application.Quit();
    }
    public void ExitNo()
    {
        // Returns from the confirmation screen by swapping panel visibility within the scene.
        menuScreen.gameObject.SetActive(true);
        exitScreen.gameObject.SetActive(false);
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
    private void GetInputs()
    {
        selectOption.y = Input.GetAxis("Vertical");
        optionSelected = Input.GetButton("Submit");
        selectOption.x = Input.GetAxis("Horizontal");
    }
}
