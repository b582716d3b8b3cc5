/*
 * Tests the pause and lose panels. Pausing stops time, disables the player and shows the cursor
 * until Pause, Resume or Menu is used. Horizontal moves the selection between panel buttons and
 * Submit runs the selected one. Losing freezes golems, waves and tiles, and Restart loads a fresh
 * level.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PanelTests
{
    [Fact]
    public void PauseStopsTimeUntilPauseOrResumeAndMenuRestoresTime()
    {
        Game.Level(true);
        EnemyManager manager = Game.Find<EnemyManager>();
        Game.Play("wait 1", "press Pause");
        Assert.NotNull(Game.Named("PausePanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(Game.Find<Player>().enabled);
        Assert.True(Cursor.visible);
        string countdown = manager.nextWaveText.text;
        // Three seconds of paused time leave the wave countdown text unchanged.
        Game.Play("wait 3");
        Assert.Equal(countdown, manager.nextWaveText.text);
        Game.Play("press Pause");
        Assert.Null(Game.Named("PausePanel"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Game.Find<Player>().enabled);
        Game.Play("press Pause", "click Resume");
        Assert.Null(Game.Named("PausePanel"));
        Assert.Equal(1, Time.timeScale);
        // Going to the menu from pause also puts timeScale back to 1.
        Game.Play("press Pause", "click Menu");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Menu", Engine.Scene);
    }

    [Fact]
    public void SubmitOnThePausePanelRunsTheButtonThatHorizontalSelects()
    {
        Game.Level();
        // Pause and Submit in the same step resume at once, so Resume is selected by default.
        Game.Play("wait 0.1", "press Pause Submit");
        Assert.Equal(1, Time.timeScale);
        // Horizontal=1 moves the selection from Resume to Menu, and -1 moves it back.
        Game.Play("press Pause", "press Horizontal=1");
        Assert.Equal("Menu", EventSystem.current.currentSelectedGameObject.name);
        Game.Play("press Horizontal=-1", "press Submit");
        Assert.Null(Game.Named("PausePanel"));
        Assert.Equal(1, Time.timeScale);
        Game.Play("press Pause", "press Horizontal=1", "press Submit");
        Assert.Equal("Menu", Engine.Scene);
    }

    [Fact]
    public void LosingFreezesTheLevelAndRestartLoadsAFreshOne()
    {
        SquaresManager squares = Game.Level(true);
        // Waiting 13.1 s lets the first wave spawn, so there are golems to check.
        Game.Play("wait 13.1");
        Game.Colour(squares, 'K');
        Assert.NotNull(Game.Named("LostPanel"));
        Assert.True(Game.Find<LostManagement>().lostText.enabled);
        Assert.Equal("Restart", EventSystem.current.currentSelectedGameObject.name);
        // Losing disables every golem, removes the Wave and disables the squares manager, and the
        // tiles stay white.
        Assert.All(Game.Find<EnemyManager>().Enemies, golem => Assert.False(golem.enabled));
        Assert.Null(Game.Find<Wave>());
        Assert.False(squares.enabled);
        Assert.Contains("Tiles WWWWWWW", Program.Show());
        // Pause is ignored while the lose panel is up.
        Game.Play("press Pause");
        Assert.Null(Game.Named("PausePanel"));
        Game.Play("click Restart", "wait 1");
        Assert.Equal(Player.StatePlayer.Idle, Game.Find<Player>().CurrentState);
        Assert.Null(Game.Named("LostPanel"));
        Assert.Empty(Game.Find<EnemyManager>().Enemies);
        // Kills the player again and enables LostManagement, so the lose panel's Menu button can
        // be clicked.
        Game.Find<Player>().InstantKill();
        Game.Find<LostManagement>().enabled = true;
        Game.Play("click Menu");
        Assert.Equal("Menu", Engine.Scene);
    }
}
