/*
 * Tests the golems and the wave manager. Waves spawn golems at three points in a fixed order, with
 * a countdown between them, and the last wave ends in a win once its golems are dead. Each golem
 * kind hurts the player in its own way, and tile colours act on golems too. Kinds turns the live
 * enemies into a string of first letters so the spawn order can be compared, and PlayerBar reads
 * the player's health in percent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class GolemTests
{
    static float PlayerBar()
    {
        return Game.Width(Game.Find<Player>().hpBarPlayer);
    }

    static string Kinds()
    {
        // Takes the first letter of each live enemy's type name in list order, so three blue
        // golems read "BBB".
        return string.Concat(Game.Find<EnemyManager>().Enemies.Select(g => g.GetType().Name[0]));
    }

    [Fact]
    public void WavesSpawnAtEachPointCyclingBlueGreenRedAndFollowEachOther()
    {
        Game.Level(true);
        EnemyManager manager = Game.Find<EnemyManager>();
        // With golem damage at zero the player survives the whole timeline.
        manager.baseBlueDmg = manager.baseGreenDmg = manager.baseRedDmg = 0;
        // At 10.1 s the wave 1 text is shown but no golem has spawned. Three B golems exist by
        // 13.1 s.
        Game.Play("wait 10.1");
        Assert.Equal("Wave 1", manager.waveText.text);
        Assert.Equal("", Kinds());
        Game.Play("wait 3");
        Assert.Equal("BBB", Kinds());
        // Rounds each x by adding 0.5 and flooring, so -14.2 gives -14.
        Assert.Equal(new[] { 14, -14, 0 }, manager.Enemies.Select(g => Mathf.FloorToInt(g.transform.position.x + 0.5f)));
        Assert.True(manager.nextWaveText.enabled);
        // At 13.1 s the countdown shows 4, and wave 2 is under way by 18.1 s with the countdown
        // hidden.
        Assert.Equal("Next wave starts in 4", manager.nextWaveText.text);
        Game.Play("wait 5");
        Assert.Equal("Wave 2", manager.waveText.text);
        Assert.False(manager.nextWaveText.enabled);
        Game.Play("wait 6.4");
        // Wave 2 adds three B and three G golems, and wave 3 adds three each of B, G and R. Since
        // nothing kills them, they pile up in the list.
        Assert.Equal("BBBBBBGGG", Kinds());
        Assert.True(manager.nextWaveText.enabled);
        Game.Play("wait 4.6", "wait 10");
        Assert.Equal("Wave 3", manager.waveText.text);
        Assert.Equal("BBBBBBGGGBBBGGGRRR", Kinds());
    }

    [Fact]
    public void AfterTheLastWaveAndTheLastGolemThePlayerWins()
    {
        Game.Level(true);
        EnemyManager manager = Game.Find<EnemyManager>();
        Game.Play("wait 10.1");
        // Setting CurrentWave to 13 makes the next spawn the final one, as the win below shows.
        manager.CurrentWave = 13;
        Game.Play("wait 3");
        EnemyGround last = manager.Enemies[2];
        // Index 0 is killed twice because a killed golem leaves the list, so the second call
        // reaches the next golem. The third golem is kept in last.
        manager.Enemies[0].InstantKill();
        manager.Enemies[0].InstantKill();
        Game.Play("wait 5");
        Assert.Null(Game.Named("LostPanel"));
        // With one golem still alive there is no panel and time runs on.
        Assert.Equal(1, Time.timeScale);
        last.InstantKill();
        Game.Play("wait 0.1");
        Assert.NotNull(Game.Named("LostPanel"));
        // The win reuses the lose panel with the text "YOU WIN !", stops time and removes the
        // Wave. Restart brings timeScale back to 1.
        Assert.Equal("YOU WIN !", manager.lostManager.finishText.text);
        Assert.Equal(0, Time.timeScale);
        Assert.Null(Game.Find<Wave>());
        Game.Play("click Restart");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Game.Named("LostPanel"));
    }

    [Fact]
    public void GolemIsHiddenUntilItEntersTheFloorThenPunchesOncePerTimeBetweenAttacks()
    {
        Game.Level();
        EnemyGround golem = Game.Golem('B', new Vector3(14, 1.5f, 0), 5, true);
        Renderer body = golem.transform.Find("Body").GetComponent<Renderer>();
        Game.Play("wait 1");
        Assert.False(body.enabled);
        Assert.False(golem.transform.Find("HpBar").gameObject.activeSelf);
        Game.Play("wait 1.5");
        Assert.True(body.enabled);
        Assert.True(golem.transform.Find("HpBar").gameObject.activeSelf);
        Game.Play("wait 2");
        // About 4.5 s in, the golem has walked from x 14 to x 1.5 and faces -x, towards the player
        // at the origin.
        Assert.InRange(golem.transform.position.x, 1.49f, 1.51f);
        Assert.InRange(golem.transform.forward.x, -1.01f, -0.99f);
        Game.Play("wait 0.2");
        // Damage 5 out of the player's 30 hp is 100/6, about 16.7 per punch, and a second punch
        // comes 2 s later.
        Assert.Equal(100 - 100f / 6, PlayerBar(), 1);
        Game.Play("wait 2");
        Assert.Equal(100 - 200f / 6, PlayerBar(), 1);
    }

    [Fact]
    public void GreenSpinHitsAroundIt()
    {
        Game.Level();
        Game.Golem('G', new Vector3(0, 1.5f, 1.4f), 5);
        Game.Play("wait 0.6");
        Assert.NotNull(Game.Named("SpinAttack(Clone)"));
        Assert.Equal(100 - 100f / 6, PlayerBar(), 1);
    }

    [Fact]
    public void RedShockwaveLandsWhereThePlayerStoodWhenAimed()
    {
        Game.Level();
        Game.Golem('R', new Vector3(0, 1.5f, 1.4f), 5);
        Game.Play("wait 0.75");
        Assert.Equal(100 - 100f / 6, PlayerBar(), 1);
        // The player walks away along -x and -z after the second aim. The shockwave still spawns,
        // but the bar stays at one hit because it lands where the player used to stand.
        Game.Play("wait 1.5", "hold 0.5 Horizontal=-1 Vertical=-1");
        Assert.NotNull(Game.Named("Shockwave(Clone)"));
        Assert.Equal(100 - 100f / 6, PlayerBar(), 1);
    }

    [Fact]
    public void HitsToZeroKillThePlayerAndOpenTheLosePanel()
    {
        Game.Level();
        // Damage 30 equals the player's whole health, so a single hit kills.
        Game.Golem('R', new Vector3(0, 1.5f, 1.4f), 30);
        Game.Play("wait 1");
        Assert.Equal(Player.StatePlayer.Death, Game.Find<Player>().CurrentState);
        Assert.NotNull(Game.Named("LostPanel"));
        Assert.Equal(0, PlayerBar());
    }

    [Fact]
    public void GolemAtZeroLeavesTheManagerHidesItsBarAndGoesAfterItsPersistency()
    {
        Game.Level();
        EnemyGround golem = Game.Golem('B', new Vector3(0, 1.5f, 2));
        Game.Play("wait 0.1", "press Fire2", "wait 1");
        // The dead golem has left the manager's list and its bar is hidden at once. The object is
        // destroyed between 3.4 and 3.6 s after the press.
        Assert.Empty(Game.Find<EnemyManager>().Enemies);
        Assert.False(golem.transform.Find("HpBar").gameObject.activeSelf);
        Game.Play("wait 2.4");
        // This relies on Unity's overloaded ==, under which a destroyed object compares equal to
        // null.
        Assert.True(golem != null);
        Game.Play("wait 0.2");
        Assert.True(golem == null);
    }

    [Fact]
    public void TilesActOnGolemsUntilTheyTurnWhite()
    {
        SquaresManager squares = Game.Level();
        EnemyGround golem = Game.Golem('B', new Vector3(0, 1.5f, 4), 5, true);
        NavMeshAgent agent = golem.GetComponent<NavMeshAgent>();
        // A huge stopping distance keeps the golem standing on its tile at z 4.
        agent.stoppingDistance = 100;
        Game.Play("wait 0.1", "press Jump", "wait 1");
        Assert.Equal(33.3f, Game.Width(golem), 1);
        Game.Colour(squares, 'G');
        float healed = Game.Width(golem);
        Game.Play("wait 0.5");
        // Half a second at the tile's 1 hp a second, of the golem's 30.
        Assert.Equal(healed + 100f / 60, Game.Width(golem), 1);
        Game.Play("wait 4.6");
        // Blue halves the agent speed from 3.5 to 1.75, yellow makes it 1.5 times that at 5.25,
        // and red doubles damage from 5 to 10. Each effect ends when the tiles turn white about
        // five seconds later.
        Game.Colour(squares, 'B');
        Assert.Equal(1.75f, agent.speed);
        Game.Play("wait 5.1");
        Assert.Equal(3.5f, agent.speed);
        Game.Colour(squares, 'Y');
        Assert.Equal(5.25f, agent.speed);
        Game.Play("wait 5.1");
        Game.Colour(squares, 'R');
        Assert.Equal(10, golem.Damage);
        Game.Play("wait 5.1");
        Assert.Equal(5, golem.Damage);
        // Black on the player's tile kills the golem and empties the list as well.
        Game.Colour(squares, 'K', Game.Find<Player>().CurrentSquare);
        Assert.Equal(0, Game.Width(golem));
        Assert.Empty(Game.Find<EnemyManager>().Enemies);
    }
}
