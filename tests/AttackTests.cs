/*
 * Exercises the player's three skills on a test level: the basic attack on Fire3, the spear on
 * Jump and the area attack on Fire2. Golems are placed on tiles with Game.Golem, and their health
 * is read as bar width in percent, so one hit of a third of their health shows as 66.7. The timing
 * assertions fix when damage lands relative to the attack clip, how long explosions last, and how
 * the cooldown bars on the skill panel shrink.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AttackTests
{
    /// <summary>
    /// Positions are at height 1.5, and the tests use x and z steps of 2, so each golem stands on
    /// its own tile.
    /// </summary>
    static Vector3 At(float x, float z)
    {
        return new Vector3(x, 1.5f, z);
    }

    [Fact]
    public void AttackHitsTheTileAheadAtHalfTheClipAndEndsWithTheClip()
    {
        Game.Level();
        EnemyGround ahead = Game.Golem('B', At(0, 2));
        EnemyGround aside = Game.Golem('G', At(2, 0));
        Game.Play("wait 0.1", "press Fire3");
        Assert.Equal(Player.StatePlayer.Attack, Game.Find<Player>().CurrentState);
        // Nothing lands 0.4 s after the press, but by 0.5 s the tile ahead has taken one hit of a
        // third. The golem beside the player is not touched.
        Game.Play("wait 0.4");
        Assert.Equal(100, Game.Width(ahead));
        Game.Play("wait 0.1");
        Assert.Equal(66.7f, Game.Width(ahead), 1);
        Assert.Equal(100, Game.Width(aside));
        SquareBehaviour tile = Game.Find<ExplosionSkill>().SquareExplosion;
        Assert.Equal(SquareBehaviour.StateSquarePlayer.attack, tile.CurrentStatePlayer);
        Game.Play("wait 0.5");
        Assert.NotEqual(Player.StatePlayer.Attack, Game.Find<Player>().CurrentState);
        Game.Play("wait 0.6");
        // About 1.6 s after the press the explosion object is gone and its tile is back to idle.
        Assert.Null(Game.Find<ExplosionSkill>());
        Assert.Equal(SquareBehaviour.StateSquarePlayer.idle, tile.CurrentStatePlayer);
        // A second attack takes the same golem down another third, from 66.7 to 33.3.
        Game.Play("press Fire3", "wait 1");
        Assert.Equal(33.3f, Game.Width(ahead), 1);
    }

    [Fact]
    public void AttackOnAClipLongerThanTwoSecondsStillHitsAtItsHalf()
    {
        Game.Level();
        EnemyGround ahead = Game.Golem('B', At(0, 2));
        // Swaps in a controller whose Attack state lasts 3 s and has an AttackEventEnd event given
        // 1f. This checks that the hit follows half the clip rather than a fixed time.
        Game.Find<Player>().GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
            .State("Layer.Movement.Idle", 1)
            .State("Layer.Movement.Movement", 1)
            .State("Layer.Attack", 3, (1f, "AttackEventEnd"))
            .Transition("Layer.Movement.Idle", "Layer.Attack", "Attack");
        // Half of the 3 s clip is 1.5 s after the press, so the golem is still at 100 after 1.4 s
        // and has been hit by 1.6 s.
        Game.Play("wait 0.1", "press Fire3", "wait 1.4");
        Assert.Equal(100, Game.Width(ahead));
        Game.Play("wait 0.2");
        Assert.Equal(66.7f, Game.Width(ahead), 1);
    }

    [Fact]
    public void AttackAtAnEmptyTileHarmsNothing()
    {
        Game.Level();
        EnemyGround aside = Game.Golem('B', At(-2, 0));
        Game.Play("wait 0.1", "press Fire3", "wait 1");
        // The explosion still spawns on an empty tile.
        Assert.NotNull(Game.Find<ExplosionSkill>());
        Assert.Equal(100, Game.Width(aside));
    }

    [Fact]
    public void RedTileDoublesTheAttack()
    {
        SquaresManager squares = Game.Level();
        // Standing on red, one attack takes the golem from 100 to 33.3, which is two thirds,
        // double the usual third.
        Game.Colour(squares, 'R');
        EnemyGround ahead = Game.Golem('B', At(0, 2));
        Game.Play("wait 0.1", "press Fire3", "wait 1");
        Assert.Equal(33.3f, Game.Width(ahead), 1);
    }

    [Fact]
    public void SpearHitsEachTileItCrossesOnceThenWaitsForItsCooldown()
    {
        Game.Level();
        EnemyGround near = Game.Golem('B', At(0, 4));
        EnemyGround far = Game.Golem('R', At(0, 6));
        Game.Play("wait 0.1", "press Jump");
        // Right after the press, W's panel bar is at full scale, so the cooldown has started.
        Assert.InRange(Game.Find<Player>().panelButtonW.localScale.y, 0.99f, 1);
        Game.Play("wait 1.5");
        Assert.Equal(33.3f, Game.Width(near), 1);
        Assert.Equal(33.3f, Game.Width(far), 1);
        // A press during the cooldown does nothing: the near golem is unchanged and no SpearSkill
        // exists.
        Game.Play("press Jump", "wait 1.5");
        Assert.Equal(33.3f, Game.Width(near), 1);
        Assert.Null(Game.Find<SpearSkill>());
        // The bar is at 0.6 to 0.7 about 3 s after the first press and near zero about 10.1 s
        // after it, so it shrinks over roughly ten seconds.
        Assert.InRange(Game.Find<Player>().panelButtonW.localScale.y, 0.6f, 0.7f);
        Game.Play("wait 7.1");
        Assert.InRange(Game.Find<Player>().panelButtonW.localScale.y, 0, 0.02f);
        Game.Play("press Jump", "wait 1.5");
        Assert.Equal(0, Game.Width(near));
        Assert.Equal(0, Game.Width(far));
    }

    [Fact]
    public void SpearFliesOnOverAFloorColliderThatIsNoTile()
    {
        Game.Level();
        EnemyGround far = Game.Golem('R', At(0, 6));
        // A Floor-tagged collider with no tile on it is placed at z 4, between the player and the
        // golem at z 6. The spear is expected to fly past it and still hit.
        GameObject plank = new GameObject("Plank");
        plank.transform.position = new Vector3(0, 0.75f, 4);
        plank.AddComponent<BoxCollider>().size = new Vector3(2, 0.5f, 2);
        plank.tag = "Floor";
        Game.Play("wait 0.1", "press Jump", "wait 1.5");
        Assert.Equal(33.3f, Game.Width(far), 1);
    }

    [Fact]
    public void AreaHitsTheEightNeighboursAndTheFourTilesTwoAway()
    {
        Game.Level();
        // The golem at (2, 2) is a diagonal neighbour, (0, -2) a straight neighbour and (-4, 0)
        // two tiles away in a straight line. The golem at (4, 2) fits neither pattern.
        EnemyGround[] hit = { Game.Golem('B', At(2, 2)), Game.Golem('G', At(0, -2)), Game.Golem('R', At(-4, 0)) };
        EnemyGround missed = Game.Golem('B', At(4, 2));
        Game.Play("wait 0.1", "press Fire2", "wait 1");
        Assert.All(hit, golem => Assert.Equal(0, Game.Width(golem)));
        Assert.Equal(100, Game.Width(missed));
        // Twelve explosions are the eight neighbouring tiles plus the four tiles two away.
        Assert.Equal(12, Object.FindObjectsOfType<ExplosionSkill>().Length);
        Game.Play("wait 9");
        // About 10 s after the press, E's bar is near half, which fits a cooldown of roughly
        // twenty seconds.
        Assert.InRange(Game.Find<Player>().panelButtonE.localScale.y, 0.45f, 0.55f);
    }
}
