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
}
