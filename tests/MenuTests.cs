/*
 * Tests the scene flow of the menu. Each menu button loads its scene, and Play starts level one at
 * wave 1 with white tiles and no golems. On the Exit screen No brings the menu back and Yes
 * requests quit, while Back or Escape leave Controls and Credits.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuButtonsOpenTheirScenes()
    {
        // Each pair names a button and the scene it should load. The menu is started again on
        // every pass because a click leaves it.
        foreach ((string button, string scene) in new[] { ("Play", "Level1"), ("Controls", "Controls"), ("Credits", "Credits"), ("Exit", "Exit") })
        {
            Game.Start("Menu");
            Game.Play("click " + button);
            Assert.Equal(scene, Engine.Scene);
        }
    }

    [Fact]
    public void PlayShowsTheFirstWaveCountdownOnWhiteTiles()
    {
        Game.Start("Menu");
        Game.Play("click Play", "wait 0.5");
        string screen = Program.Show();
        Assert.Contains("Text: Wave 1\n", screen);
        // Half a second in, the countdown reads 9, so the first wave comes about ten seconds after
        // start.
        Assert.Contains("Text: Next wave starts in 9\n", screen);
        Assert.Contains("Player at (0, 1.5, 0), Idle", screen);
        Assert.Contains("Tiles WWWWWWW", screen);
        Assert.DoesNotContain("Golem", screen);
    }

    [Fact]
    public void ExitNoShowsTheMenuAndYesQuits()
    {
        Game.Start("Exit");
        // The Exit scene opens without the menu screen, and No swaps the exit screen for it.
        Assert.Null(Game.Named("MenuScreen"));
        Game.Play("click No");
        Assert.NotNull(Game.Named("MenuScreen"));
        Assert.Null(Game.Named("ExitScreen"));
        Game.Start("Exit");
        Game.Play("click Yes");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void BackOrEscapeOpensTheMenu()
    {
        foreach (string scene in new[] { "Controls", "Credits" })
        {
            foreach (string input in new[] { "press Back", "press Escape" })
            {
                Game.Start(scene);
                Game.Play("wait 0.1", input);
                Assert.Equal("Menu", Engine.Scene);
            }
        }
    }

    [Fact]
    public void LegalInfoBackOpensTheMenuAndCloseQuits()
    {
        Game.Start("Credits");
        Game.Play("click Close");
        Assert.True(Application.quitRequested);
        // After Close requests quit, the scene keeps running, so Back still takes the player to
        // the menu.
        Game.Play("click Back");
        Assert.Equal("Menu", Engine.Scene);
    }
}
