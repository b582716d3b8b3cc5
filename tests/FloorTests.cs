/*
 * Tests movement, the camera and tile colours on a level. Horizontal alone moves the player along
 * the camera diagonal, while both axes together move it along +x. Blue, yellow, green, red and
 * black tiles change speed, health or life, and the tiles cycle through white, blink, coloured and
 * white again. Walk drives Input and Engine directly, and the other tests use Game.Play scripts.
 */
using UnityEngine;
using Xunit;

public class FloorTests
{
    /// <summary>
    /// Walks along +x without the example's release frame, so the walk's state can be read.
    /// </summary>
    static void Walk(float seconds)
    {
        Input.Hold("Horizontal=1");
        Input.Hold("Vertical=1");
        Engine.Run(seconds);
        Input.Release();
    }

    [Fact]
    public void HorizontalMovesAlongTheCameraDiagonalAndBothAxesAlongX()
    {
        Game.Level();
        // Holding Horizontal for 1 s covers about 3.45 along x and -3.45 along z, which is about
        // 4.9 units along (0.71, 0, -0.71).
        Game.Play("hold 1 Horizontal=1");
        Vector3 first = Game.Find<Player>().transform.position;
        Assert.InRange(first.x, 3.3f, 3.6f);
        Assert.InRange(first.z, -3.6f, -3.3f);
        Assert.InRange(Game.Find<Player>().transform.forward.x, 0.7f, 0.72f);
        // The input (1, 1) has length √2, so half a second covers about 3.5, all along x, which is
        // about 7 units a second.
        Game.Play("hold 0.5 Horizontal=1 Vertical=1");
        Vector3 second = Game.Find<Player>().transform.position - first;
        Assert.InRange(second.x, 3.3f, 3.7f);
        Assert.InRange(second.z, -0.01f, 0.01f);
    }

    [Fact]
    public void DiagonalFacingOutlastsReleasingOneKeyForAFewSteps()
    {
        Game.Level();
        Input.Hold("Horizontal=1");
        Input.Hold("Vertical=1");
        Engine.Run(0.3f);
        Input.Release();
        // With only Horizontal held, the facing stays on +x for three frames. It turns to the
        // camera diagonal of 0.71 only after another 0.1 s.
        Input.Hold("Horizontal=1");
        Engine.Run(3 * Engine.FrameTime);
        Assert.InRange(Game.Find<Player>().transform.forward.x, 0.99f, 1.01f);
        Engine.Run(0.1f);
        Assert.InRange(Game.Find<Player>().transform.forward.x, 0.7f, 0.72f);
        Input.Release();
        // Walking back along -x and -z and then stopping leaves the player facing -x.
        Game.Play("hold 0.3 Horizontal=-1 Vertical=-1", "wait 0.2");
        Assert.InRange(Game.Find<Player>().transform.forward.x, -1.01f, -0.99f);
    }

    [Fact]
    public void BlueTileHalvesSpeedAndTheAnimatorFollows()
    {
        SquaresManager squares = Game.Level();
        Game.Colour(squares, 'B');
        // On blue, a whole second of walking covers about 3.5 instead of about 7, and the animator
        // runs at half speed to match.
        Walk(1);
        Assert.InRange(Game.Find<Player>().transform.position.x, 3.3f, 3.7f);
        Assert.Equal(0.5f, Game.Find<Player>().GetComponent<Animator>().speed);
    }

    [Fact]
    public void CameraTrailsThePlayerUntilItFalls()
    {
        Game.Level();
        Transform cam = Game.Find<CameraDampening>().transform;
        Game.Play("hold 0.5 Horizontal=1 Vertical=1");
        // The camera sits 10 units behind the player along x, and half a second into the walk it
        // still lags by 0.5 to 3.3.
        float gap = Game.Find<Player>().transform.position.x - 10 - cam.position.x;
        Assert.InRange(gap, 0.5f, 3.3f);
        Game.Play("wait 3");
        // After 3 s at rest the camera settles at about -6.5, which is the player's 3.5 minus 10.
        Assert.InRange(cam.position.x, -6.6f, -6.4f);
        // Walking off the edge leaves the player Falling, and from then on the camera's x does not
        // move.
        Game.Play("hold 1 Horizontal=1 Vertical=1", "wait 0.5");
        float stopped = cam.position.x;
        Game.Play("wait 1");
        Assert.True(Game.Find<Player>().Falling);
        Assert.Equal(stopped, cam.position.x);
    }

    [Fact]
    public void TilesStayWhiteThenBlinkThenTakeTheirColours()
    {
        Game.Start("Level1");
        SquaresManager squares = Game.Find<SquaresManager>();
        // No black, which would end the level on the player's tile.
        squares.randBlack = -1;
        // At 4.9 s the tiles still show white, but the first square is already IdleWithColor. It
        // blinks by 5.1 s.
        Game.Play("wait 4.9");
        Assert.Contains("Tiles WWWWWWW", Program.Show());
        Assert.Equal(SquareBehaviour.StateSquare.IdleWithColor, squares.ArraySquare[0].CurrentState);
        Game.Play("wait 0.2");
        Assert.Equal(SquareBehaviour.StateSquare.Blink, squares.ArraySquare[0].CurrentState);
        // After the blink, each square's material shows its NextColor. The 49 tiles of the 7 by 7
        // grid are expected to hold 10 to 45 coloured ones.
        Game.Play("wait 2");
        int coloured = 0;
        foreach (SquareBehaviour square in squares.ArraySquare)
        {
            Assert.Equal(square.NextColor, square.Rend.material.color);
            coloured += square.NextColor == Color.white ? 0 : 1;
        }
        Assert.InRange(coloured, 10, 45);
        // About five seconds later all seven rows are white again.
        Game.Play("wait 5");
        Assert.Contains("Tiles WWWWWWW\nTiles WWWWWWW\nTiles WWWWWWW\nTiles WWWWWWW\nTiles WWWWWWW\nTiles WWWWWWW\nTiles WWWWWWW", Program.Show());
    }

    [Fact]
    public void BlackTileKillsThePlayerAndOpensTheLosePanel()
    {
        SquaresManager squares = Game.Level();
        // A black tile under the player empties the health bar, sets Death and shows the lose
        // panel.
        Game.Colour(squares, 'K');
        Assert.Equal(Player.StatePlayer.Death, Game.Find<Player>().CurrentState);
        Assert.Equal(0, Game.Width(Game.Find<Player>().hpBarPlayer));
        Assert.NotNull(Game.Named("LostPanel"));
    }

    [Fact]
    public void GreenTileHealsThePlayer()
    {
        SquaresManager squares = Game.Level();
        // Spawns a copy of the green golem's spin attack with damage 15, which halves the player's
        // bar to 50.
        GameObject hit = Object.Instantiate(Game.Find<EnemyManager>().greenGolemPrefab.GetComponent<GreenGolem>().spintAttack);
        hit.GetComponent<SkillDmg>().Damage = 15;
        Game.Play("wait 0.1");
        Assert.Equal(50, Game.Width(Game.Find<Player>().hpBarPlayer));
        Game.Colour(squares, 'G');
        float healed = Game.Width(Game.Find<Player>().hpBarPlayer);
        Game.Play("wait 1");
        // The tile heals 1 hp a second, of the player's 30.
        Assert.Equal(healed + 100f / 30, Game.Width(Game.Find<Player>().hpBarPlayer), 1);
    }

    [Fact]
    public void YellowTileSpeedsUpAndEffectsEndWhenTilesTurnWhite()
    {
        SquaresManager squares = Game.Level();
        Game.Colour(squares, 'Y');
        // On yellow, a second of diagonal walking reaches x 10 to 11, which is about 1.5 times the
        // plain 7.
        Game.Play("hold 1 Horizontal=1 Vertical=1");
        Assert.InRange(Game.Find<Player>().transform.position.x, 10f, 11f);
        Game.Find<Player>().transform.position = new Vector3(0, 1.5f, 0);
        // Five seconds later the tiles are white, and the same walk from the origin covers the
        // plain 7 again.
        Game.Play("wait 5");
        Game.Play("hold 1 Horizontal=1 Vertical=1");
        Assert.InRange(Game.Find<Player>().transform.position.x, 6.8f, 7.3f);
    }

    [Fact]
    public void WalkingOntoAnotherColouredTileAppliesIt()
    {
        SquaresManager squares = Game.Level();
        Game.Colour(squares, 'W');
        // The tile at x 6, three east of the player's.
        squares.ArraySquare[24 + 3].SetColor(Color.blue);
        // Walking east from a white tile onto the blue one slows the player there, so it ends near
        // x 6 instead of 7 and the animator speed is 0.5.
        Walk(1);
        Assert.InRange(Game.Find<Player>().transform.position.x, 5.8f, 6.3f);
        Assert.Equal(0.5f, Game.Find<Player>().GetComponent<Animator>().speed);
    }

    [Fact]
    public void FallingOffTheEdgeKillsOnTheColliderBelow()
    {
        Game.Level();
        // After 2 s the player is off the edge and falling but not yet dead. Death and the lose
        // panel follow within 3 s, on the collider below.
        Game.Play("hold 2 Horizontal=1 Vertical=1");
        Assert.True(Game.Find<Player>().Falling);
        Assert.NotEqual(Player.StatePlayer.Death, Game.Find<Player>().CurrentState);
        Game.Play("wait 3");
        Assert.Equal(Player.StatePlayer.Death, Game.Find<Player>().CurrentState);
        Assert.Equal(0, Game.Width(Game.Find<Player>().hpBarPlayer));
        Assert.NotNull(Game.Named("LostPanel"));
    }
}
