/*
 * Checks the scripts on scenes built by Game, which the test class inherits, so each new instance
 * that xUnit creates per test runs the constructor and empties the shared engine first. Each test
 * builds its objects, delivers triggers with Enter and Leave, advances with Engine.Step and
 * asserts velocities, positions or flags.
 */
using UnityEngine;
using Xunit;

// The scene is shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests : Game
{
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.001f, $"{actual}");

    [Theory]
    [InlineData(8, true, 0.4f)]
    [InlineData(0, true, 0f)]
    [InlineData(8, false, 0f)]
    public void PlatformOnMaskWithRigidbodyCarriesBike(int layer, bool moving, float speed)
    {
        Platform(layer, moving);
        Engine.Step();
        // In the (0, true) case the platform falls outside the carrier's layer-8 mask, and in (8,
        // false) it is hit but has no Rigidbody for the hit to report, so both expect no x speed.
        Assert.Equal(speed, Body.velocity.x, 3);
    }

    [Fact]
    public void BoostOncePerEntryBelowMaxSpeedOnlyForRider()
    {
        Boost zone = Zone();
        zone.BoostAmount = 2;
        CrateEnters(zone);
        Enter(zone);
        Enter(zone);
        Assert.Equal(2, Body.velocity.z);
        Leave(zone);
        Body.velocity = new Vector3(0, 0, 40);
        Enter(zone);
        Assert.Equal(40, Body.velocity.z);
        zone.InstantBoost = true;
        Body.velocity = new Vector3(10, 0, 0);
        Enter(zone);
        Near(new Vector3(0, 0, 20), Body.velocity);
    }

    [Fact]
    public void TeleporterSendsRiderOutOfLockedExit()
    {
        (Boost entry, Boost exit) = Teleporters();
        Body.velocity = new Vector3(0, 0, 5);
        Enter(entry);
        Enter(exit);
        Near(new Vector3(11, 0, 0), Rider.transform.position);
        Near(new Vector3(1, 0, 0), Rider.transform.forward);
        Near(new Vector3(5, 0, 0), Body.velocity);
        Leave(exit);
        Assert.True(entry.CanTeleport && exit.CanTeleport);
    }

    [Fact]
    public void ReversedGravityPullsUpUntilRiderLeaves()
    {
        Boost zone = Zone();
        zone.Isboost = false;
        zone.IsReversedGravity = true;
        Enter(zone);
        // Gravity alone changes y velocity by −9.81 × 0.02 = −0.196 per step, and the expected
        // rise is +0.392 per step, so two steps give 0.785. The next step runs three Update frames
        // yet adds the same 0.392 (1.177), so the pull must come once per physics step.
        Engine.Step(2);
        Assert.Equal(0.785f, Body.velocity.y, 3);
        Engine.Step(1, 3);
        Assert.Equal(1.177f, Body.velocity.y, 3);
        Leave(zone);
        Assert.False(zone.GIsReversed);
    }

    [Fact]
    public void FailSafeClearsReversedGravity()
    {
        Boost zone = Zone();
        zone.GIsReversed = true;
        Enter(FailSafe(zone));
        Assert.False(zone.GIsReversed);
    }

    [Fact]
    public void FollowerTakesRiderPositionAndRotation()
    {
        Transform follower = new GameObject("camera").AddComponent<FollowPlayer>().transform, rider = Rider.transform;
        rider.position = new Vector3(1, 2, 3);
        rider.rotation = FacingX;
        // During the step the rider falls 9.81 × 0.02 × 0.02 ≈ 0.0039, which is above Near's 0.001
        // tolerance, so the follower must copy the rider after the bodies move.
        Engine.Step();
        Near(rider.position, follower.position);
        Near(rider.forward, follower.forward);
    }
}
