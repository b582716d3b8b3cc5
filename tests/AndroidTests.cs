/*
 * Checks the Android touch controls against the desktop ones by starting Level1, driving it with
 * Game.Play scripts and reading the player's state and which named skill buttons exist. On Android
 * only Q is shown and it attacks; on desktop W and E are shown too and clicking Q leaves the
 * player Idle.
 */
using UnityEngine;
using Xunit;

public class AndroidTests
{
    /// <summary>
    /// Gives the player's displacement from one scripted touch by reading the position before and
    /// after Game.Play runs it.
    /// </summary>
    static Vector3 Step(string touch)
    {
        Vector3 before = Game.Find<Player>().transform.position;
        Game.Play(touch);
        return Game.Find<Player>().transform.position - before;
    }

    [Fact]
    public void TouchSteersQAttacksAndSkillsTwoAndThreeAreHidden()
    {
        Game.Start("Level1", RuntimePlatform.Android);
        Game.Play("wait 0.1");
        Assert.NotNull(Game.Named("Q"));
        Assert.Null(Game.Named("W"));
        Assert.Null(Game.Named("E"));
        // Right of centre at a shallow angle is input (1, 0): along (0.71, 0, -0.71).
        Vector3 right = Step("touch 700 320 0.5");
        Assert.InRange(right.x, 1.6f, 1.9f);
        Assert.InRange(right.z, -1.9f, -1.6f);
        // Up and right at about 45 degrees is (1, 1): along +x; below the centre mirrors it to -z.
        Assert.InRange(Step("touch 600 450 0.5").x, 3.3f, 3.7f);
        Assert.InRange(Step("touch 600 150 0.5").z, -3.7f, -3.3f);
        // A touch far to the left of centre is expected to leave the player exactly where it was.
        Assert.Equal(Vector3.zero, Step("touch 100 300 0.5"));
        // Clicking Q on Android starts the attack, while the desktop test below expects the same
        // click to leave the player Idle.
        Game.Play("click Q");
        Assert.Equal(Player.StatePlayer.Attack, Game.Find<Player>().CurrentState);
    }

    [Fact]
    public void DesktopShowsAllSkillButtonsAndQDoesNotAttack()
    {
        Game.Start("Level1");
        Game.Play("wait 0.1", "click Q", "wait 0.1");
        Assert.NotNull(Game.Named("W"));
        Assert.NotNull(Game.Named("E"));
        Assert.Equal(Player.StatePlayer.Idle, Game.Find<Player>().CurrentState);
    }
}
