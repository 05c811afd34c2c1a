/*
 * Checks walking: a Movement press moves the player at his speed, a follower trails him,
 * ChangeSpeed sets the speed while it is held, and nothing moves while PIsBusy is set.
 */
using UnityEngine;
using Xunit;

// Issue 3 / J3: the Movement action walks the player, ChangeSpeed sets his speed, followers follow, and
// nothing walks while the player is busy.
public class WalkingTests : TestBase
{
    /// <summary>
    /// The position must be within 0.001 units of (x, y).
    /// </summary>
    static void Near(float x, float y, Transform t) => Assert.True(Vector2.Distance(new Vector2(x, y), t.position) < 1e-3f, t.position.ToString());

    [Fact]
    public void Movement_WalksThePlayer_FollowersFollow_NotWhileBusy()
    {
        var s = InteractionTests.Scene();
        var p = s.player.transform;
        var follower = Make<Follower_Script>("Follower");
        follower.gameObject.AddComponent<Animator>();
        follower.transform.position = new Vector3(-2, 0);
        follower.playerTransf = p;
        follower.playerController = s.playerController;
        s.playerController.Followers.Add(follower);

        Host.Press("Movement", new Vector2(1, 0));
        Host.Run(0.5f);
        // 0.5 seconds at 1.6 units a second moves the player from 0 to 0.8.
        Near(0.8f, 0, p); // 1.6 units a second
        // The follower starts at -2 and moves 0.5 × 1.5 = 0.75, ending at -1.25.
        Assert.Equal(-1.25f, follower.transform.position.x, 3); // 1.5 units a second
        Host.Release("Movement");
        Host.Run(2);
        Near(0.8f, 0, p);
        // With the player still, the follower stops between 0.45 and 0.5 units from him.
        Assert.InRange(Vector2.Distance(follower.transform.position, p.position), 0.45f, 0.5f);

        Host.Press("ChangeSpeed", 3f);
        Assert.Equal(3f, s.playerController.speed);
        Host.Press("Movement", new Vector2(0, 1));
        Host.Run(0.5f);
        // 0.5 seconds at speed 3 adds 1.5 to y, while x stays at 0.8.
        Near(0.8f, 1.5f, p);
        Host.Release("ChangeSpeed");
        Assert.Equal(1.6f, s.playerController.speed);

        s.interaction.PIsBusy = true;
        Host.Run(0.5f);
        // Movement is still held, yet the player stays in place while PIsBusy is true.
        Near(0.8f, 1.5f, p);
        NoErrors();
    }
}
