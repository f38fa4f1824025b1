/*
 * Builds scenes in the engine's shared object list and drives them: the constructor empties the
 * engine and makes the rider with its rigidbody, a nested hitbox and two wheels, and static
 * helpers add platforms, boost zones, linked teleporters and fail-safes. Triggers are delivered by
 * hand through SendMessage, so Enter and Leave decide when the rider counts as inside a zone. Main
 * runs the scenes in turn on one Game and prints the results.
 */
using System;
using UnityEngine;

// The game's part: a scene with the rider and zones, frames, and the trigger messages.
public class Game
{
    /// <summary>
    /// Half-angle form: 90 about y gives v = (0, sin 45°, 0) and w = cos 45°, which turns forward
    /// (0, 0, 1) into (1, 0, 0).
    /// </summary>
    public static readonly Quaternion FacingX = Quaternion.AngleAxis(90, new Vector3(0, 1, 0));
    public readonly GameObject Rider;
    public readonly Rigidbody Body;
    public readonly Collider Hitbox;

    public Game()
    {
        // Every GameObject adds itself to the engine's shared list, so clearing first keeps
        // objects and pending coroutines from an earlier Game out of this scene.
        Engine.Clear();
        Rider = new GameObject("Player_Human");
        Body = Rider.AddComponent<Rigidbody>();
        // The hitbox sits two levels below the rider, at frame/hitbox, and it is the collider that
        // Enter and Leave send to zones.
        Hitbox = Child(Child(Rider, "frame"), "hitbox").AddComponent<Collider>();
        Child(Rider, "wheel_front").transform.localPosition = new Vector3(0, 0, 1);
        Child(Rider, "wheel_back");
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    // A platform under the front wheel, and the script that carries the bike on layer 8.
    public static GameObject Platform(int layer, bool moving)
    {
        GameObject platform = new GameObject("platform") { layer = layer };
        // One unit below the front wheel at local (0, 0, 1): the unit box spans y from -1.5 to
        // -0.5.
        platform.transform.position = new Vector3(0, -1, 1);
        platform.AddComponent<Collider>();
        // The mask 1 << 8 = 256 admits only layer 8, so a platform on layer 0 gives 1 & 256 = 0
        // and the engine's raycast skips it.
        new GameObject("carrier").AddComponent<BikeWheelInteraction>().RMask.value = 1 << 8;
        if (moving)
        {
            Rigidbody lift = platform.AddComponent<Rigidbody>();
            lift.velocity = new Vector3(3, 0, 0);
            lift.useGravity = false;
        }
        return platform;
    }

    public static Boost Zone() => new GameObject("zone").AddComponent<Boost>();

    // The exit faces along x.
    public static (Boost, Boost) Teleporters()
    {
        Boost entry = Zone(), exit = Zone();
        entry.Isboost = exit.Isboost = false;
        entry.IsTeleporter = exit.IsTeleporter = true;
        entry.Destination = exit.gameObject;
        exit.Destination = entry.gameObject;
        exit.transform.position = new Vector3(10, 0, 0);
        exit.transform.rotation = FacingX;
        return (entry, exit);
    }

    public static FailSafeTrigger FailSafe(Boost zone)
    {
        FailSafeTrigger failSafe = new GameObject("failsafe").AddComponent<FailSafeTrigger>();
        failSafe.ReverseGravZone = new[] { zone };
        return failSafe;
    }

    /// <summary>
    /// The crate's collider is nested two levels deep like the hitbox, but under a root other than
    /// the rider.
    /// </summary>
    public static void CrateEnters(Boost zone) => zone.gameObject.SendMessage("OnTriggerEnter", Child(Child(new GameObject("crate"), "lid"), "handle").AddComponent<Collider>());

    public void Enter(Component zone) => zone.gameObject.SendMessage("OnTriggerEnter", Hitbox);

    // Frames run past the zone's 0.1 s timer.
    public void Leave(Component zone)
    {
        zone.gameObject.SendMessage("OnTriggerExit", Hitbox);
        // 6 × 0.02 = 0.12 s is one step past the 0.10 s that five steps give, so float rounding in
        // the engine's repeated subtraction cannot leave the wait just above zero.
        Engine.Step(6);
    }

    static void Main() => new Game().Play();

    void Play()
    {
        GameObject platform = Platform(8, true);
        Engine.Step(10);
        Console.WriteLine($"Carry at (3.00, 0.00, 0.00), 10 frames: {Body.velocity}");
        // Moving the platform off layer 8 takes it out of the carrier's mask for the rest of the
        // run.
        platform.layer = 0;
        Boost boost = Zone(), instant = Zone(), gravity = Zone();
        boost.BoostAmount = instant.BoostAmount = 2;
        instant.InstantBoost = gravity.IsReversedGravity = true;
        gravity.Isboost = false;
        foreach (Boost zone in new[] { boost, instant })
        {
            Body.velocity = new Vector3(0, 0, 10);
            Enter(zone);
            Console.WriteLine($"Boost 2, instant {zone.InstantBoost}: 10 to {Body.velocity}");
            Leave(zone);
        }
        (Boost entry, Boost exit) = Teleporters();
        Enter(entry);
        Enter(exit);
        Console.WriteLine($"Teleporter: at {Rider.transform.position}, facing {Rider.transform.forward}, {Body.velocity}");
        Leave(exit);
        Enter(gravity);
        Engine.Step(10);
        Console.WriteLine($"Reversed gravity {gravity.GIsReversed}, 10 frames: {Body.velocity}");
        Enter(FailSafe(gravity));
        Transform follower = new GameObject("camera").AddComponent<FollowPlayer>().transform;
        Engine.Step();
        Console.WriteLine($"Fail-safe: reversed gravity {gravity.GIsReversed}. Follow: {follower.position}, rider {Rider.transform.position}");
    }
}
