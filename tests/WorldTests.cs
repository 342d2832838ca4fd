/*
 * Checks the world around the vehicle: the flotation laser and its scoring, ocean currents, the
 * crash-site spawner and its weighted pick, terrain rock and tree placement, the enemy ship, the
 * two main-camera rigs and animated scenery. Like the vehicle tests, it steps the scene through
 * SceneTest and reads state through singletons such as Currents.Instance, ScoreBoard.Instance and
 * NTPManager.Instance. Field and Call reach private SpawnControler members.
 */
using System.Linq;
using UnityEngine;
using Vectrosity;
using Xunit;

public class WorldTests : SceneTest
{
    /// <summary>
    /// Looked up by tag on every access, so after a retag a later read finds nothing; tests that
    /// change the tag cache the wreck first.
    /// </summary>
    static GameObject Wreck => GameObject.FindWithTag("Wreck");
    static AudioSource Buzzer => DSRV_Controller.Instance.Objects.Buzzer;

    [Fact]
    public void SpaceFiresAFloatAtTheWreck()
    {
        // A shot at the wreck ahead parents an Anchor at the hit point (0, -20, 9), then a Float.
        // The anchor's up vector (0, 0, -1) points back along the shot. The wreck gains a
        // SpringJoint to the float's rigidbody with local anchor (0, 0, -3).
        var wreck = Wreck;
        Tap("Space");
        Assert.Equal("Flotation Fired", Message);
        var anchor = wreck.transform.GetChild(0);
        var flotation = wreck.transform.GetChild(1).GetComponent<Flotation>();
        Assert.Equal(("Anchor(Clone)", "Float(Clone)"), (anchor.name, flotation.name));
        Assert.Equal(new Vector3(0, -20, 9), anchor.position);
        Assert.Equal(new Vector3(0, 0, -1), anchor.up);
        Assert.Same(anchor.GetChild(0), flotation.MyTarget);
        Assert.Same(flotation.transform, flotation.AnchorPoint);
        var joint = wreck.GetComponent<SpringJoint>();
        Assert.Same(flotation.GetComponent<Rigidbody>(), joint.connectedBody);
        Assert.Equal((new Vector3(0, 0, -3), false), (joint.anchor, joint.autoConfigureConnectedAnchor));
        // Each shot spends one of 100 rounds and costs 100 points. Mouse0 is a second fire input:
        // it adds a second joint and renames the wreck after its float.
        Assert.Equal((99, -100), (Dsrv.Status.FlotationRounds, ScoreBoard.Instance.GetScore()));

        Tap("Mouse0");
        Assert.Equal(("Wreck - Float", "Wreck", 2), (wreck.name, wreck.tag, wreck.GetComponents<SpringJoint>().Length));
        Assert.Equal(-200, ScoreBoard.Instance.GetScore());
    }

    [Fact]
    public void TheLaserRefusesUntaggedTargetsBodilessTargetsAndEmptyMagazines()
    {
        // An untagged target is refused with the buzzer. The Enemy tag is accepted later in this
        // test, so Wreck is not the only valid tag.
        var wreck = Wreck;
        wreck.tag = "Untagged";
        Tap("Space");
        Assert.Equal("Unidentified Target", Message);
        Assert.True(Buzzer.isPlaying);

        wreck.tag = "Enemy";
        // With zero rounds the shot is refused. EndlessFloats lets it fire anyway and takes the
        // count to -1.
        Dsrv.Status.FlotationRounds = 0;
        Tap("Button 1");
        Assert.Equal("Flotation Rounds Depleted", Message);
        Dsrv.Status.EndlessFloats = true;
        Tap("Space");
        Assert.Equal(-1, Dsrv.Status.FlotationRounds);

        // A target without a Rigidbody is also reported as unidentified, and no round is spent.
        Object.DestroyImmediate(wreck.GetComponent<Rigidbody>());
        Tap("Space");
        Assert.Equal("Unidentified Target", Message);
        Assert.Equal(-1, Dsrv.Status.FlotationRounds);
    }

    [Fact]
    public void AShotAtNothingIsNoTargetInRange()
    {
        // At z = 30 the wreck is out of reach. The laser spotlight has settled at 1 degree, and
        // the miss buzzes without using a round.
        Wreck.transform.position = new Vector3(0, -20, 30);
        Run(1);
        Assert.Equal(1f, Find<Light>("Laser").spotAngle);
        Tap("Space");
        Assert.Equal("No target In Range", Message);
        Assert.True(Buzzer.isPlaying);
        Assert.Equal(100, Dsrv.Status.FlotationRounds);
    }

    [Fact]
    public void AFloatRisesGrowsDriftsWithTheCurrentAndItsTetherFollows()
    {
        // A fixed force of 20 and no heading drift make the float's motion repeatable. After two
        // seconds it has risen, moved along +z and grown past half scale.
        var currents = Currents.Instance;
        currents.MinForce = currents.MaxForce = 20f;
        currents.HeadingDrift = 0;
        Tap("Space");
        var flotation = Wreck.transform.GetChild(1);
        Vector3 start = flotation.position;
        Seconds(2);
        Assert.True(flotation.position.y > start.y + 0.5f);
        Assert.True(flotation.position.z > start.z + 1f);
        Assert.True(flotation.localScale.x > 0.5f);
        // Exactly one auto-drawn yellow VectorLine, named after the wreck, joins a point near the
        // float to the float's MyTarget. Destroying the float removes the line as well.
        var line = VectorLine.AutoDrawn.Single();
        Assert.Equal(("Wreck - Float", Color.yellow), (line.name, line.color));
        Assert.Equal(flotation.GetComponent<Flotation>().MyTarget.position, line.points3[1]);
        Assert.True(Vector3.Distance(flotation.position, line.points3[0]) < 1f);

        Object.DestroyImmediate(flotation.gameObject);
        Assert.Empty(VectorLine.AutoDrawn);
    }

    [Fact]
    public void CurrentsDriftAndSetTheGrassWaving()
    {
        var currents = Currents.Instance;
        // After three seconds the terrain's grass speed is twice the current force, and amount and
        // strength equal it. Current is a vector whose length is Force. DisplayHeading is Heading
        // passed through Helper.ClampHeading into 0–360, and the vehicle has drifted.
        currents.CurrentSize = 2;
        Seconds(3);
        var data = Terrain.activeTerrain.terrainData;
        Assert.InRange(currents.Force, currents.MinForce, currents.MaxForce);
        Assert.Equal((2 * currents.Force, currents.Force, currents.Force), (data.wavingGrassSpeed, data.wavingGrassAmount, data.wavingGrassStrength));
        Assert.Equal(currents.Force, currents.Current.magnitude, 3);
        Assert.NotEqual(0f, currents.Heading);
        Assert.Equal(Helper.ClampHeading(currents.Heading, 0, 360), currents.DisplayHeading);
        Assert.True(Mathf.Abs(Vehicle.position.x) + Mathf.Abs(Vehicle.position.z) > 0.05f);
    }

    [Fact]
    public void CrashSitesSpawnOnTheGroundAreReportedAndGoWhenEmpty()
    {
        // The first site appears between 4.9 and 5.2 seconds, one unit above the terrain height.
        // It gets a three-digit serial and the Wreck tag, and is reported with an NTP entry at
        // ground level.
        var folder = GameObject.Find("Crash Sites").transform;
        Seconds(4.9f);
        Assert.Equal(0, folder.childCount);
        Seconds(0.3f);
        var site = folder.GetChild(0);
        Assert.Equal(("001 Crash Site (Wreckage)", "Wreck"), (site.name, site.tag));
        var terrain = Terrain.activeTerrain;
        float ground = terrain.SampleHeight(site.position) + terrain.transform.position.y;
        Assert.Equal(ground + 1f, site.position.y, 3);
        Assert.StartsWith(">>> Crash Reported: ", Message);
        Assert.Equal("Crash Site #1", NTPManager.Instance.Ident);
        Assert.Equal(ground, NTPManager.Instance.NTPs[0].Position.y, 3);

        // Destroying the site's child leaves it empty. The empty site is still there 9.9 s later,
        // is gone by 10.2 s, and its removal is logged.
        Object.DestroyImmediate(site.GetChild(0).gameObject);
        Seconds(9.9f);
        Assert.Equal(1, folder.childCount);
        Seconds(0.3f);
        Assert.Equal(0, folder.childCount);
        Assert.True(Logged("Crash Site '001 Crash Site (Wreckage)' destroyed!"));
    }

    [Fact]
    public void ResetSpawnerStartsTheCountsAndDelayAgain()
    {
        // ResetSpawner zeroes both spawn counts, sets HaltSpawner and returns the private id to
        // -1. Two frames later a site named with serial 001 is present again.
        var spawner = Find<SpawnControler>("Crash Site Spawner");
        Seconds(5.2f);
        Assert.Equal((1, 1), (spawner.SpawnerControl.TotalSpawned, spawner.SpawnerObjects[0].TotalSpawned));
        Object.DestroyImmediate(GameObject.Find("Crash Sites").transform.GetChild(0).gameObject);
        spawner.ResetSpawner();
        Assert.Equal((0, 0, true), (spawner.SpawnerControl.TotalSpawned, spawner.SpawnerObjects[0].TotalSpawned, spawner.HaltSpawner));
        Assert.Equal(-1, Field<int>(spawner, "id"));
        Run(2);
        Assert.Equal("001 Crash Site (Wreckage)", GameObject.Find("Crash Sites").transform.GetChild(0).name);
    }

    [Fact]
    public void TriggerSpawnerMakesTheNextSpawnDueWithinTheLimits()
    {
        // After the first spawn, TriggerSpawner brings the next one forward to the following
        // frame. With MaxActive lowered to 2 and two sites active, a further trigger spawns
        // nothing.
        var spawner = Find<SpawnControler>("Crash Site Spawner");
        Seconds(5.2f);
        spawner.TriggerSpawner();
        Run(1);
        Assert.Equal(2, spawner.SpawnerControl.TotalSpawned);
        spawner.SpawnerControl.MaxActive = 2;
        spawner.TriggerSpawner();
        Run(1);
        Assert.Equal(2, spawner.SpawnerControl.TotalSpawned);
    }

    [Fact]
    public void TheWeightedPickGivesEachEntryItsShare()
    {
        // Weights 2, 3 and 5 give cumulative WeightValues 2, 5 and 10, and a TotalWeight of 10.
        // For each value v from 0 to 9, GetSpawnObjectID returns the first entry whose cumulative
        // value exceeds v: 0–1 → 0, 2–4 → 1, 5–9 → 2.
        var spawner = Find<SpawnControler>("Crash Site Spawner");
        spawner.SpawnerObjects = new[] { 2, 3, 5 }.Select(w => new SpawnControler.SpawnerObject { Weight = w }).ToArray();
        spawner.CalculateWeights(true);
        Assert.Equal(new[] { 2, 5, 10 }, spawner.SpawnerObjects.Select(o => o.WeightValue));
        var picks = Enumerable.Range(0, spawner.TotalWeight).Select(v => (int)Call(spawner, "GetSpawnObjectID", (float)v));
        Assert.Equal(new[] { 0, 0, 1, 1, 1, 2, 2, 2, 2, 2 }, picks);
    }

    [Fact]
    public void SpawnerEditorCallsLoadThePrefabsAndSetTheWeights()
    {
        // Loading finds one Wreckage prefab with weight 10. PrefabsFolder is the scene's Crash
        // Prefabs object when one exists.
        var spawner = Find<SpawnControler>("Crash Site Spawner");
        spawner.LoadPrefabsFolder();
        var item = spawner.SpawnerObjects.Single();
        Assert.Equal(("Wreckage", 10, 10, 10), (item.Name, item.Weight, item.WeightValue, spawner.TotalWeight));
        Assert.Same(GameObject.Find("Crash Prefabs") ?? spawner.PrefabsFolder, spawner.PrefabsFolder);

        // RandomizeWeights draws every weight from 10–99 and recomputes the cumulative values, so
        // the last WeightValue equals TotalWeight.
        spawner.SpawnerObjects = new[] { item, new SpawnControler.SpawnerObject(), new SpawnControler.SpawnerObject() };
        spawner.RandomizeWeights(true);
        Assert.All(spawner.SpawnerObjects, o => Assert.InRange(o.Weight, 10, 99));
        Assert.Equal(spawner.SpawnerObjects.Sum(o => o.Weight), spawner.TotalWeight);
        Assert.Equal(spawner.TotalWeight, spawner.SpawnerObjects[2].WeightValue);

        // With the folder emptied, loading logs that nothing was found, sets HaltSpawner and keeps
        // the previous three entries.
        foreach (Transform child in spawner.PrefabsFolder.transform) Object.DestroyImmediate(child.gameObject);
        spawner.HaltSpawner = false;
        spawner.LoadPrefabsFolder();
        Assert.True(spawner.HaltSpawner);
        Assert.True(Logged("There were no Prefab Objects to load!"));
        Assert.Equal(3, spawner.SpawnerObjects.Length);
    }

    [Fact]
    public void RockAndTreePlacementLoadTheirPrototypesAndWeights()
    {
        // Rock prototypes load as Boulder and Pebbles, with Pebbles taking RockSetup's weight and
        // texture ids. CalculateWeights accumulates the levels: 50, then 50 + 200 = 250, which is
        // also TotalWeight.
        var terrain = Terrain.activeTerrain;
        var rocks = terrain.GetComponent<MassRockPlacement.MassRockPlacement>();
        rocks.RockSetup.Weight = 50;
        rocks.RockSetup.TextureIds = "|1|";
        rocks.LoadRockPrototypes(terrain.terrainData);
        Assert.Equal(new[] { "Boulder", "Pebbles" }, rocks.RockDetails.Select(r => r.Name));
        Assert.Equal(("|1|", 50f), (rocks.RockDetails[1].TextureIds, rocks.RockDetails[1].Weight));
        rocks.RockDetails[1].Weight = 200;
        rocks.CalculateWeights();
        Assert.Equal((50f, 250f, 250f), (rocks.RockDetails[0].WeightLevel, rocks.RockDetails[1].WeightLevel, rocks.TotalWeight));

        // Tree prototypes load as Kelp and Coral. Coral's level is 100 on load and the cumulative
        // 200 after CalculateWeights.
        var trees = terrain.GetComponent<MassTreePlacement.MassTreePlacement>();
        trees.LoadTreePrototypes(terrain.terrainData);
        Assert.Equal(new[] { "Kelp", "Coral" }, trees.TreeDetails.Select(t => t.Name));
        Assert.Equal(100f, trees.TreeDetails[1].WeightLevel);
        trees.CalculateWeights();
        Assert.Equal((200f, 200f), (trees.TreeDetails[1].WeightLevel, trees.TotalWeight));

        // Loading from terrain data with no tree prototypes keeps the two existing entries.
        terrain.terrainData.treePrototypes = new TreePrototype[0];
        trees.LoadTreePrototypes(terrain.terrainData);
        Assert.Equal(2, trees.TreeDetails.Length);
    }

    [Fact]
    public void TheEnemyShipRoamsToItsWaypointPicksTheNextAndSlowsOnContact()
    {
        // After two seconds the ship targets speed 10 and a waypoint within 750 in x. Frames are
        // stepped for up to five minutes at 60 per second until the waypoint changes. The ship is
        // then within MinApproach, and the reached point becomes LastPoint.
        var ship = Find<EnemyShip>("Enemy Ship");
        Seconds(2);
        Assert.Equal(10f, ship.Speed.Target);
        Vector3 waypoint = ship.NextPoint;
        Assert.InRange(Mathf.Abs(waypoint.x), 0f, 750f);
        for (int frame = 0; frame < 5 * 60 * 60 && ship.NextPoint == waypoint; frame++) Run(1);
        Assert.InRange(ship.Distance, 0f, ship.MinApproach);
        Assert.Equal(waypoint, ship.LastPoint);
        Assert.NotEqual(waypoint, ship.NextPoint);

        // With the vehicle frozen at the ship's position, the ship switches to Contact at speed 2.
        // Moved away, it returns to Moving, and the propeller has turned.
        Vehicle.position = ship.transform.position;
        Dsrv.DSRV_RB.constraints = RigidbodyConstraints.FreezeAll;
        Run(2);
        Assert.Equal((EnemyShip.EnemyShipModes.Contact, 2f), (ship.ShipMode, ship.Speed.Target));
        Vehicle.position = new Vector3(0, -20, 0);
        Run(2);
        Assert.Equal(EnemyShip.EnemyShipModes.Moving, ship.ShipMode);
        Assert.NotEqual(0f, Find<Transform>("Propeller").localEulerAngles.z);
    }

    [Fact]
    public void TheMainCameraFollowsMovesInWhenBlockedAndOrbitsFromTheMouse()
    {
        // In follow mode the camera sits 3 up and 10 back from the vehicle and looks straight at
        // it.
        var camera = Camera.main.transform;
        var follow = camera.GetComponent<TPAvoidanceCamera>();
        var orbit = camera.GetComponent<MouseOrbitImproved>();
        Run(1);
        Assert.Equal((true, false), (follow.enabled, orbit.enabled));
        Assert.Equal(Vehicle.position + new Vector3(0, 3, -10), camera.position);
        Assert.Equal(Quaternion.LookRotation(Vehicle.position - camera.position).eulerAngles, camera.eulerAngles);

        // A collider on the line of sight sets Blocked and pulls the camera in to 3.5–4.8 units.
        var blocker = new GameObject("Blocker");
        blocker.transform.position = Vehicle.position + new Vector3(0, 1.5f, -5);
        blocker.AddComponent<SphereCollider>().radius = 1;
        Run(1);
        Assert.True(follow.Blocked);
        Assert.InRange(Vector3.Distance(camera.position, Vehicle.position), 3.5f, 4.8f);

        // ControlMode swaps to the orbit rig at distance 5. One frame of Mouse X at 1 turns it one
        // degree, and scroll at 1 brings it in by 0.5.
        MainCameraControl.Instance.ControlMode = true;
        Run(2);
        Assert.Equal((false, true), (follow.enabled, orbit.enabled));
        Assert.Equal(5f, Vector3.Distance(camera.position, Vehicle.position), 3);
        float heading = camera.eulerAngles.y;
        EngineHost.SetAxis("Mouse X", 1);
        EngineHost.SetAxis("Mouse ScrollWheel", 1);
        Run(1);
        Assert.Equal(heading + 1, camera.eulerAngles.y, 2);
        Assert.Equal(4.5f, Vector3.Distance(camera.position, Vehicle.position), 2);

        // A layer-14 wall close behind the vehicle, nearer than hitOffset, keeps the orbit within its limits.
        EngineHost.SetAxis("Mouse X", 0);
        EngineHost.SetAxis("Mouse ScrollWheel", 0);
        orbit.CheckDiatance = true;
        var wall = new GameObject("Wall") { layer = 14 };
        // The wall is placed two units out along the current camera direction.
        wall.transform.position = Vehicle.position + (camera.position - Vehicle.position).normalized * 2;
        wall.AddComponent<SphereCollider>().radius = 0.5f;
        Run(6);
        Assert.InRange(orbit.distance, orbit.distanceMin, orbit.distanceMax);
    }

    [Fact]
    public void SceneryAnimatesMovesPaintsAndFills()
    {
        // The control panel's material has switched to Panel B by 5.1 seconds.
        var panel = Find<Renderer>("Control Panel");
        Seconds(5.1f);
        Assert.Equal("Panel B", panel.material.name);

        // The Fish Animator plays Swim at a point within its cycle. The legacy swim clip loops at
        // speed 1–2, and AnimationStarter on a bare Animator gives it a speed in the same range.
        var animator = Find<Animator>("Fish");
        var swim = Find<Animation>("Fish");
        Assert.Equal("Swim", animator.playing);
        Assert.InRange(animator.normalizedTime, 0f, 1f);
        Assert.InRange(swim["swim"].speed, 1f, 2f);
        Assert.Equal(WrapMode.Loop, swim.wrapMode);
        var plainAnimator = new GameObject("Animator Fish").AddComponent<Animator>();
        plainAnimator.gameObject.AddComponent<AnimationStarter>();
        Run(1);
        Assert.InRange(plainAnimator.speed, 1f, 2f);

        // The jellyfish heads 100–105 degrees and has moved over 5 units from its start. Placed at
        // z = 49.99 facing forward, it wraps to z = -50 within a frame.
        var jellyfish = Find<Transform>("Jellyfish");
        Assert.InRange(jellyfish.eulerAngles.y, 100f, 105f);
        Assert.True(Vector3.Distance(jellyfish.position, new Vector3(-10, -30, 15)) > 5f);
        jellyfish.position = new Vector3(-10, -30, 49.99f);
        jellyfish.rotation = Quaternion.identity;
        Run(1);
        Assert.Equal(-50f, jellyfish.position.z);

        // The car's texture name is Car followed by vano as two digits.
        var car = Find<MoveCar>("Car");
        Assert.Equal($"Car{car.vano:00}", car.GetComponent<Renderer>().material.mainTexture.name);

        // The backdrop inset is a 1280×720 rectangle centred on the origin.
        Assert.Equal(new Rect(-640, -360, 1280, 720), Find<GUITexture>("Backdrop").pixelInset);
    }
}
