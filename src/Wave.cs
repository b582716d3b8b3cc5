using UnityEngine;

/// <summary>
/// Spawns one wave, then after it expires counts down and creates the next wave, destroying itself.
/// From wave 13 on it waits for all enemies to be gone and shows the win screen.
/// </summary>
public class Wave : MonoBehaviour
{
    #region Fields
    //EnemyManager reference
    private EnemyManager enemyManager;

    //Number of enemies of each type that will spawn
    private int enemiesEachPoint;

    //Time between spawns
    private float spawnTime;

    //Timer for enemy spawning
    private float spawnTimer;

    //Time while the wave is spawning enemies
    private float lifeTime;

    //For the next wave
    //Timer for controlling lifetime of wave
    private float lifeTimer;

    //Controlling when to spawn three enemies at once (once per spawn)
    private int enemyCount;

    //Next wave timer
    private float nextWaveTimer;

    //Number of different enemies that spawn in the wave
    private int differentEnemies = 3;
    
    //Time banner 
    private float nextWaveTimeOffset = 5f;

    private LostManagement lostManager;
    #endregion

    #region Properties
    public LostManagement LostManager
    {
        get{ return lostManager;}
        set
        {
            lostManager = value;
        }
    }
    //EnemyManager property to get it and set it
    public EnemyManager EnemyManager
    {
        get {return enemyManager;}
        set
        {
            enemyManager = value;
        }
    }

    //EnemiesEachPoint property to get it and set it
    public int EnemiesEachPoint
    {
        get {return enemiesEachPoint;}
        set
        {
            enemiesEachPoint = value;
        }
    }

    //SpawnTime property to get it and set it
    public float SpawnTime
    {
        get {return spawnTime;}
        set
        {
            spawnTime = value;
        }
    }

    //Lifetime property to get it and set it
    public float LifeTime
    {
        get {return lifeTime;}
        set
        {
            lifeTime = value;
        }
    }

    #endregion
     
    #region Unity_Method
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //Delta time 
        float dt = Time.deltaTime;


        CheckTimersAndAct(dt);
    }
    #endregion

    #region Private_Method
    //Controls wave functionality between restart and spawn
    private void CheckTimersAndAct(float dt)
    {
        //Spawn enemies timer
        if (spawnTimer < spawnTime)
        {
            spawnTimer += dt;

        }
        else
        {
            //Spawn each three enemies at once (one per type)
            SpawnAlternatingColours();


            //Reset the timer
            spawnTimer = 0f;
        }

        //Wave lifetime works
        if (lifeTimer < lifeTime)
        {
            //No text of next wave
            enemyManager.nextWaveText.enabled = false;
            lifeTimer += dt;

        }
        //When wave lifetime finished
        else
        {
            //Appears the time wave
            enemyManager.nextWaveText.enabled = true;
            //New banner text
            nextWaveTimer += dt;
            
            //Sets time banner text
            enemyManager.nextWaveText.text = 
            enemyManager.nextWaveTextString + (int)(nextWaveTimeOffset - nextWaveTimer);
            
            //Checks next wave timer timeout
            if (nextWaveTimer >= nextWaveTimeOffset)
            {
                //If it is not the last wave
                if (enemyManager.CurrentWave <= 12)
                {
                    // The new Wave is created before this one is destroyed so the chain never
                    // breaks.
                    enemyManager.CreateWave(enemyManager.CurrentWave, 
                        enemyManager.CurrentWave * enemyManager.TimeBetweenEnemies,
                        enemyManager.TimeBetweenEnemies);


                    //Destroy the wave to call new wave
                    Destroy(gameObject);
                }
                // After last wave (13th) it's not necesary more restarting
                else
                {
                    //After the last wave player win game panel
                    // All enemies have to be defeated
                    if(enemyManager.Enemies.Count == 0)
                    {
                        // Enabling fires LostManagement.OnEnable, which reuses the lose panel for
                        // the win screen.
                        lostManager.enabled = true;
                        lostManager.finishText.text = "YOU WIN !";
                        // Setting the time scale to zero freezes everything that scales with time,
                        // including these timers.
                        Time.timeScale = 0f;
                    }
                    enemyManager.nextWaveText.enabled = false;
                }
                
            } 
        }
    }

    //Spawn three enemies at once, one of each type
    private void SpawnEnemyInEachPoint()
    {
        // One golem per spawn point on each tick.
        for (int i = 0; i < enemyManager.spawnPoints.Length; i++)
        {
            //Different enemies are created switching between them each wave spawned
            switch (enemyCount % differentEnemies)
            {
                //If enemyCount is 0
                case 0:
                    enemyManager.CreateBlueGolem(enemyManager.spawnPoints[i].position);
                    break;
                //If enemyCount is 1
                case 1:
                    enemyManager.CreateGreenGolem(enemyManager.spawnPoints[i].position);
                    break;
                //If enemyCount is 2
                case 2:
                    enemyManager.CreateRedGolem(enemyManager.spawnPoints[i].position);
                    break;
                default:
                    Debug.Log("There are more than three different enemies!");
                    break;
            }
        }
    }

    //If wave can spawn enemies, spawn three enemies at once, one of each type
    private void SpawnAlternatingColours()
    {
        // Caps the ticks at enemiesEachPoint. Spawning stops once the cap is reached, even if
        // lifeTime is longer.
        if (enemyCount < enemiesEachPoint)
        {
            //Spawn three enemies at once, one of each type
            SpawnEnemyInEachPoint();

            //Increase enemycount to control the type spawned
            enemyCount += 1;
        } 
    }
    #endregion
}
