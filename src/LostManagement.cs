using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Lose and win screen. It stays disabled from Awake until something sets enabled to true, and
/// OnEnable then freezes enemies and tiles.
/// </summary>
public class LostManagement : MonoBehaviour
{
    //Lost texts
    [Header("Texts")]

    //Main text
    public Text lostText;
    //Restart other scores
    public EnemyManager enemyManager;

    private List<EnemyGround> enemies;

    //Level 1 to restart level
    public string levelString = "Level1";
    
    [Header("Panel Lost")]

    //Finish text
    public SquaresManager squaresManager;
    public Text finishText;

    //Panel lost from Pause script actived
    public Transform lostPanel; 

    //Buttons from Pause script for restart level and go to main menu
    public Button menu;
    public Button restart;

    //Horizontal input used to choose an option
    private Vector2 selectOption; 
    //Boolean for selecting option
    private bool optionSelected;
    //Counts how many times the player have pressed the buttons (Restart and Menu)
    //Depend on if it is odd or even the player will select one option or another
    private int counter;
    // Menu scene
    public string menuString = "Menu";

    #region Life&Destruction

    // Hide the lost text and panel until the script is enabled
    private void Awake()
    {
        lostText.enabled = false;
        // Disabling here keeps Update from reading menu input during play, and makes a later
        // enable fire OnEnable.
        enabled = false;
        lostPanel.gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Get player keyboard or gamepad inputs
        GetInputs();
    }

    // If the script is called from another script text lost appears
    private void OnEnable()
    {
        // Enable losing text
        lostText.enabled = true;

        // Shares the manager's live list, not a copy.
        enemies = enemyManager.Enemies;
        // When player loses stop enemies and blocks
        DisableEnemies();
        // Resets every tile to white so no colour effect stays visible behind the panel.
        DisableSquares();

        // Enable losing panel and set buttons
        lostPanel.gameObject.SetActive(true);
        Cursor.visible = true;

        //Allow to press buttons in order to select the next scene
        // Depend on times player presses the buttons can load level 1 or main menu
        if (selectOption.x > 0)
        {
            // OnEnable runs once per enable, so this choice logic only sees the input from the
            // last frame before the panel opened.
            counter += 1;
        }
        // Just for having 2 sides to press (number pair and impar)
        else if (selectOption.x < 0)
        {
            counter -= 1;
        }

        //Play level 1 button pressed if it's even
        if (counter % 2 == 0)
        {
            // Even counter, including the starting 0, selects Restart; odd selects Menu.
            restart.Select();
            if (optionSelected == true)
            {
                Restart();
            }
        }

        //Select menu button if it's impair
        else
        {
            menu.Select();
        }
    }

    //Restart level 1
    public void Restart()
    {
        SceneManager.LoadScene(levelString);
    }

    private void DisableEnemies()
    {
        Wave waveScript = FindObjectOfType<Wave>();
        // Removing the Wave component stops further spawning and the next-wave chain.
        Destroy(waveScript);
        foreach(EnemyGround enemy in enemies)
        {
            enemy.enabled = false;
        } 
    }

    private void DisableSquares()
    {
        // ArraySquare is null until SquaresManager.Start has run.
        if(squaresManager.ArraySquare != null)
        {
            foreach(SquareBehaviour square in squaresManager.ArraySquare)
            {
                square.Rend.material.color = Color.white;
                square.CurrentColor = Color.white;
                square.enabled = false;
            }
            squaresManager.enabled = false;
        }
    }
    #endregion

    #region Auxiliar

    // Boolean to look which key has been pressed
    private void GetInputs()
    {
        selectOption.x = Input.GetAxisRaw("Horizontal");
        // True only on the frame Submit is released.
        optionSelected = Input.GetButtonUp("Submit");
    }
    #endregion
}
