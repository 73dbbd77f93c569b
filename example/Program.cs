// The example: does the engine's part for src/. It builds the objects a scene would hold, runs the
// stand-in's frame loop and plays the sticks from commands typed one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The objects a scene would hold, built in code and joined as the scene would join them.
/// </summary>
public class Scene
{
    public Helicopter helicopter;
    public Collider rotor;
    public GameObject obstacle, airWall, car;
    /// <summary>The rotor's turn in degrees a second over the last step run.</summary>
    public float rotorRate;

    /// <summary>A new scene: fly places the craft flying, easy sets easy mode, mute turns the mixer
    /// to 0.</summary>
    public static Scene Build(bool fly, bool easy, bool mute)
    {
        // GameObject's constructor adds each new object to FrameLoop.objects, so the old scene,
        // its Invokes, tweens and stick axes must be cleared before any part is made.
        FrameLoop.NewScene();
        // TimeManager.scale is static and outlives a scene, since pause and the tests set it to 0,
        // so each build starts time running again.
        TimeManager.scale = 1;
        PersistentAudioSettings.MixerVolume = mute ? 0 : 1;
        var scene = new Scene();
        // A 1000 by 1 by 1000 box centred at y -0.5 puts the ground's top at y 0, the surface a
        // falling rigidbody's downward raycast stops on.
        Part("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(1000, 1, 1000)).AddComponent<Collider>();
        scene.obstacle = Part("Obstacle", null, new Vector3(40, 5, 40), new Vector3(2, 10, 2));
        scene.obstacle.AddComponent<Collider>();
        // The wall spans z 500 and is 100 high; as a collider it differs from the obstacle only by
        // its AirWall tag, and the tests show striking it costs no hp.
        scene.airWall = Part("AirWall", null, new Vector3(0, 50, 500), new Vector3(1000, 100, 1));
        scene.airWall.AddComponent<Collider>();
        scene.airWall.tag = "AirWall";

        var root = new GameObject("Helicopter");
        root.AddComponent<Rigidbody>().mass = 1000;
        var body = Part("Body", root, Vector3.zero, Vector3.one);
        Part("Center", body, new Vector3(0, 1, 0), Vector3.one);
        var blade = Part("Blade", Part("Up", body, new Vector3(0, 2, 0), Vector3.one), Vector3.zero, new Vector3(6, 0.1f, 0.5f));
        scene.rotor = blade.AddComponent<Collider>();
        blade.AddComponent<Airscrew>();
        var helicopter = scene.helicopter = root.AddComponent<Helicopter>();
        helicopter.isCanUse = true;
        helicopter.isEasyMode = easy;
        helicopter.state = fly ? Helicopter.HelicoperState.Fly : Helicopter.HelicoperState.Land;
        helicopter.body = body.transform;
        helicopter.breakBodys = new[] { Part("Cabin", body, new Vector3(0, 1, 0), Vector3.one), Part("Tail", body, new Vector3(0, 1, -4), Vector3.one) };
        helicopter.hitEffect = new GameObject("HitEffect");
        helicopter.fireEffct = new GameObject("FireEffect");
        helicopter.expoEffct = new GameObject("ExplosionEffect");
        root.AddComponent<HelicopterAudioCtrl>();

        scene.car = Part("Car", null, new Vector3(0, 0, -30), Vector3.one);
        scene.car.AddComponent<Rigidbody>();
        scene.car.AddComponent<VehicleController>();
        scene.car.AddComponent<AudioCtrl>();
        scene.car.AddComponent<Ctrl>();
        new GameObject("Ad").AddComponent<showad>();
        return scene;
    }

    static GameObject Part(string name, GameObject parent, Vector3 localPosition, Vector3 localScale)
    {
        var part = new GameObject(name);
        // The parent is set before the local values, because the parent setter keeps the world
        // pose; setting it afterwards would shift localPosition.
        part.transform.parent = parent?.transform;
        part.transform.localPosition = localPosition;
        part.transform.localScale = localScale;
        return part;
    }

    /// <summary>Plays the given seconds, measuring the rotor over the last step.</summary>
    public void Run(float seconds)
    {
        // Runs every step but the last, then times the rotor across that one step. FrameLoop
        // rounds to whole steps, so run 5 gives 249 steps then 1, and run 0.01 gives 0 then 1: any
        // positive time plays at least one step.
        FrameLoop.Run(seconds - Time.deltaTime);
        float before = rotor.transform.localEulerAngles.z;
        FrameLoop.Run(Time.deltaTime);
        // Adding 360 before the modulo keeps a wrap past 0 positive: before 350, after 12 gives
        // (12 - 350 + 360) % 360 = 22 degrees, and 22 / 0.02 = 1100 degrees a second.
        rotorRate = (rotor.transform.localEulerAngles.z - before + 360) % 360 / Time.deltaTime;
    }

    /// <summary>Reports other striking the rotor blade to the helicopter, as the engine would:
    /// only for an enabled collider on an active object.</summary>
    public void Contact(GameObject other)
    {
        // SendMessage reaches every MonoBehaviour on the root, Helicopter and HelicopterAudioCtrl
        // here; the contact point is the blade's own position, not the other object's.
        if (rotor.enabled && rotor.gameObject.activeInHierarchy)
            helicopter.gameObject.SendMessage("OnCollisionEnter", new Collision
            {
                gameObject = other,
                contacts = new[] { new ContactPoint { thisCollider = rotor, point = rotor.transform.position } }
            });
    }

    /// <summary>Rolls the craft over on z, keeping its heading.</summary>
    public void Tilt(float degrees)
    {
        var t = helicopter.transform;
        // Only the heading is kept: any pitch on x is dropped, and z is set outright rather than
        // added.
        t.rotation = Quaternion.Euler(new Vector3(0, t.eulerAngles.y, degrees));
    }

    public string Status()
    {
        var h = helicopter;
        var rigidbody = h.GetComponent<Rigidbody>();
        // Build adds no AudioSource to the root, so this one comes from one of its behaviours;
        // Main calls Status only after a run.
        var sound = h.GetComponent<AudioSource>();
        // The order is the car's own components, then its children depth first; index 0 is
        // reported as engine and index 1 as run.
        var carSounds = car.transform.GetComponentsInChildren<AudioSource>();
        // Instantiate's copies are the only objects named with (Clone); they are counted by name,
        // e.g. FireEffect(Clone) x1, inactive ones included, or nothing when none exist.
        var spawned = FrameLoop.objects.Where(o => o.name.EndsWith("(Clone)")).GroupBy(o => o.name).Select(g => g.Key + " x" + g.Count());
        return string.Format(CultureInfo.InvariantCulture,
            "{0} hp {1} power {2:0.00} height {3:0.0} speed {4:0.0} heading {5:0} tilt x {6:0} z {7:0} rotor {8:0}/s sound {9} pitch {10:0.00} volume {11:0.00}"
            + " | car speed {12:0.0} run {13:0.00} engine {14:0.00} pitch {15:0.00} | interstitial {16} | spawned: {17}",
            h.state, h.hp, h.powerValue, h.transform.position.y, rigidbody.velocity.magnitude, h.transform.eulerAngles.y,
            h.bodyAngle.x, h.bodyAngle.z, rotorRate, sound.enabled && h.gameObject.activeInHierarchy ? "on" : "off", sound.pitch, sound.volume,
            car.GetComponent<Rigidbody>().velocity.magnitude, carSounds[1].volume, carSounds[0].volume, carSounds[1].pitch,
            AdmobAd.Instance().interstitialLoaded ? "loaded" : "not loaded", string.Join(", ", spawned.DefaultIfEmpty("nothing")));
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        var scene = Scene.Build(args.Contains("fly"), args.Contains("easy"), args.Contains("mute"));
        var h = scene.helicopter;
        h.OnFly += () => Console.WriteLine("event: OnFly");
        h.OnLand += () => Console.WriteLine("event: OnLand");
        h.OnHit += () => Console.WriteLine("event: OnHit");
        h.OnDestroy += () => Console.WriteLine("event: OnDestroy");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so a blank line gives no words and FirstOrDefault gives
            // null, which the null case passes over silently.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float value = 0;
            // A value counts only with exactly two words and an invariant-culture float as the
            // second, so run 2.5 qualifies but run 2.5 x does not.
            bool number = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                // The when guard covers the whole pattern, so an axis name without a number falls
                // to default; values are clamped, so Vertical 3 sets 1.
                case "LeftVertical" or "LeftHorizontal" or "Vertical" or "Horizontal" when number:
                    Input.SetAxis(words[0], Mathf.Clamp(value, -1, 1));
                    break;
                // run 0, or a negative time, is reported as an unknown command.
                case "run" when number && value > 0:
                    scene.Run(value);
                    Console.WriteLine(scene.Status());
                    break;
                case "hit":
                    scene.Contact(scene.obstacle);
                    break;
                case "wall":
                    scene.Contact(scene.airWall);
                    break;
                case "tilt" when number:
                    scene.Tilt(value);
                    break;
                case "pause":
                    // The frame loop keeps stepping; only code that reads TimeManager.scale
                    // reacts, as the tests show with sound volumes dropping to 0.
                    TimeManager.scale = 0;
                    break;
                case "resume":
                    TimeManager.scale = 1;
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
    }
}
