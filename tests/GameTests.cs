using System.Linq;
using UnityEngine;
using Xunit;
using static Helicopter.HelicoperState;

// The engine stand-in holds one scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    [Fact]
    public void TestPushMovesTheRigidbodyAlongX()
    {
        FrameLoop.NewScene();
        var box = new GameObject("Box");
        box.AddComponent<Rigidbody>();
        box.AddComponent<Ctrl>();
        // One second is 50 steps; gravity acts only on y, so x holds only what Ctrl adds.
        FrameLoop.Run(1);
        Assert.Equal(10, box.GetComponent<Rigidbody>().velocity.x);
        Assert.Equal(10, box.transform.position.x, 0.1);
    }

    [Fact]
    public void SoundOffLeavesTheCraftFlyable()
    {
        var scene = Scene.Build(false, false, true);
        Input.SetAxis("LeftVertical", 1);
        scene.Run(10.1f);
        Assert.Equal(Helicopter.HelicoperState.Fly, scene.helicopter.state);
        Assert.False(scene.helicopter.GetComponent<AudioSource>().enabled);
    }

    [Fact]
    public void LeftStickUpTakesOff()
    {
        var scene = Scene.Build(false, false, false);
        var helicopter = scene.helicopter;
        bool flown = false;
        helicopter.OnFly += () => flown = true;
        Input.SetAxis("LeftVertical", 1);
        scene.Run(4);
        Input.SetAxis("LeftVertical", 0);
        scene.Run(1);
        // Four seconds of full stick and then one at rest leave power at 0.3 with the craft still
        // landed and no OnFly; 7.5 more seconds of full stick reach Fly.
        Assert.Equal(0.3f, helicopter.powerValue, 0.01);
        Assert.Equal((Land, false), (helicopter.state, flown));
        Input.SetAxis("LeftVertical", 1);
        scene.Run(7.5f);
        Assert.Equal((Fly, true), (helicopter.state, flown));
        Assert.False(helicopter.GetComponent<Rigidbody>().useGravity);
        Assert.True(scene.rotor.enabled);
        Assert.True(helicopter.body.localPosition.y > 0.2f);

        // A scene built flying has full power after a single step.
        scene = Scene.Build(true, false, false);
        scene.Run(0.02f);
        Assert.Equal(1, scene.helicopter.powerValue);
    }

    [Fact]
    public void SticksSteerTheCraftWithinItsLimits()
    {
        var scene = Scene.Build(true, false, false);
        var transform = scene.helicopter.transform;
        var rigidbody = scene.helicopter.GetComponent<Rigidbody>();
        Input.SetAxis("LeftVertical", 1);
        scene.Run(9);
        // Nine seconds of full climb level off at about 80 with no spin.
        Assert.InRange(transform.position.y, 79.9f, 80.1f);
        Assert.Equal(Vector3.zero, rigidbody.angularVelocity);
        Input.SetAxis("LeftVertical", 0);
        Input.SetAxis("Vertical", 1);
        scene.Run(2);
        // At heading 0, forward is +z, so the forward stick's speed of 10 falls almost all on z.
        Assert.Equal(10, rigidbody.velocity.magnitude, 0.01);
        Assert.True(rigidbody.velocity.z > 9.9f);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 1);
        scene.Run(1);
        Assert.True(rigidbody.velocity.x > 1);

        // In easy mode the side stick turns the heading, 20 to 40 degrees in a second, and leaves
        // the speed at 0.
        scene = Scene.Build(true, true, false);
        Input.SetAxis("Horizontal", 1);
        scene.Run(1);
        Assert.Equal(0, scene.helicopter.GetComponent<Rigidbody>().velocity.magnitude, 0.01);
        Assert.InRange(scene.helicopter.transform.eulerAngles.y, 20, 40);

        scene = Scene.Build(true, false, false);
        // With isCanUse false the climb stick is ignored and the craft stays at y 0.
        scene.helicopter.isCanUse = false;
        Input.SetAxis("LeftVertical", 1);
        scene.Run(1);
        Assert.Equal(0, scene.helicopter.transform.position.y);
    }

    [Fact]
    public void LeftStickDownNearTheGroundLands()
    {
        var scene = Scene.Build(true, false, false);
        bool landed = false;
        scene.helicopter.OnLand += () => landed = true;
        scene.Run(1);
        Assert.Equal((Fly, false), (scene.helicopter.state, landed));
        Input.SetAxis("LeftVertical", -1);
        // Five steps of down stick from y 0 are enough to land: the rotor collider is off and
        // gravity is back on.
        scene.Run(0.1f);
        Assert.Equal((Land, true), (scene.helicopter.state, landed));
        Assert.False(scene.rotor.enabled);
        Assert.True(scene.helicopter.GetComponent<Rigidbody>().useGravity);
    }

    [Fact]
    public void RotorHitsCrashTheCraft()
    {
        var scene = Scene.Build(false, false, false);
        scene.Run(0.1f);
        scene.Contact(scene.obstacle);
        // A hit while landed leaves hp at 3.
        Assert.Equal(3, scene.helicopter.hp);

        scene = Scene.Build(true, false, false);
        var helicopter = scene.helicopter;
        int hits = 0, destroyed = 0;
        helicopter.OnHit += () => hits++;
        helicopter.OnDestroy += () => destroyed++;
        scene.Run(0.1f);
        // Striking the AirWall costs no hp, unlike striking the obstacle.
        scene.Contact(scene.airWall);
        Assert.Equal(3, helicopter.hp);
        for (int i = 0; i < 3; i++)
            scene.Contact(scene.obstacle);
        // After three obstacle hits the craft is Destroying, OnDestroy has not yet been raised,
        // and the fire copy sits under Center.
        Assert.Equal((Destroying, 3, 0), (helicopter.state, hits, destroyed));
        Assert.Equal("Center", FrameLoop.objects.Single(o => o.name == "FireEffect(Clone)").transform.parent.gameObject.name);
        // Two seconds later the state is Destroy, the root is inactive, and two fragments exist,
        // as many as breakBodys holds, each a convex MeshCollider of mass 2000.
        scene.Run(2);
        Assert.Equal((Destroy, 3, 1), (helicopter.state, hits, destroyed));
        Assert.False(helicopter.gameObject.activeSelf);
        var fragments = FrameLoop.objects.Where(o => o.GetComponent<MeshCollider>() != null).ToList();
        Assert.Equal(2, fragments.Count);
        Assert.All(fragments, f => Assert.True(f.GetComponent<MeshCollider>().convex && f.GetComponent<Rigidbody>().mass == 2000));
    }

    [Fact]
    public void TippedOverOnTheGroundExplodes()
    {
        var scene = Scene.Build(true, false, false);
        Input.SetAxis("LeftVertical", -1);
        scene.Run(0.1f);
        Input.SetAxis("LeftVertical", 0);
        // Tipped 40 degrees after landing, the craft is still Land at 2.8 seconds and Destroy by
        // 3.2.
        scene.Tilt(40);
        scene.Run(2.8f);
        Assert.Equal(Land, scene.helicopter.state);
        scene.Run(0.4f);
        Assert.Equal(Destroy, scene.helicopter.state);
    }

    [Fact]
    public void RotorTurnsWithPower()
    {
        var scene = Scene.Build(false, false, false);
        Input.SetAxis("LeftVertical", 1);
        scene.Run(5);
        // Scene.Run measures over the last step: full power for 5 seconds gives about 1100 degrees
        // a second, 22 a step.
        Assert.InRange(scene.rotorRate, 1095, 1105);
    }

    [Fact]
    public void HelicopterSoundFollowsPower()
    {
        var scene = Scene.Build(true, false, false);
        Input.SetAxis("LeftVertical", -1);
        scene.Run(5.1f);
        var sound = scene.helicopter.GetComponent<AudioSource>();
        // After 5.1 seconds of down stick from full power, pitch and volume sit at 0.6; one paused
        // step drops the volume to 0, and SetAudioStop disables the source but leaves the craft
        // active.
        Assert.Equal(0.6f, sound.pitch, 0.02);
        Assert.Equal(0.6f, sound.volume, 0.02);
        TimeManager.scale = 0;
        scene.Run(0.02f);
        Assert.Equal(0, sound.volume);
        scene.helicopter.GetComponent<HelicopterAudioCtrl>().SetAudioStop();
        Assert.False(sound.enabled);
        Assert.True(scene.helicopter.gameObject.activeSelf);
    }

    [Fact]
    public void CarSoundFollowsThrottle()
    {
        var scene = Scene.Build(false, false, false);
        Input.SetAxis("Vertical", 1);
        scene.Run(1.1f);
        var sounds = scene.car.transform.GetComponentsInChildren<AudioSource>();
        // With throttle, index 0, reported as engine, is silent and index 1 plays at pitch 0.6;
        // without throttle they swap, and when paused both are 0.
        Assert.Equal((0, 1, 0.6f), (sounds[0].volume, sounds[1].volume, sounds[1].pitch));
        Input.SetAxis("Vertical", 0);
        scene.Run(1.1f);
        Assert.Equal((1, 0), (sounds[0].volume, sounds[1].volume));
        TimeManager.scale = 0;
        scene.Run(0.02f);
        Assert.Equal((0, 0), (sounds[0].volume, sounds[1].volume));
    }

    [Fact]
    public void AdLoadsTheInterstitial()
    {
        Scene.Build(false, false, false).Run(0.02f);
        // One step is enough for the Ad object's behaviour to hand the unit id to the shared
        // AdmobAd and ask for an interstitial.
        Assert.Equal("YOUR_ADMOB_AD_UNIT_ID", AdmobAd.Instance().adUnitId);
        Assert.True(AdmobAd.Instance().interstitialLoaded);
    }
}
