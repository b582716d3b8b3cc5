using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Toggles pause on the Pause button unless the player is dead or the lose/win screen is up.
/// </summary>
public class Pause : MonoBehaviour
{
    //After losing a panel we can restart the level or go to main menu

    //Panel pausa
    public GameObject pause;

    //Player script
    public Player player;

    //Buttons Restart and Menu
    public Button resume;
    public Button menu;
    private ResumeButton resumeButton;
    private MenuButton menuButton;
    private bool pauseInput; //Check if P pressed

    private Vector2 selectOption;
    private bool optionSelected;
    private int counter;

    public LostManagement lostManager;
    // Start is called before the first frame update
    void Start()
    {
        //Reverse the effect of pressing pause
        pause.gameObject.SetActive(false);
        Cursor.visible = false;
        resumeButton = resume.GetComponent<ResumeButton>();
        menuButton = menu.GetComponent<MenuButton>();
    }

    // Update is called once per frame
    void Update()
    {
        GetInputs();

        // Calls function when inputs are received

        //If key P pressed and the player is still alive
        if(pauseInput && player.CurrentState != Player.StatePlayer.Death 
        && lostManager.enabled != true)
        {
            if(pause.gameObject.activeInHierarchy == false)
            {
                //Runs the effect of pressing P (panel appears)
                pause.gameObject.SetActive(true);

                //Disables player script
                player.GetComponent<Player>().enabled = false;

                //Stops game (change timeRatio)
                Time.timeScale = 0f;
                Cursor.visible = true;
            }
            else
            {
                //Reverse the effect of pressing pause
                pause.gameObject.SetActive(false);
                player.GetComponent<Player>().enabled = true;
                // Restores normal speed; the pause panel set it to 0.
                Time.timeScale = 1f;
                Cursor.visible = false;
            }
            
        } 

        //Allow to press buttons in order to select the next scene, on every frame the panel is open
        if (pause.gameObject.activeInHierarchy)
        {
            // Depend on times player presses the buttons can load level 1 or main menu
            if (selectOption.x > 0)
            {
                counter += 1;
            }
            else if (selectOption.x < 0)
            {
                counter -= 1;
            }

            if (counter % 2 == 0)
            {
                resume.Select();
                if (optionSelected == true)
                {
                    resumeButton.Resume();
                }
            }
            else
            {
                menu.Select();
                if (optionSelected == true)
                {
                    menuButton.Menu();
                }
            }
        }
    }

    // Get which buttons are pressed from editor
    private void GetInputs()
    {
        pauseInput = Input.GetButtonDown("Pause");
        selectOption.x = Input.GetAxisRaw("Horizontal");
        optionSelected = Input.GetButtonDown("Submit");
    }
}
