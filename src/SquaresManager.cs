/*
 * Drives every square in the scene through one shared colour cycle: default colour, a blink toward
 * a randomly chosen colour, then a hold on that colour, and back. Start gathers all
 * SquareBehaviour objects once, and Update dispatches on currentState. Each state method advances
 * one shared timer, resets it when its duration ends and moves to the next state. Effects on the
 * player and on enemies standing on squares are applied when the blink ends and reset when the
 * colour hold ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class SquaresManager : MonoBehaviour
{
    #region Fields
    private float timer;
    public float timeBlink;
    public float timeIdleWithColor;
    public float timeIdleDefaultColor;

    public float randBlack;
    public float randBlue;
    public float randGreen;
    public float randRed;
    public float randWhite;
    public float randYellow;

    public Player player;

    public enum StateSquaresManager
    {
        IdleDefaultColor,
        Blink,
        IdleWithColor,
        Count
    }
    /// <summary>
    /// Starts at IdleDefaultColor, the enum's first value, so a fresh manager waits
    /// timeIdleDefaultColor before the first blink.
    /// </summary>
    private StateSquaresManager currentState;
    private SquareBehaviour[] arraySquare;
    #endregion

    #region Properties
    public SquareBehaviour[] ArraySquare
    {
        get{return arraySquare;}
        set
        {
            arraySquare = value;
        }
    }
    #endregion

    #region Unity_Method
    void Start()
    {
        arraySquare = FindObjectsOfType<SquareBehaviour>();
    }

    // Update is called once per frame
    void Update()
    {
        float dt = Time.deltaTime;
        switch(currentState)
        {
            case StateSquaresManager.IdleDefaultColor:
                IdleDefaultColor(dt);
                break;
            case StateSquaresManager.Blink:
                UpdateBlinkState(dt);
                break;
            case StateSquaresManager.IdleWithColor:
                IdleWithColor(dt);
                break;
            default:
                Debug.Log("StateSquareManager not found " + currentState);
                break;
        }
    }
    #endregion

    #region Private_Method
    private void IdleDefaultColor(float dt)
    {
        timer += dt;
        if (timer >= timeIdleDefaultColor)
        {
            // Loop through the array to set the color of each square
            foreach(SquareBehaviour square in arraySquare)
            {
                // The rand fields act as rising cumulative bounds checked in order: with randBlack
                // 10 and randBlue 30, a roll of 25 fails the black test and gives blue, so blue
                // covers 20 percent; rolls above randWhite give yellow.
                float prob = Random.Range(0f,100f);
                // Black Square
                if(prob <= randBlack)
                {
                    square.NextColor = Color.black;
                }
                // Blue Square
                else if(prob <= randBlue)
                {
                    square.NextColor = Color.blue;
                }
                // Green Square
                else if(prob <= randGreen)
                {
                    square.NextColor = Color.green;
                }
                // Red Square
                else if(prob <= randRed)
                {
                    square.NextColor = Color.red;
                }
                // White Square
                else if(prob <= randWhite)
                {
                    square.NextColor = Color.white;
                }
                // Yellow Square
                else
                {
                    square.NextColor = Color.yellow;
                }
                // Toggle the state of the tile to reach the next color of the tile
                square.CurrentState = SquareBehaviour.StateSquare.Blink;
            }
            currentState = StateSquaresManager.Blink;

            timer = 0f;
        }
    }

    private void UpdateBlinkState(float dt)
    {
        timer += dt;
        foreach(SquareBehaviour square in arraySquare)
        {
            // Each square lerps its colour by a sine of this shared timer, so all squares blink in
            // step.
            square.TimerBlink = timer;
        }
        if(timer >= timeBlink)
        {
            foreach(SquareBehaviour square in arraySquare)
            {
                square.SetColor(square.NextColor);
                // The state must be IdleWithColor before effects run below, because AddEffect does
                // nothing in any other square state; SetColor has also just set the material
                // colour that AddEffect compares.
                square.CurrentState = SquareBehaviour.StateSquare.IdleWithColor;
                square.TimerBlink = 0f;
            }
            
            timer = 0f;
            if(player != null)
            {
                // Applies the new colour of the square the player stands on; the player is skipped
                // when unassigned.
                player.CurrentSquare.AddEffect(player);
            }
            ApplyEnemiesEffects();
            currentState = StateSquaresManager.IdleWithColor;
        }
    }
    private void IdleWithColor(float dt)
    {
        timer += dt;
        if (timer >= timeIdleWithColor)
        {
            foreach(SquareBehaviour square in arraySquare)
            {
                square.SetColor(square.defaultColor);
                square.CurrentState = SquareBehaviour.StateSquare.IdleDefaultColor;
            }
            timer = 0f;
            if(player != null)
            {
                // Squares go back to default colour here, so stats from the previous colour are
                // cleared for the player and for every enemy listed on a square.
                player.ResetStats();
            }
            ResetEnemiesStats();
            currentState = StateSquaresManager.IdleDefaultColor;
        }
    }
    private void ResetEnemiesStats()
    {
        foreach(SquareBehaviour square in arraySquare)
        {
            
            if(square.EnemiesIn.Count > 0)
            {
                foreach(EnemyGround ene in square.EnemiesIn)
                {
                    
                    ene.ResetStats();
                }
            }
            
        }
    }
    private void ApplyEnemiesEffects()
    {
        foreach(SquareBehaviour square in arraySquare)
        {
            
            if(square.EnemiesIn.Count > 0)
            {
                foreach(EnemyGround ene in square.EnemiesIn)
                {
                    square.AddEffect(ene);
                }
            }
            
        }
    }
    #endregion
}
