/*
 * Checks the Helper formatting and angle rules, then spawner and crash-site behaviour in the
 * running scene, on the edges: no objects, a maximum of one, and deactivation instead of
 * destruction.
 */
using UnityEngine;
using Xunit;

public class RulesTests : SceneTest
{
    [Fact]
    public void HelperConversionsWrapClampAndFormat()
    {
        // 725 loses two full 360° turns, leaving 5; 360 is above the 359.9 maximum and clamps to
        // it.
        Assert.Equal(5f, Helper.ClampAngle(725f, -360f, 360f, 360f));
        Assert.Equal(359.9f, Helper.ClampAngle(360f, 0f, 359.9f, 360f));
        Assert.Equal((350f, 0f), (Helper.ClampHeading(-10f, 0f, 360f), Helper.ClampHeading(360f, 0f, 360f)));
        // 90061 s is one day, 1 h, 1 min and 1 s; the day does not show.
        Assert.Equal("01:01:01", Helper.FormatTime(90061f));
        Assert.Equal("N 01.00° / W 02.00°", Helper.LatLngPosition(111.321f / 5f, -222.642f / 5f));
        Assert.Equal(("W", "N"), (Helper.LatLngNSEW(false, -1f), Helper.LatLngNSEW(true, 0f)));
        Assert.Equal((90f, -90f), (Helper.GetBearing(Vector2.zero, new Vector2(1, 0)), Helper.GetBearing(Vector2.zero, new Vector2(-1, 0))));
        // 400 wraps by 360 to 40, which lies within -20 to 80.
        Assert.Equal(40f, MouseOrbitImproved.ClampAngle(400f, -20f, 80f));
    }

    [Fact]
    public void ASpawnerWithoutObjectsHaltsAndSpawnsNothing()
    {
        var empty = new GameObject("Empty Spawner").AddComponent<SpawnControler>();
        Run(1);
        Assert.True(Logged("[Empty Spawner] Spawner Objects were not set!"));
        // With no folder set, the spawner's own object holds its spawns.
        Assert.Same(empty.gameObject, empty.SpawnerSetup.SpawnFolder);
        Seconds(6);
        Assert.True(empty.HaltSpawner);
        Assert.Equal(0, empty.SpawnerControl.TotalSpawned);
    }

    [Fact]
    public void ASpawnerThatStopsAtItsMaximumLeavesItsSpawnsShowing()
    {
        var spawner = new GameObject("Rock Spawner").AddComponent<SpawnControler>();
        spawner.SpawnerObjects = new[] { new SpawnControler.SpawnerObject { Name = "Rock", Object = new GameObject("Rock") } };
        spawner.SpawnerControl.MaxSpawned = 1;
        spawner.SpawnerControl.DeactivateAfterMax = true;
        Seconds(5.2f);
        // One rock spawned under the spawner; reaching the maximum disables the component but
        // leaves the object and its child active.
        Assert.Equal((1, true), (spawner.transform.childCount, spawner.gameObject.activeSelf));
        Assert.False(spawner.enabled);
    }

    [Fact]
    public void AnEmptyCrashSiteCanBeDeactivatedInsteadOfDestroyed()
    {
        var site = new GameObject("Quiet Site");
        var watcher = site.AddComponent<DestroyNoChildren>();
        watcher.DestoryObject = false;
        watcher.DestroyDelay = 1f;
        // Just past the 1 s delay, the empty site is deactivated because DestoryObject is false.
        Seconds(1.1f);
        Assert.False(site.activeSelf);
        Assert.True(Logged("Crash Site 'Quiet Site' deactivated!"));
    }
}
