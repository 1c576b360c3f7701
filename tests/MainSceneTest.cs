/*
 * Each test starts from a freshly built MainScene, because the constructor calls Load and
 * LoadLevel clears all objects and coroutines before Build runs. The tests then drive frames
 * through Play and read the static fields that Build fills. Since the engine and the scene are
 * static, they share one state, and the tests stay in one class.
 */
using UnityEngine;
using Xunit;
using static MainScene;

// One class: the engine is static.
public class MainSceneTest
{
    /// <summary>
    /// Thirty '.' keys make thirty frames with no axis and no key down, which is 0.6 s of simulated
    /// time at the fixed 0.02 s step.
    /// </summary>
    static string Settle = new('.', 30);

    public MainSceneTest() => Load();

    [Fact]
    public void CameraFollows()
    {
        Play(Settle + Settle);
        // Sixty frames give the smoothing time to settle; the expected 1 matches camOffset.y set
        // in Build.
        Assert.Equal(1, cam.position.y, 0.01f);
    }

    [Fact]
    public void ShakeAfterLongFallOnly()
    {
        Play(Settle[..22]);
        Assert.NotEqual(0, cam.localPosition.x);
        Play(Settle);
        Assert.Equal(0, cam.localPosition.x);
        // Restarting from 0.3 units up makes a short fall to compare with the long one.
        player.transform.position = new(0, 0.3f, 0);
        Play(Settle[..12]);
        Assert.Equal(0, cam.localPosition.x);
    }

    [Fact]
    public void GroundCheck()
    {
        Play(Settle);
        // An Exit carrying the idle collider, which is not tagged Ground, must leave the check
        // grounded.
        groundCheck.gameObject.SendMessage("OnTriggerExit2D", idle);
        Assert.True(groundCheck.IsGrounded);
        Play("j.");
        Assert.False(groundCheck.IsGrounded);
    }

    [Fact]
    public void Run()
    {
        Play(Settle + "aa");
        Assert.Equal(15f, anim.parameters["Speed"]);
        Assert.True(sprite.flipX && groundCheck.transform.localScale.x == -1);
    }

    [Fact]
    public void Jump()
    {
        Play(Settle);
        // Space in a frame with no physics step.
        Input.keysDown = [KeyCode.Space];
        // Sending Update directly gives a Space press with no physics step between. Play's first
        // key then clears keysDown.
        player.gameObject.SendMessage("Update");
        Play(Settle[..10] + "j.");
        Assert.InRange(player.velocity.y, 3, 4);
        Play(Settle + Settle + "fj.");
        Assert.Equal(0, player.velocity.y);
        // The stub Animator never changes its state by itself, so the landing state is set by
        // hand.
        anim.state = "Base.MC_JUMP_Landing";
        Play("fj.");
        Assert.Equal(0, player.velocity.y);
    }

    [Fact]
    public void BoOnlyWhenStill()
    {
        Play(Settle + "f");
        // Setting the velocity directly makes the player move without any axis input.
        player.velocity.x = 15;
        Play(".f.");
        Assert.True(anim.GetBool("IsBoEquipped"));
    }

    [Fact]
    public void FallAndLanding()
    {
        player.transform.position = new(0, 20, 0);
        Play(Settle);
        Assert.Equal(-30.1962f, player.velocity.y, 0.001f);
        Play(Settle + Settle);
        Assert.False(anim.GetBool("IsFalling"));
        anim.state = "Base.MC_JUMP_Landing";
        Play("d");
        Assert.Equal(3.75f, player.velocity.x);
    }

    [Fact]
    public void Colliders()
    {
        Play(Settle + "d");
        Assert.True(run.enabled && !fall.enabled);
        Play(".");
        Assert.True(idle.enabled && !run.enabled);
        Play("j..");
        Assert.True(fall.enabled && !idle.enabled);
    }

    [Fact]
    public void RestartButton()
    {
        Play(Settle);
        Assert.Equal("(-6.00, 4.33, 1.00)", button.localPosition.ToString());
        Play("c");
        Assert.Equal(3, player.transform.position.y, 0.01f);
    }
}
