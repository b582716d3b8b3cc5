using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts scenes built by example/Scenes.cs and plays input lines as the example does.
/// </summary>
static class Game
{
    public static void Start(string scene, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        Application.platform = platform;
        Scenes.Register();
        Engine.Start(scene);
    }

    public static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Do(line);
        }
    }

    public static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    public static GameObject Named(string name)
    {
        return Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
    }

    public static float Width(HpBar bar)
    {
        return bar.hpBar.rectTransform.sizeDelta.x;
    }

    public static float Width(EnemyGround golem)
    {
        return Width(golem.transform.Find("HpBar").GetComponent<HpBar>());
    }

    /// <summary>
    /// Level1 with its tiles held white, unless a test sets a colour, and with no waves unless asked.
    /// </summary>
    public static SquaresManager Level(bool waves = false)
    {
        Start("Level1");
        Find<EnemyManager>().timeToStart = waves ? 10 : 1000;
        SquaresManager squares = Find<SquaresManager>();
        squares.timeIdleDefaultColor = 1000;
        return squares;
    }

    /// <summary>
    /// Makes the tiles change now, every one to a colour (W K B G R Y) but the one kept white.
    /// </summary>
    public static void Colour(SquaresManager squares, char letter, SquareBehaviour white = null)
    {
        int k = "KBGRWY".IndexOf(letter);
        squares.randBlack = k <= 0 ? 100 : -1;
        squares.randBlue = k <= 1 ? 100 : -1;
        squares.randGreen = k <= 2 ? 100 : -1;
        squares.randRed = k <= 3 ? 100 : -1;
        squares.randWhite = k <= 4 ? 100 : -1;
        squares.timeIdleDefaultColor = 0;
        Play("wait 0.05");
        if (white != null)
        {
            white.NextColor = Color.white;
        }
        Play("wait 2");
        squares.timeIdleDefaultColor = 1000;
    }

    /// <summary>
    /// A golem from EnemyManager, standing still (agent speed 0) unless walking is asked for.
    /// </summary>
    public static EnemyGround Golem(char kind, Vector3 at, float damage = 0, bool walks = false)
    {
        EnemyManager manager = Find<EnemyManager>();
        manager.baseBlueDmg = manager.baseGreenDmg = manager.baseRedDmg = damage;
        foreach (GameObject prefab in new[] { manager.blueGolemPrefab, manager.greenGolemPrefab, manager.redGolemPrefab })
        {
            prefab.GetComponent<NavMeshAgent>().speed = walks ? 3.5f : 0;
        }
        if (kind == 'B')
        {
            manager.CreateBlueGolem(at);
        }
        else if (kind == 'G')
        {
            manager.CreateGreenGolem(at);
        }
        else
        {
            manager.CreateRedGolem(at);
        }
        return manager.Enemies.Last();
    }
}
