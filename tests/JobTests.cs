using UnityEngine;
using Xunit;

// The engine stand-in holds one scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    [Fact]
    public void TestPushMovesTheRigidbodyAlongX()
    {
        FrameLoop.NewScene();
        var box = new GameObject("Box");
        box.AddComponent<Rigidbody>();
        box.AddComponent<Ctrl>();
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
    public void RotorHitsFireOnHitAndTheExplosionOnDestroy()
    {
        var scene = Scene.Build(true, false, false);
        int hits = 0, destroyed = 0;
        scene.helicopter.OnHit += () => hits++;
        scene.helicopter.OnDestroy += () => destroyed++;
        scene.Run(0.1f);
        for (int i = 0; i < 3; i++)
            scene.Contact(scene.obstacle);
        Assert.Equal((3, 0), (hits, destroyed));
        scene.Run(2);
        Assert.Equal((3, 1), (hits, destroyed));
    }
}
