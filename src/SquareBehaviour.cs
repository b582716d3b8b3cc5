using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Required because Awake fetches the Renderer without a null check.
/// </summary>
[RequireComponent(typeof(Renderer))]

public class SquareBehaviour : MonoBehaviour
{
    #region Fields
    // Default color of the Square
    public Color defaultColor = Color.white;
    // Healing given by green squares
    public float heal = 1f;

    // Effect values applied by the squares
    public float speedBuff;
    public float speedDebuff;
    public float damageBuff;

    public enum StateSquare
    {
        IdleDefaultColor,
        Blink,
        IdleWithColor,
        Count
    }
    public enum StateSquarePlayer
    {
        idle,
        attack,
        count
    }

    // State of the Square (Default, blinking, idle with color)
    private StateSquare currentState = StateSquare.IdleWithColor;
    private StateSquarePlayer currentStatePlayer;
    // Renderer of the Square
    private Renderer rend;

    // Current Color of the square
    private Color currentColor;

    // Color that the square reaches after blinking
    private Color nextColor;

    // Timer used at Blinking state to Lerp between colors
    private float timerBlink;
    // Enemies On the Square
    private List<EnemyGround> enemiesIn = new List<EnemyGround>();
    private float damageSkillPlayer;

    #endregion

    #region Properties
    public StateSquare CurrentState
    {
        get{return currentState;}
        set
        {
            currentState = value;
        }
    }
    public Color CurrentColor
    {
        get{return currentColor;}
        set
        {
            currentColor = value;
        }
    }
    public Color NextColor
    {
        get{return nextColor;}
        set
        {
            nextColor = value;
        }
    }
    public float TimerBlink
    {
        get{return timerBlink;}
        set
        {
            timerBlink = value;
        }
    }
    public List<EnemyGround> EnemiesIn
    {
        get{return enemiesIn;}
        set
        {
            enemiesIn = value;
        }
    }
    public StateSquarePlayer CurrentStatePlayer
    {
        get{return currentStatePlayer;}
        set
        {
            currentStatePlayer = value;
        }
    }

    public float DamageSkillPlayer
    {
        get{return damageSkillPlayer;}
        set
        {
            damageSkillPlayer = value;
        }
    }
    public Renderer Rend
    {
        get{return rend;}
        set
        {
            rend = value;
        }
    }
    #endregion

    // Get Renderer
    private void Awake()
    {
        rend = GetComponent<Renderer>();
    }

    // Set currentColor to the defaultColor
    private void Start()
    {
        currentColor = defaultColor;
    }
    // Update is called once per frame
    void Update()
    {
        switch(currentState)
        {
            case StateSquare.IdleDefaultColor:
                break;
            case StateSquare.Blink:
                UpdateBlink();
                break;
            case StateSquare.IdleWithColor:
                break;
            default:
                Debug.Log("StateSquare not found " + currentState);
                break;
        }
    }

    // Set the current color of the square
    private void UpdateBlink()
    {
        // Blends from the current to the next colour. At timerBlink 0 the blend is 50/50, and each
        // full second of blink repeats the cycle.
        rend.material.color = currentColor * (1f - ChangeColor()) + nextColor * ChangeColor();
    }

    // Function used to change color using sinusoidal function.
    // We added 1 and divided into 2 to have a range between 0 to 1
    private float ChangeColor()
    {
        // The sine gives -1 to 1, and the shift and halving turn that into 0 to 1. At t=0.25 the
        // result is 1 (full next colour); at t=0.75 it is 0.
        float c = (1f + Mathf.Sin(timerBlink * 2f * Mathf.PI)) / 2f;
        
        return c;
    }

    // Set the color of the square
    public void SetColor(Color newColor)
    {
        currentColor = newColor;
        rend.material.color = currentColor;
    }

    // Add effects according to the color
    public void AddEffect(EnemyGround enemy)
    {
        // StateSquare no defalut is taken into account for 
        // avoid do actions in these squares
        if(currentState == StateSquare.IdleWithColor)
        {
            enemy.ResetStats();
            // The IdleDefaultColor test is always false inside this branch.
            if(rend.material.color != Color.green && enemy.HealingActivated ||
                currentState == StateSquare.IdleDefaultColor)
            {    
                    enemy.HealingActivated = false;
                
            }
            // Exact colour equality works because SetColor assigns the constants directly. Blended
            // or tinted material colours fall to the yellow/speed-buff else branch.
            if(rend.material.color == Color.black)
            {
                // We check if enemy is disabled to enable it and be affected by the instant kill
                if(enemy != null)
                { 
                    // Disabled golems, such as those frozen on the lose screen, are re-enabled so
                    // the kill logic runs.
                    if (!enemy.enabled)
                    {
                        enemy.enabled = true;
                    }
                    enemy.InstantKill();
                }
            }
            else if(rend.material.color == Color.blue)
            {
                enemy.ModifySpeed(speedDebuff);
            }
            else if(rend.material.color == Color.green)
            {
                enemy.HealingActivated = true;
                enemy.Healing = heal;
            }
            else if(rend.material.color == Color.red)
            {
                enemy.ModifyDamage(damageBuff);
                
            }
            else if(rend.material.color == Color.white)
            {
                //Just for if default color is white
            }
            else
            {
                // Every colour not matched above, including yellow, gives the speed buff.
                enemy.ModifySpeed(speedBuff);
            }
        }
    }

    public void AddEffect(Player player)
    {
        // StateSquare no defalut is taken into account for 
        // avoid do actions in these squares
        if(currentState == StateSquare.IdleWithColor)
        {
            // Clears the previous phase's buff first, so effects never stack.
            player.ResetStats();
            if(rend.material.color != Color.green && player.HealingActivated ||
                currentState == StateSquare.IdleDefaultColor)
            {    
                    player.HealingActivated = false;
                
            }
            if(rend.material.color == Color.black)
            {
                player.InstantKill();
                // Enabling LostManagement opens the lose panel.
                player.lostManagement.enabled = true;
            }
            else if(rend.material.color == Color.blue)
            {
                player.ModifySpeed(speedDebuff);
            }
            else if(rend.material.color == Color.green)
            {
                player.HealingActivated = true;
                player.Healing = heal;
            }
            else if(rend.material.color == Color.red)
            {
                player.ModifyDamage(damageBuff);
                
            }
            else if(rend.material.color == Color.white)
            {
                //Just for if default color is white
            }
            else
            {
                player.ModifySpeed(speedBuff);
            }
        }
    }

    public void applyDamageEnemy(float damage)
    {
        foreach(EnemyGround enemy in enemiesIn)
        {
            enemy.DamageEnemy(damage);
        }
    }
}
