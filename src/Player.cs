/*
 * Drives the player character. Each Update reads keyboard, joystick or touch input, runs the
 * handler for the current state, ticks the skill cooldowns, checks for falling and scales the
 * animation speed to the terrain speed. The Idle and Moving handlers move the Rigidbody along
 * camera-rotated axes and can switch to the Attack, Spear or AOE state. Those states freeze
 * horizontal motion and fire their effect once per clip at a set normalized time, and animation
 * events return the player to Idle or Moving. A repeating downward raycast passes each newly
 * entered floor square to AddEffect, and triggers tagged "damages" lower health, possibly starting
 * Death.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    #region Variables
    public float initialSpeed = 5.0f;
    public float minSpeed = 0.5f;
    public float cameraAngleOffset = 45.0f;
    #region CheckDiagonalInput
    /// <summary>
    /// These limits count FixedUpdate steps, not seconds, because updateDiagonalCheck advances its
    /// timers once per physics step.
    /// </summary>
    public int diagonalMaxTimer = 0;
    public int diagonalToAxisMaxTimer = 0;
    /// <summary>
    /// Facing saved from the last diagonal input, used by setPlayerDirection while a diagonal is
    /// held or just released.
    /// </summary>
    private Vector3 oldDiagonalMovement = new Vector3(0, 0, 0);
    /// <summary>
    /// Slope thresholds on |dy|/dx that split Android touch directions into axis and diagonal
    /// sectors.
    /// </summary>
    private float diagonalFrontier1 = 0.3333f;
    private float diagonalFrontier2 = 2.0f;
    #endregion
    #region HealthPlayer
    public float initialDamage = 10.0f;
    public float maxHealth = 30.0f;
    public HpBar hpBarPlayer;
    private float currentHealth;
    private float damage;
    /// <summary>
    /// The effect fires once normalizedTime reaches 1 divided by this value, so multiplier 2
    /// triggers at normalizedTime 0.5 whatever the clip's length.
    /// </summary>
    public float attackEffectTimeMultiplier = 2; // Efecto en el 50% de la animación, se puede cambiar por otro valor cambiando el multiplicador 
    #endregion
    #region StatePlayer
    /// <summary>
    /// UpdateState has handlers only for Idle, Moving, Attack, Skill_AOE, Skill_Spear and Death;
    /// any other value falls to its default branch and logs an error every frame.
    /// </summary>
    public enum StatePlayer
    {
        Idle,
        Moving,
        Damaged, // Al recibir un ataque del enemigo
        Attack,
        Skill_AOE,
        Skill_Spear,
        Skill_3,
        Death,
        Count
    }
    /// <summary>
    /// Starts as Idle, the first enum member, since Start never assigns it.
    /// </summary>
    private StatePlayer currentState;
    /// <summary>
    /// Health per second that healPlayer adds while healingActivated is true; both are set from
    /// outside through the properties.
    /// </summary>
    private float healing;
    private bool healingActivated;
    public PlayerButton buttonQ;
    public Transform panelButtonW;
    public Transform panelButtonE;
    #endregion
    #region State Inputs
    public KeyCode buttonAttack = KeyCode.Q;
    public KeyCode buttonAOE = KeyCode.E;
    public KeyCode buttonSpear = KeyCode.W;
    private Vector3 auxW = new Vector3(0,0,0);
    private Vector3 auxE = new Vector3(0, 0, 0);
    private bool inputAttack;
    private bool inputAOE;
    private bool inputSpear;
    /// <summary>
    /// Seconds. readyAOE goes false when the skill starts, and UpdateCooldowns sets it true again
    /// once this much time has passed.
    /// </summary>
    public float cooldownAOE = 20;
    private bool readyAOE = true;
    public float cooldownSpear = 10;
    private bool readySpear = true;
    private float timerAOE = 0;
    private float timerSpear = 0;
    private bool attackDone = false; // Evita que el daño se haga varias veces en la misma animación
    #endregion
    #region AOE_EffectArea
    /// <summary>
    /// Tile footprint taken from the reference square's renderer bounds (x and z, with y zero),
    /// used as the grid cell size for all attack positioning.
    /// </summary>
    private Vector3 squareDimension;
    private SquareBehaviour currentSquare;
    private float maxRayDistance = 10;
    private string tagFloor = "Floor";
    /// <summary>
    /// Delay in seconds between floor raycasts in DownwardsRaycast.
    /// </summary>
    private float coroutineWait = 0.05f;
    #endregion
    #region Spear
    public GameObject explosionFX;
    public GameObject projectileFX;
    public float speedProjectile = 15f;
    #endregion

    #region Animator
    private string setBoolMoving = "Moving";
    private string setBoolDead = "Dead";
    private string setBoolAttack = "Attack";
    private string setBoolAOE = "AOE";
    private string setBoolSpear = "Spear";
    /// <summary>
    /// Animator parameter hashes built in Start from the names above, so SetBool does not hash
    /// strings every frame.
    /// </summary>
    private int movingHash;
    private int deadHash;
    private int attackHash;
    private int AOEHash;
    private int spearHash;
    #endregion

    /// <summary>
    /// Reference tile: its height sets minHeight and its position is the grid origin in
    /// CalculateSquarePosition.
    /// </summary>
    public Transform square;
    private Rigidbody rb;
    private Renderer rendSquare;
    private Animator animator;

    private bool falling = false;
    private Vector3 originalPosition;
    private float maxSpeed = 0; // Variable para modificar la velocidad dependiendo del terreno
    private float minHeight = 0.0f;
    private Vector3 speed = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector2 input = new Vector2(0, 0);
    private int diagonalInputTimer = 0;
    private int diagonalToAxisTimer = 0;
    private bool diagonalMovement = false;
    private bool diagonalToAxisMovement = false; // Controla que si estamos pulsando W/A/S/D la ultima vez que hemos pulsado una diagonal
    /// <summary>
    /// One-shot flag set when all input is released straight from a diagonal; setPlayerDirection
    /// applies the saved diagonal facing once and clears it.
    /// </summary>
    private bool fixDiagonalAngle = false;
    private float timer;
    public float damageSpearMultiplier = 2f;
    public float damageAOEMultiplier = 3f;

    // Animación de la barra de la habilidad W y E
    private float auxCooldownLeftW;
    private float auxCooldownLeftE;
    private float heightWButton;
    private float heightEButton;

    public LostManagement lostManagement;
    #endregion

    #region Properties
    public SquareBehaviour CurrentSquare
    {
        get
        {
            return currentSquare;
        }

        set
        {
            currentSquare = value;
        }
    }

    public float Healing
    {
        get
        {
            return healing;
        }

        set
        {
            healing = value;
        }
    }

    public bool HealingActivated
    {
        get
        {
            return healingActivated;
        }

        set
        {
            healingActivated = value;
        }
    }

    public bool Falling
    {
        get
        {
            return falling;
        }

        set
        {
            falling = value;
        }
    }

    public StatePlayer CurrentState
    {
        get
        {
            return currentState;
        }
    }
    #endregion

    #region unityFunctions
    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rendSquare = square.GetComponent<Renderer>();
        speed = new Vector3(0.0f, 0.0f, 0.0f);
        input = new Vector2(0, 0);
        minHeight = square.position.y;
        maxSpeed = initialSpeed;
        damage = initialDamage;
        originalPosition = transform.position;
        squareDimension = new Vector3(rendSquare.bounds.size.x, 0.0f, rendSquare.bounds.size.z);
        currentHealth = maxHealth;
        animator = GetComponent<Animator>();
        movingHash = Animator.StringToHash(setBoolMoving);
        deadHash = Animator.StringToHash(setBoolDead);
        attackHash = Animator.StringToHash(setBoolAttack);
        AOEHash = Animator.StringToHash(setBoolAOE);
        spearHash = Animator.StringToHash(setBoolSpear);
        // Saves the panel's original height and collapses it to zero; AnimationButtonW later
        // scales it by the fraction of cooldown left.
        heightWButton = panelButtonW.localScale.y;
        panelButtonW.localScale = new Vector3(panelButtonW.localScale.x, 0, panelButtonW.localScale.z);
        auxCooldownLeftW = cooldownSpear;

        heightEButton = panelButtonE.localScale.y;
        panelButtonE.localScale = new Vector3(panelButtonE.localScale.x, 0, panelButtonE.localScale.z);
        auxCooldownLeftE = cooldownSpear;

        // Starts the floor check, which reschedules itself, so it runs for as long as this object
        // is alive.
        StartCoroutine(DownwardsRaycast());
    }

    // Update is called once per frame
    void Update()
    {
        float dt = Time.deltaTime;
        // Input is read first so the state handlers see this frame's buttons; checkFall runs after
        // UpdateState, so PlayerMovement acts on the falling flag from the previous frame.
        getInputs();
        UpdateState(dt);
        UpdateCooldowns(dt);
        CalculateSquarePosition();
        checkFall();
        checkSpeed();

        #region Healing
        // Healing is applied every frame while the flag stays on, at a rate of Healing per second.
        if (healingActivated)
        {
            healPlayer(healing);
        }
        #endregion

        #region AnimationCooldown
        // While the spear cools down its panel shrinks each frame; once the skill is ready the
        // countdown is reset, so the next use animates from full height.
        if (!readySpear)
        {
            AnimationButtonW();
        }

        else
        {
            auxCooldownLeftW = cooldownSpear;
        }

        if (!readyAOE)
        {
            AnimationButtonE();
        }

        else
        {
            auxCooldownLeftE = cooldownAOE;
        }
 
        #endregion
    }

    void FixedUpdate()
    {
        updateDiagonalCheck();
    }

    #endregion

    #region mainFunctions

    #region Scripts both
    /// <summary>
    /// Animation speed follows the terrain ratio only while moving; e.g. maxSpeed 2.5 with
    /// initialSpeed 5 gives animator speed 0.5, and any other state plays at 1.
    /// </summary>
    private void checkSpeed()
    {
        if (maxSpeed != initialSpeed && currentState == StatePlayer.Moving)
        {
            animator.speed = maxSpeed / initialSpeed;
        }
        else
        {
            animator.speed = 1.0f;
        }
    }


    #endregion

    #region inputMovement
    private void checkFall()
    {
        // Positions at or below the negative of the reference tile's height count as falling; with
        // minHeight 0.5 that is y <= -0.5.
        if (transform.position.y <= -minHeight)
        {
            falling = true;
        }
        else
        {
            falling = false;
        }
    }

    void getInputs()
    {
        input.x = Input.GetAxisRaw("Horizontal");
        input.y = Input.GetAxisRaw("Vertical");

        inputAttack = Input.GetButton("Fire3");
        inputSpear = Input.GetButton("Jump");
        inputAOE = Input.GetButton("Fire2");

        // Snaps each raw axis to -1, 0 or 1, so analog sticks give the same fixed-size directions
        // as keys.
        if (Input.GetJoystickNames() != null)
        {
            if (input.x > Mathf.Epsilon)
            {
                input.x = 1;
            }
            else if (input.x < -Mathf.Epsilon)
            {
                input.x = -1;

            }
            else
            {
                input.x = 0;
            }
            if (input.y > Mathf.Epsilon)
            {
                input.y = 1;
            }

            else if (input.y < -Mathf.Epsilon)
            {
                input.y = -1;
            }

            else
            {
                input.y = 0;
            }



        }
        


        // Versión de los botones para Android
        if (Application.platform == RuntimePlatform.Android)
        {
            // Only touches to the right of the leftmost quarter of the screen steer, and each
            // touch is measured from the screen centre.
            if (Input.touchCount > 0)
            {
                Vector2 toqueCoordenadas = Input.GetTouch(0).position;
                Vector2 CentroCamara = new Vector2(Screen.width/2, Screen.height / 2);
                Vector2 coordenadasRelativas = toqueCoordenadas - CentroCamara;

                if (toqueCoordenadas.x >= .25f * Screen.width)
                {
                    if (coordenadasRelativas.y != 0)
                    {
                        // Vertical distance over signed horizontal distance, negative left of
                        // centre; e.g. an offset of (100, 50) gives 0.5, which lies between the
                        // two frontiers and so yields input (1,1).
                        float angulo = Mathf.Abs(coordenadasRelativas.y) / coordenadasRelativas.x;
                        if (angulo < diagonalFrontier1 && angulo > 0)
                        {
                            input = new Vector2(1, 0);
                        }

                        else if (angulo < diagonalFrontier2 && angulo > diagonalFrontier1)
                        {
                            input = new Vector2(1, 1);
                        }

                        else if (angulo > diagonalFrontier2)
                        {
                            input = new Vector2(0, 1);
                        }

                        else if (angulo < -diagonalFrontier2)
                        {
                            input = new Vector2(0, 1);
                        }

                        else if (angulo < -diagonalFrontier1 && angulo > -diagonalFrontier2)
                        {
                            input = new Vector2(-1, 1);
                        }

                        else
                        {
                            input = new Vector2(-1, 0);
                        }
                        // The branches above pick only the horizontal part; the vertical sign
                        // comes from whether the touch is below centre, so an offset of (100, -50)
                        // ends as (1,-1).
                        if (coordenadasRelativas.y < 0)
                        {
                            input = new Vector2(input.x, -input.y);
                        }

                    }

                    else if (coordenadasRelativas.x > Mathf.Epsilon)
                    {
                        input = new Vector2(1, 0);
                    }

                    else if (coordenadasRelativas.x < -Mathf.Epsilon)
                    {
                        input = new Vector2(-1, 0);
                    }

                    else
                    {
                        input = new Vector2(0, 0);
                    }

                }
            }

            // Control del botón de ataque para los dispositivos móviles
            if (buttonQ.IsCalled)
            {
                inputAttack = true;
                buttonQ.IsCalled = false;
            }
            else
            {
                inputAttack = false;
            }
        }
    }


    #endregion

    #region StateFunctions
    void UpdateState(float dt)
    {
        // Let function acording to state
        switch (currentState)
        {
            case StatePlayer.Attack:
                UpdateAttack(dt);
                break;
            case StatePlayer.Death:
                UpdateDeath();
                break;
            case StatePlayer.Idle:
                UpdateIdle(dt);
                break;
            case StatePlayer.Moving:
                UpdateMoving(dt);
                break;
            case StatePlayer.Skill_AOE:
                UpdateSkill_AOE(dt);
                break;
            case StatePlayer.Skill_Spear:
                UpdateSkill_Spear(dt);
                break;
            default:
                Debug.LogError("Unknown state, current state is: " + currentState);
                break;
        }
    }

    // Funcion para resetear stats cuando haya efecto temporal
    public void ResetStats()
    {
        // Undoes ModifySpeed and ModifyDamage, which multiply cumulatively, by restoring the base
        // values.
        damage = initialDamage;
        maxSpeed = initialSpeed;
    }
    #endregion

    #region cooldowns
    /// <summary>
    /// Timers advance only while a skill is unavailable and reset to zero when it becomes ready;
    /// e.g. cooldownSpear 10 at 60 fps takes about 600 frames.
    /// </summary>
    void UpdateCooldowns(float dt)
    {
        // AOE attack
        if (!readyAOE)
        {
            timerAOE += dt;
            if (cooldownAOE <= timerAOE)
            {
                readyAOE = true;
                timerAOE = 0;
            }
        }

        //SpearAttack
        if (!readySpear)
        {
            timerSpear += dt;
            if (cooldownSpear <= timerSpear)
            {
                readySpear = true;
                timerSpear = 0;
            }
        }
    }
    #endregion

    #region playerMovement
    void PlayerMovement(float dt)
    {
        // Rotates the input axes by cameraAngleOffset about Y. At 45 degrees, input (1,0) becomes
        // about (0.707,0,-0.707) and (1,1) becomes (1.414,0,0), before scaling by maxSpeed.
        float horizontalAxisX = input.x * Mathf.Cos(Mathf.Deg2Rad * cameraAngleOffset);
        float horizontalAxisZ = -input.x * Mathf.Sin(Mathf.Deg2Rad * cameraAngleOffset);
        float verticalAxisX = input.y * Mathf.Sin(Mathf.Deg2Rad * cameraAngleOffset);
        float verticalAxisZ = input.y * Mathf.Cos(Mathf.Deg2Rad * cameraAngleOffset);
        Vector3 horizontalAxis = new Vector3(horizontalAxisX, 0, horizontalAxisZ);
        Vector3 verticalAxis = new Vector3(verticalAxisX, 0, verticalAxisZ);
        speed = maxSpeed * (horizontalAxis + verticalAxis);
        // === Movimiento muy vertical
        if (rb.velocity.y > 0)
        {
            // Upward velocity is cleared so the body cannot climb, while downward velocity is kept
            // for gravity.
            rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
        }

        // While falling, horizontal control is removed and only the vertical velocity remains.
        if (falling)
        {
            rb.velocity = new Vector3(0, rb.velocity.y, 0);
        }

        else
        {
            rb.velocity = speed + new Vector3(0, rb.velocity.y, 0);
        }

    }

    /// <summary>
    /// Runs once per physics step and records whether a diagonal was held recently. A diagonal
    /// released one key at a time keeps its diagonal facing for diagonalToAxisMaxTimer steps, and
    /// releasing both keys together sets the one-shot fixDiagonalAngle.
    /// </summary>
    void updateDiagonalCheck()
    {
        // Con input en ejes horizontal y vertical distintos de 0, estamos tocando diagonal
        if (Mathf.Abs(input.x) >= Mathf.Epsilon && Mathf.Abs(input.y) >= Mathf.Epsilon)
        {
            diagonalMovement = true;
            // Input rotated by 45 degrees and doubled; e.g. (1,1) gives (2,0,0) and (1,-1) gives
            // (0,0,-2).
            oldDiagonalMovement = new Vector3(input.x + input.y, 0, input.y - input.x);
            diagonalToAxisMovement = true;
            diagonalToAxisTimer = 0;
        }

        // Cuando un input es distinto de 0 y no estamos tocando diagonal
        else if (Mathf.Abs(input.x) >= Mathf.Epsilon || Mathf.Abs(input.y) >= Mathf.Epsilon)
        {
            // Estamos tocando un axis pero ya no es diagonal
            if (diagonalToAxisMovement)
            {
                diagonalToAxisTimer++;
                if (diagonalToAxisTimer >= diagonalToAxisMaxTimer)
                {
                    diagonalToAxisMovement = false;
                }
            }

            // Estamos dejando de pulsar diagonal 
            if (diagonalMovement)
            {
                diagonalInputTimer++;
                if (diagonalInputTimer >= diagonalMaxTimer)
                {
                    diagonalInputTimer = 0;
                    diagonalMovement = false;
                }
            }
        }

        // No estamos pulsando ningun input y estamos haciendo diagonal
        else if (diagonalMovement)
        {
            diagonalMovement = false;
            fixDiagonalAngle = true;
            diagonalToAxisTimer = 0;
            diagonalToAxisMovement = false;
        }
    }

    /// <summary>
    /// Faces along the velocity only above minSpeed, so standing still keeps the last facing. While
    /// a diagonal is held or was just released, the saved diagonal then overrides that facing.
    /// </summary>
    void setPlayerDirection()
    {
        if (currentState != StatePlayer.Death)
        {
            // Le aplicamos la velocidad en el sitio en el que ya está colocado
            if (speed.magnitude > minSpeed)
            {
                transform.forward = speed;
            }

            if (fixDiagonalAngle || diagonalToAxisMovement)
            {
                transform.forward = oldDiagonalMovement; // Orientación del jugador en caso de estar en diagonal con velocidad
                fixDiagonalAngle = false;
            }
        }
    }
    #endregion

    #region detectCell
    /// <summary>
    /// Casts down from the player up to maxRayDistance; AddEffect is called only when a floor
    /// square differs from the current one, so each square's effect is added once per entry rather
    /// than on every check.
    /// </summary>
    IEnumerator DownwardsRaycast()
    {
        Vector3 downwardsDir = -new Vector3(0, 1, 0);
        RaycastHit hitInfo;
        if (Physics.Raycast(transform.position, downwardsDir, out hitInfo, maxRayDistance))
        {
            if (hitInfo.collider.CompareTag(tagFloor))
            {
                SquareBehaviour nextSquare = hitInfo.collider.GetComponent<SquareBehaviour>();
                if (currentSquare != nextSquare)
                {
                    currentSquare = nextSquare;
                    currentSquare.AddEffect(this);
                }
            }
        }
        yield return new WaitForSeconds(coroutineWait);
        // Starts a fresh instance after the wait, which repeats the check every coroutineWait
        // seconds.
        StartCoroutine(DownwardsRaycast());
    }
    #endregion

    #region modifiersFloor
    public void ModifySpeed(float speedModifier)
    {
        // Multiplies rather than sets, so modifiers stack until ResetStats; e.g. two 0.5 modifiers
        // applied to 5 give 1.25.
        maxSpeed *= speedModifier;
    }

    public void ModifyDamage(float damageModifier)
    {
        damage *= damageModifier;
    }
    #endregion

    #region SquaresFuctions and dimensions
    /// <summary>
    /// Converts the world position into integer grid indices relative to the reference square,
    /// offset by half a tile before flooring. E.g. with 2x2 tiles, the square at the origin and the
    /// player at (3,0,5): (3-1)/2=1 and (5-1)/2=2, giving (1,0,2).
    /// </summary>
    Vector3 CalculateSquarePosition()
    {
        Vector3 calculo= transform.position - square.transform.position - squareDimension / 2;
        float x = calculo.x / squareDimension.x;
        float z = calculo.z / squareDimension.z;
        Vector3 posCasilla = new Vector3(Mathf.FloorToInt(x), 0, Mathf.FloorToInt(z));
        return posCasilla;
    }
    #endregion
    #region Healing
    void healPlayer(float healing)
    {
        // E.g. healing 5 per second with dt 0.02 adds 0.1; if only 0.05 health is missing, 0.05 is
        // added, and at full health the clamp gives 0.
        float dt = Time.deltaTime; 
        // Heals healing per second, capped so health does not pass maxHealth.
        float maxAuxHealing = maxHealth - currentHealth;
        maxAuxHealing = Mathf.Clamp(maxAuxHealing, 0, healing*dt);
        currentHealth += maxAuxHealing;
        hpBarPlayer.UpdateHpBar(maxHealth,currentHealth);
    }
    #endregion
    #region Death
    public void InstantKill()
    {
        // Sets the Death state, starts the Dead animation and empties the health bar immediately.
        currentState = StatePlayer.Death;
        animator.SetBool(deadHash, true);
        currentHealth = 0.0f;
        hpBarPlayer.UpdateHpBar(maxHealth, currentHealth);
    }
    
    void OnCollisionEnter(Collision col)
    {
        // Any collision while falling kills the player and enables the loss handling component.
        if (falling)
        {
            InstantKill();
            lostManagement.enabled = true;
        }
       
    }

    #endregion
    #region AnimationEvents
    /// <summary>
    /// Animation event at the end of the attack clip. It clears attackDone so the next attack can
    /// hit again, then plays Idle or Movement directly. A held attack input also picks Idle, so the
    /// next UpdateIdle can start another attack at once.
    /// </summary>
    void AttackEventEnd()
    {
        currentState = StatePlayer.Idle;
        animator.SetBool(attackHash, false);
        attackDone = false;

        // Para que trabaje el animator en estado Idle directamente sin esperar a que termine de ejecutarse el juego
        if (rb.velocity.magnitude <= minSpeed || inputAttack)
        {
            animator.Play("Layer.Movement.Idle");
            currentState = StatePlayer.Idle;
        }

        else
        {
            animator.Play("Layer.Movement.Movement");
            animator.SetBool(movingHash, true);
            currentState = StatePlayer.Moving;
        }
    }

    /// <summary>
    /// The state is set to Idle even when the Movement clip plays; UpdateIdle then switches to
    /// Moving once speed reaches minSpeed.
    /// </summary>
    void SpearEventEnd()
    {
        currentState = StatePlayer.Idle;
        animator.SetBool(spearHash, false);
        attackDone = false;

        if (rb.velocity.magnitude > minSpeed)
        {
            animator.Play("Layer.Movement.Movement");
        }
            

        else
        {
            animator.Play("Layer.Movement.Idle");
        }
            
    }

    void AOEEventEnd()
    {
        currentState = StatePlayer.Idle;
        animator.SetBool(AOEHash, false);
        attackDone = false;

        if (rb.velocity.magnitude > minSpeed)
        {
            animator.Play("Layer.Movement.Movement");
        }


        else
        {
            animator.Play("Layer.Movement.Idle");
        }
    }
    #endregion

    #region AttackFunctions
    #region ApplayDamageSkills Functions
    /// <summary>
    /// Targets the point one squareDimension step, scaled per axis by direction, away from
    /// centerOfSquare and casts down from 1 unit above it. A floor hit spawns an explosion effect
    /// linked to that square, calls applyDamageEnemy and marks the square attacked. attackDone is
    /// set even when nothing is hit, so a miss still uses up the attack.
    /// </summary>
    void AttackSquare(Vector3 squareDimension, Vector3 centerOfSquare, Vector3 direction, float attackDamage)
    {
        Vector3 nextSquare= squareDimension;
        // Component-wise product; a 2x2 tile with direction (0.707,0,0.707) gives an offset of
        // (1.414,0,1.414).
        nextSquare.Scale(direction);
        nextSquare = nextSquare + centerOfSquare + new Vector3(0, 1, 0);
        RaycastHit hitInfo;
        Vector3 downwardsDir = -new Vector3(0, 1, 0);
        if (Physics.Raycast(nextSquare, downwardsDir, out hitInfo, maxRayDistance))
        {
            if (hitInfo.collider.CompareTag(tagFloor))
            {
                SquareBehaviour squareExplosion = hitInfo.collider.GetComponent<SquareBehaviour>();

                // Crear sistema de particulas de fuego
                GameObject particulasFuego=Instantiate(explosionFX, squareExplosion.transform.position+new Vector3(0f,1.5f,0f), transform.rotation);
                ExplosionSkill explosionSkill = particulasFuego.GetComponent<ExplosionSkill>();
                explosionSkill.SquareExplosion = squareExplosion;

                squareExplosion.applyDamageEnemy(attackDamage);
                squareExplosion.CurrentStatePlayer = SquareBehaviour.StateSquarePlayer.attack;
            }
        }

        attackDone = true;
    }

    void AttackSquareAddEffect()
    {
        // Grid index times tile size plus one tile gives the base point; e.g. index (1,0,2) with
        // 2x2 tiles gives (4,0,6), and the tile hit is one step along the facing from there.
        Vector3 posCasilla = CalculateSquarePosition();
        Vector3 dirAttack = transform.forward.normalized;
        Vector3 posCasilla2 = posCasilla;
        posCasilla2.Scale(squareDimension);
        posCasilla2 += squareDimension;
        AttackSquare(squareDimension, posCasilla2, dirAttack, damage);

        attackDone = true;
    }

    void SkillAOESquareAddEffect()
    {
        // Hits the eight neighbours one tile step away (diagonals use normalized directions) and
        // the four axis tiles two steps away, each for damage times damageAOEMultiplier, and each
        // hit spawns its own explosion effect.
        Vector3 posCasilla = CalculateSquarePosition();
        Vector3 posCasillaInicial = posCasilla;
        posCasillaInicial.Scale(squareDimension);
        posCasillaInicial += squareDimension;
        AttackSquare(squareDimension, posCasillaInicial, new Vector3(1,0,0), damage*damageAOEMultiplier);
        AttackSquare(squareDimension, posCasillaInicial, new Vector3(-1, 0, 0), damage * damageAOEMultiplier);
        AttackSquare(squareDimension, posCasillaInicial, new Vector3(0, 0, 1), damage * damageAOEMultiplier);
        AttackSquare(squareDimension, posCasillaInicial, new Vector3(0, 0, -1), damage * damageAOEMultiplier);
        AttackSquare(squareDimension, posCasillaInicial, new Vector3(1, 0, 1).normalized , damage * damageAOEMultiplier);
        AttackSquare(squareDimension, posCasillaInicial, new Vector3(1, 0, -1).normalized, damage * damageAOEMultiplier);        
        AttackSquare(squareDimension, posCasillaInicial, new Vector3(-1, 0, 1).normalized, damage * damageAOEMultiplier);
        AttackSquare(squareDimension, posCasillaInicial, new Vector3(-1, 0, -1).normalized, damage * damageAOEMultiplier);

        // Círculo exterior
        AttackSquare(squareDimension*2, posCasillaInicial, new Vector3(1, 0, 0), damage * damageAOEMultiplier);
        AttackSquare(squareDimension*2, posCasillaInicial, new Vector3(-1, 0, 0), damage * damageAOEMultiplier);
        AttackSquare(squareDimension*2, posCasillaInicial, new Vector3(0, 0, 1), damage * damageAOEMultiplier);
        AttackSquare(squareDimension*2, posCasillaInicial, new Vector3(0, 0, -1), damage * damageAOEMultiplier);
    }

    void SkillSpearSquareAddEffect()
    {
        // Spawns the projectile one tile ahead of the base point and 1.5 units up, with velocity
        // speedProjectile along the facing and damage times damageSpearMultiplier; the 180 degree
        // yaw is added after the player's rotation is copied.
        Vector3 posCasilla = CalculateSquarePosition();
        Vector3 dirAttack = transform.forward.normalized;
        Vector3 posCasilla2 = posCasilla;
        posCasilla2.Scale(squareDimension);
        posCasilla2 += squareDimension + new Vector3(0, 1.5f, 0);
        Vector3 posCasillaInicial = squareDimension;
        posCasillaInicial.Scale(dirAttack);
        posCasillaInicial = posCasillaInicial + posCasilla2;


        GameObject projectile = Instantiate(projectileFX, posCasillaInicial, transform.rotation);
        SpearSkill spearSkill = projectile.GetComponent<SpearSkill>();
        spearSkill.Speed = speedProjectile * dirAttack;
        spearSkill.damage = damage*damageSpearMultiplier;
        projectile.transform.eulerAngles = projectile.transform.eulerAngles + new Vector3(0,180,0);
        attackDone = true;
    }
    #endregion

    void OnTriggerEnter(Collider other)
    {
        // Cuando se tiene tag de daño y no soy yo
        if(other.tag.CompareTo("damages") == 0)
        {
            // Damage comes from an EnemyGround on this collider or its parents, otherwise from a
            // SkillDmg on the collider itself.
            EnemyGround enemyGround = other.GetComponentInParent<EnemyGround>();
            if(enemyGround != null)
            {
                currentHealth -= enemyGround.Damage;
            }
            else
            {
                SkillDmg skillDmg = other.GetComponent<SkillDmg>();
                currentHealth -= skillDmg.Damage;
            }
            
            hpBarPlayer.UpdateHpBar(maxHealth, currentHealth);
            // Disabling the collider stops further trigger events from it, so one collider hits
            // only once.
            other.enabled = false;
            // The state check lets Death and loss handling start only on the first time health
            // reaches zero.
            if (currentHealth <= 0 && currentState != StatePlayer.Death)
            {
                currentState = StatePlayer.Death;
                lostManagement.enabled = true;
                animator.SetBool(deadHash, true);
            }
        }
    }
    #endregion

    #region stateFunctions

    /// <summary>
    /// Keeps horizontal velocity at zero and waits until the Attack clip has passed
    /// 1/attackEffectTimeMultiplier of its length; attackDone limits the hit to once per clip until
    /// the end event clears it.
    /// </summary>
    void UpdateAttack(float dt)
    {
        rb.velocity = new Vector3(0, rb.velocity.y, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Layer.Attack"))
        {
            if(1 / attackEffectTimeMultiplier <= animator.GetCurrentAnimatorStateInfo(0).normalizedTime && !attackDone)
            {
                AttackSquareAddEffect();
            }
        }
    }

    /// <summary>
    /// Same timing as UpdateAttack, launching the spear projectile once per Spear clip.
    /// </summary>
    void UpdateSkill_Spear(float dt)
    {
        rb.velocity = new Vector3(0, rb.velocity.y, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Layer.Spear"))
        {
            if (1 / attackEffectTimeMultiplier <= animator.GetCurrentAnimatorStateInfo(0).normalizedTime && !attackDone)
            {
                SkillSpearSquareAddEffect();
            }
        }
    }

    /// <summary>
    /// Same timing as UpdateAttack, striking the twelve AOE tiles once per AOE clip.
    /// </summary>
    void UpdateSkill_AOE(float dt)
    {
        rb.velocity = new Vector3(0, rb.velocity.y, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Layer.AOE"))
        {
            if (1 / attackEffectTimeMultiplier <= animator.GetCurrentAnimatorStateInfo(0).normalizedTime && !attackDone)
            {
                SkillAOESquareAddEffect();
            }
        }
    }

    // Actualiza el estado del jugador en el caso de estar en movimiento
    void UpdateMoving(float dt)
    {
        // Movement is applied before inputs are checked. Attack takes priority over spear, then
        // AOE; starting any of them zeroes all velocity, including vertical, and skills also start
        // their cooldown.
        PlayerMovement(dt);
        setPlayerDirection();

        // (Input para pasar de estado MOVIENTO a otro estado)
        if (inputAttack)
        {
            rb.velocity = new Vector3(0, 0, 0);
            currentState = StatePlayer.Attack;
            animator.SetBool(attackHash, true);
            animator.SetBool(movingHash, false);
        }

        else if (inputSpear && readySpear)
        {
            rb.velocity = new Vector3(0, 0, 0);
            currentState = StatePlayer.Skill_Spear;
            animator.SetBool(spearHash, true);
            animator.SetBool(movingHash, false);
            readySpear = false;
        }

        else if (inputAOE && readyAOE)
        {
            rb.velocity = new Vector3(0, 0, 0);
            currentState = StatePlayer.Skill_AOE;
            animator.SetBool(AOEHash, true);
            animator.SetBool(movingHash, false);
            readyAOE = false;
        }

        else if (rb.velocity.magnitude <= minSpeed)
        {
            currentState = StatePlayer.Idle;
            animator.SetBool(movingHash, false);
        }
    }

    void UpdateIdle(float dt)
    {
        // Uses the same priorities as UpdateMoving, but leaves the velocity as PlayerMovement set
        // it.
        PlayerMovement(dt);
        setPlayerDirection();

        // Input para pasar de estado IDLE a otro estado
        if (inputAttack)
        {
            currentState = StatePlayer.Attack;
            animator.SetBool(attackHash, true);
        }

        else if (inputSpear && readySpear)
        {
            currentState = StatePlayer.Skill_Spear;
            animator.SetBool(spearHash, true);
            readySpear = false;
        }

        else if (inputAOE && readyAOE)
        {
            currentState = StatePlayer.Skill_AOE;
            animator.SetBool(AOEHash, true);
            readyAOE = false;
        }

        else if (rb.velocity.magnitude >= minSpeed)
        {
            currentState = StatePlayer.Moving;
            animator.SetBool(movingHash, true);
        }
    }

    void UpdateDeath()
    {
        // Stops healing and horizontal motion every frame; the Dead bool is cleared once the Dead
        // clip plays, so the transition fires only once.
        healingActivated = false;
        rb.velocity = new Vector3(0, rb.velocity.y, 0);
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Layer.Dead"))
        {
            animator.SetBool(deadHash, false);
        }
    }
    #endregion

    #region CooldownsAnimation
    void AnimationButtonW()
    {
        float dt = Time.deltaTime;
        // The panel height follows the remaining time; e.g. height 1, cooldown 10 and 4 seconds
        // left give a scale of 0.4.
        auxCooldownLeftW -= dt;

        // Actualizamos el valor del panel
        auxW = new Vector3(panelButtonW.localScale.x, heightWButton * auxCooldownLeftW / cooldownSpear,panelButtonW.localScale.z);
        panelButtonW.localScale = auxW;
    }

    void AnimationButtonE()
    {
        float dt = Time.deltaTime;
        // Same scaling as the W panel, using the AOE cooldown.
        auxCooldownLeftE -= dt;

        // Actualizamos el valor del panel
        auxE = new Vector3(panelButtonE.localScale.x, heightEButton * auxCooldownLeftE / cooldownAOE, panelButtonE.localScale.z);
        panelButtonE.localScale = auxE;
    }
    #endregion
    #region Pause
    public void StopTime()
    {
        // A timeScale of zero makes Time.deltaTime zero, which freezes movement, cooldowns,
        // healing and the WaitForSeconds delays in the floor checks.
        Time.timeScale=0;
    }


    #endregion
    #endregion



}
