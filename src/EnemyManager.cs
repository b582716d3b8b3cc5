/*
 * Runs the opening countdown, starts the first wave and builds golems for waves. Update counts
 * timerStart toward timeToStart while no wave is active, then calls CreateWave once and sets
 * waveActive, which nothing here clears, so later waves come from the Wave object calling
 * CreateWave again. CreateWave configures a Wave spawned from wavePrefab and advances currentWave,
 * while the Create*Golem methods spawn a prefab, wire it to the player and this manager and record
 * it in enemies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyManager : MonoBehaviour
{
    #region Fields
    
    [Header("Wave Enemies")]
    [Space]
    private float timerStart;
    public Vector3 iniEnemy;
    private bool waveActive;
    public Transform player;
    public Transform[] spawnPoints;
    /// <summary>
    /// Every golem built by CreateGolem is added here; LostManagement reads this list to disable
    /// enemies, and Wave treats an empty list after the last wave as a win.
    /// </summary>
    private List<EnemyGround> enemies = new List<EnemyGround>();
    public GameObject wavePrefab;
    int currentWave = 1;
    public string waveTextString = "Wave ";
    public Text waveText;
    public Text nextWaveText;
    public string nextWaveTextString = "Next wave starts in ";
    float timeBetweenEnemies = 3f;
    public float timeToStart = 10f;
    
    [Header("Enemies Prefabs")]
    [Space]
    public GameObject blueGolemPrefab;
    public GameObject greenGolemPrefab;
    public GameObject redGolemPrefab;

    [Header("Enemies life values")]
    [Space]
    public float blueGolemMaxLife;
    public float greenGolemMaxLife;
    public float redGolemMaxLife;

    [Header("Damage values")]
    [Space]
    public float baseBlueDmg;
    public float baseGreenDmg;
    public float baseRedDmg;
    
    [Header("Win Text")]
    public Text winText;
    public LostManagement lostManager;
    
    #endregion
    
    #region Properties
    public int CurrentWave
    {
        get{ return currentWave;}
        set
        {
            currentWave = value;
        }
    }
    public float TimeBetweenEnemies
    {
        get{ return timeBetweenEnemies;}
        set
        {
            timeBetweenEnemies = value;
        }
    }
    
    public List<EnemyGround> Enemies
    {
        get{ return enemies;}
        set
        {
            enemies = value;
        }
    }
    #endregion

    #region Unity_Method
    void Start()
    {
        waveText.text = waveTextString + currentWave;
        nextWaveText.text = nextWaveTextString + (int) timeToStart;
    }

    // Update is called once per frame
    void Update()
    {
        float dt = Time.deltaTime;

        if(timerStart < timeToStart && waveActive == false)
        {
            timerStart += dt;
            // The cast truncates, so with timeToStart 10 and timerStart 9.4 the text shows 0, not
            // 1.
            nextWaveText.text = nextWaveTextString + (int)(timeToStart - timerStart);
        }
        else
        {
            if(waveActive == false)
            {
                waveActive = true;
                // For the first wave currentWave is 1, so one round of spawns per point, a wave
                // life of 1 * 3 = 3 seconds and 3 seconds between spawns with the default
                // timeBetweenEnemies.
                CreateWave(currentWave, currentWave*timeBetweenEnemies, timeBetweenEnemies);
            }
        }
    }
    #endregion
    #region PublicMethods
    private void CreateGolem(GameObject golem, float maxHp, float damage, Vector3 iniPos)
    {
        GameObject gObj = Instantiate(golem);
        gObj.transform.position = iniPos;
        EnemyGround enemyScript = gObj.GetComponent<EnemyGround>();
        enemyScript.MaxLife = maxHp;
        enemyScript.Player = player;
        enemyScript.InitialDamage = damage;
        enemyScript.EnemyManager = this;
        enemies.Add(enemyScript);
    }
    public void CreateBlueGolem(Vector3 iniPos)
    {
        CreateGolem(blueGolemPrefab, blueGolemMaxLife, baseBlueDmg, iniPos);
    }
    public void CreateGreenGolem(Vector3 iniPos)
    {
        CreateGolem(greenGolemPrefab, greenGolemMaxLife, baseGreenDmg, iniPos);
    }
    public void CreateRedGolem(Vector3 iniPos)
    {
        CreateGolem(redGolemPrefab, redGolemMaxLife, baseRedDmg, iniPos);
    }
    public void CreateWave(int enemiesInEachPoint, float lifeWave, float spawnTime)
    {
        GameObject gObj = Instantiate(wavePrefab);
        Wave waveScript = gObj.GetComponent<Wave>();
        waveScript.EnemyManager = this;
        waveScript.LifeTime = lifeWave;
        waveScript.EnemiesEachPoint = enemiesInEachPoint;
        waveScript.SpawnTime = spawnTime;
        waveScript.LostManager = lostManager;
        // The counter moves past the wave just made, so the label subtracts one: creating wave 1
        // leaves currentWave at 2 and shows Wave 1.
        currentWave += 1;
        waveText.text = waveTextString + (currentWave - 1);
    }
    #endregion
}
