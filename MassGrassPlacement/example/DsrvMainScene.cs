/*
 * Builds the "DSRV Main" scene in code: Register hands Build to EngineHost.RegisterScene, and
 * Build creates each object through Make, adds its components and then assigns the fields those
 * components read. Order matters throughout. AddComponent on an object active in the hierarchy
 * calls EngineHost.AwakeAll before it returns, so values set on the returned component arrive
 * after that call. Objects made inactive at the root serve as templates: Kelp, Coral, Rock
 * Prefabs, Anchor and Float. Components added to them are not passed to AwakeAll. Later steps
 * reuse earlier objects: the vehicle's transform, its cameras and the main camera are wired into
 * several scripts.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part of the game: builds the "DSRV Main" scene in code, as the scene would hold it,
/// with each behaviour on the object it belongs to and the fields the scripts read filled in.
/// Art is blank placeholders.
/// </summary>
public static class DsrvMainScene
{
    public const string Name = "DSRV Main";

    public static void Register() => EngineHost.RegisterScene(Name, Build);

    // A child's position is given in its parent's space.
    static GameObject Make(string name, Vector3 position, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // Parenting comes before the position because the parent setter keeps the world pose, so
        // the localPosition set afterwards is what places the child in parent space. A null or
        // destroyed parent counts as false and leaves the object at the root.
        if (parent) go.transform.parent = parent.transform;
        go.transform.localPosition = position;
        // Deactivation comes last, so a template is briefly active with only its Transform, and
        // components added after this call are not awoken by AddComponent.
        go.SetActive(active);
        return go;
    }

    static Texture2D Blank(string name, int width, int height) => new Texture2D(width, height) { name = name };

    public static void Build()
    {
        // The sea floor: a height field 2000 wide, 300 down at its lowest, on layer 8.
        var terrain = Make("Terrain", new Vector3(-1000, -300, -1000));
        terrain.layer = 8;
        terrain.tag = "Terrain";
        var data = new TerrainData { size = new Vector3(2000, 200, 2000), heights = new float[65, 65] };
        // There are 65 samples a side over 2000 units, so samples lie 31.25 apart. Each height is
        // 0.2 + 0.4 × noise, roughly 0.2 to 0.6 of the 200 unit height. With the base at y −300,
        // the floor runs from about −260 (0.2 × 200 = 40 up) to about −180 (120 up).
        for (int z = 0; z < 65; z++)
            for (int x = 0; x < 65; x++)
                data.heights[z, x] = 0.2f + 0.4f * Mathf.PerlinNoise(x * 0.15f, z * 0.15f);
        data.treePrototypes = new[] { new TreePrototype { prefab = Make("Kelp", Vector3.zero, null, false) }, new TreePrototype { prefab = Make("Coral", Vector3.zero, null, false) } };
        // The data is assigned after AddComponent returns, so anything run inside that call saw a
        // Terrain without data. The collider and the placement scripts are added only once it is
        // set.
        terrain.AddComponent<Terrain>().terrainData = data;
        terrain.AddComponent<TerrainCollider>();
        terrain.AddComponent<MassGrassPlacement.MassGrassPlacement>();
        // Boulder and Pebbles are active themselves but sit under an inactive folder, so Find and
        // FindWithTag skip them.
        var rocks = Make("Rock Prefabs", Vector3.zero, null, false);
        Make("Boulder", Vector3.zero, rocks);
        Make("Pebbles", Vector3.zero, rocks);
        // RockSetup is read straight after AddComponent returns, so it must already exist.
        // Serializer.Fill, run inside AddComponent, creates null public fields whose class is
        // [Serializable] with a parameterless constructor.
        terrain.AddComponent<MassRockPlacement.MassRockPlacement>().RockSetup.PrefabsFolder = rocks.transform;
        terrain.AddComponent<MassTreePlacement.MassTreePlacement>();

        // The vehicle, hanging at neutral buoyancy for a 0.02 s step.
        var dsrv = Make("DSRV", new Vector3(0, -20, 0));
        dsrv.tag = "Sub";
        var body = dsrv.AddComponent<Rigidbody>();
        // Worked: if EngineHost.FixedStep is 0.02, then 9.81 × 0.02 = 0.1962 and the mass is about
        // 10.01. Halving the step doubles the mass.
        body.mass = 1.96398f / (9.81f * EngineHost.FixedStep);
        body.drag = 1f;
        body.angularDrag = 5f;
        dsrv.AddComponent<SphereCollider>().radius = 2f;
        dsrv.AddComponent<FixedJoint>();
        dsrv.AddComponent<FixedJoint>();
        var controller = dsrv.AddComponent<DSRV_Controller>();
        var lighting = Make("Lighting", new Vector3(0, 0, 2), dsrv);
        lighting.AddComponent<Light>();
        var sounds = Make("Sounds", Vector3.zero, dsrv);
        var objects = controller.Objects;
        objects.Lighting = lighting;
        objects.MainThruster = Make("Main Thruster", new Vector3(0, 0, -2), dsrv).transform;
        // All six sources share one object, and GetComponent<AudioSource> there returns only the
        // first, BallastWarn. Each sound is therefore reachable only through its own field.
        objects.BallastWarn = sounds.AddComponent<AudioSource>();
        objects.BallastRelease = sounds.AddComponent<AudioSource>();
        objects.Buzzer = sounds.AddComponent<AudioSource>();
        objects.SwitchClick = sounds.AddComponent<AudioSource>();
        objects.Docking = sounds.AddComponent<AudioSource>();
        objects.Undocking = sounds.AddComponent<AudioSource>();
        // The two slots are index 0 Fore and index 1 Belly. DepthLighting.Cameras later reads both
        // slots by index, so this order must hold.
        controller.Cameras = new DSRV_Controller.DSRSV_Camera[2];
        foreach (var (i, title, z) in new[] { (0, "Fore", 2.2f), (1, "Belly", 0f) })
        {
            var cam = Make(title + " Camera", new Vector3(0, -1, z), dsrv);
            cam.AddComponent<Camera>();
            controller.Cameras[i] = new DSRV_Controller.DSRSV_Camera { Title = title, Camera = cam };
        }
        Make("Fin Port", new Vector3(-1.5f, 0, -1.5f), dsrv).AddComponent<FinController>();
        Make("Fin Starboard", new Vector3(1.5f, 0, -1.5f), dsrv).AddComponent<FinController>().InvertRoll = true;

        // The laser, with its anchor and float prefabs kept inactive.
        var laser = Make("Laser", new Vector3(0, 0, 2.5f), dsrv);
        laser.AddComponent<Light>();
        var anchor = Make("Anchor", Vector3.zero, null, false);
        Make("Anchor Tip", new Vector3(0, 0.5f, 0), anchor);
        var flotation = Make("Float", Vector3.zero, null, false);
        var floatBody = flotation.AddComponent<Rigidbody>();
        floatBody.drag = 2f;
        var floater = flotation.AddComponent<Flotation>();
        floater.AnchorPoint = flotation.transform;
        floater.LineMaterial = new Material(Shader.Find("Lines")) { name = "Tether" };
        floater.LineColor = Color.yellow;
        var shooter = laser.AddComponent<LASER>();
        shooter.AnchorObject = anchor;
        shooter.FlotationObject = flotation;

        // The HUD: the driver, its GUI_* objects and the gauges.
        var gui = Make("GUI", Vector3.zero);
        var hud = Make("GUI_HUD", Vector3.zero);
        // There are twenty GUIText children named GUI_ plus a code. Program prints every enabled
        // GUIText under its object name, so these names appear on the printed screen.
        foreach (var name in new[] { "ALT", "ATM", "CAM", "CUR", "DPT", "HAT", "HDG", "HLP", "IN1", "IN2", "IN3", "IN4", "IN5", "KBD", "NTP", "POS", "RNG", "SCR", "TMR", "VER" })
            Make("GUI_" + name, Vector3.zero, hud).AddComponent<GUIText>();
        var gauges = Make("DSRV_HUD", Vector3.zero, hud);
        gauges.AddComponent<NTPManager>();
        var gaugeDriver = gauges.AddComponent<DSRV_HUD>();
        // Each gauge is a child of DSRV_HUD with a RotatableGuiItem, whose OnGUI reads
        // texture.width and height. Every gauge therefore gets a 128 × 64 blank texture, never
        // none.
        GameObject Gauge(string name)
        {
            var g = Make(name, Vector3.zero, gauges);
            g.AddComponent<RotatableGuiItem>().texture = Blank(name, 128, 64);
            return g;
        }
        gaugeDriver.ATT = Gauge("ATT");
        gaugeDriver.NTP = Gauge("NTP");
        gaugeDriver.VSI = Gauge("VSI");
        var driver = gui.AddComponent<GUI_Driver>();
        driver.PlayerObject = dsrv;
        driver.MsgColors = new[] { Color.white, Color.yellow, Color.red, Color.cyan, Color.green };
        driver.CurrentMode = GUI_Driver.SceneModes.Play;
        driver.Title = "DSRV";
        driver.Version = "1.0";
        // The file is read from the program's base folder. If it is missing, File.ReadAllText
        // throws and Build stops here, leaving every later object unmade.
        driver.KeyCommands = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "KeyCommands.txt")));

        Make("Radar", Vector3.zero).AddComponent<RadarSystem>();
        // Find looks only at active objects and returns the first in creation order, here the
        // Radar made just above. RadarSystem.Update then shows or hides this child according to
        // Show.
        Make("Radar Display", Vector3.zero, GameObject.Find("Radar"));
        Make("Score Board", Vector3.zero).AddComponent<ScoreBoard>();
        Make("Currents", Vector3.zero).AddComponent<Currents>();

        // The main camera, following the vehicle.
        var mainCamera = Make("Main Camera", new Vector3(0, -17, -10));
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<MainCameraControl>();
        mainCamera.AddComponent<TPAvoidanceCamera>().target = dsrv.transform;
        mainCamera.AddComponent<MouseOrbitImproved>().target = dsrv.transform;

        var sun = Make("Sun", new Vector3(0, 100, 0));
        var depthLighting = sun.AddComponent<DepthLighting>();
        depthLighting.MainLight = sun.AddComponent<Light>();
        depthLighting.DepthMap = Blank("DepthMap", 64, 16);
        depthLighting.Cameras = new[] { mainCamera.GetComponent<Camera>(), controller.Cameras[0].Camera.GetComponent<Camera>(), controller.Cameras[1].Camera.GetComponent<Camera>() };

        // The docking station, just below where the vehicle starts.
        var station = Make("Station Alpha", new Vector3(0, -24, 0));
        var port = Make("Docking Port", Vector3.zero, station);
        var dock = port.AddComponent<Docking>();
        dock.FindTag = "Sub";
        dock.DockRange = 1f;

        // Crash sites appear on the sea floor and are reported.
        var crashPrefabs = Make("Crash Prefabs", Vector3.zero);
        var crashSite = Make("Wreckage", Vector3.zero, crashPrefabs);
        crashSite.AddComponent<DestroyNoChildren>();
        Make("Debris", Vector3.zero, crashSite);
        var spawner = Make("Crash Site Spawner", Vector3.zero).AddComponent<SpawnControler>();
        spawner.PrefabsFolder = crashPrefabs;
        spawner.DeactivateFolder = true;
        spawner.SpawnerObjects = new[] { new SpawnControler.SpawnerObject { Name = "Wreckage", Tag = "Wreck", Object = crashSite } };
        spawner.SpawnerSetup.SpawnFolder = Make("Crash Sites", Vector3.zero);
        spawner.SpawnerSetup.Name = "Crash Site";
        spawner.SpawnerSetup.Tag = "Wreck";
        spawner.SpawnerLocation.Size = new Vector3(500, 0, 500);
        spawner.SpawnerControl.SpawnTimer = 30f;
        spawner.SpawnerControl.SpawnOnStart = true;
        spawner.SpawnerControl.MaxActive = 3;
        spawner.SpawnerControl.MaxSpawned = 10;
        spawner.SpawnerControl.RandomSpawn = true;
        spawner.SpawnerControl.GroundSpawn = true;
        spawner.SpawnerControl.RandomHeading = true;
        spawner.SpawnerControl.SendMessages = true;
        spawner.SpawnerControl.SendName = "Crashsite";

        // A ship that roams, and a wreck ahead of the vehicle to float.
        var ship = Make("Enemy Ship", new Vector3(100, -100, 100));
        var shipCollider = ship.AddComponent<SphereCollider>();
        shipCollider.radius = 5f;
        shipCollider.isTrigger = true;
        var enemy = ship.AddComponent<EnemyShip>();
        enemy.Propellers = new[] { new EnemyShip.Propeller { PropObject = Make("Propeller", new Vector3(0, 0, -4), ship).transform, Rotation = new Vector3(0, 0, 1) } };
        enemy.Speed = new EnemyShip.Movement { Duration = 2f, Maximum = 10f, Minimum = 2f };
        enemy.Turn = new EnemyShip.Movement { Duration = 1f, Maximum = 0.5f };
        enemy.Depth = new EnemyShip.Movement { Duration = 1f, Maximum = 5f, Minimum = -5f };
        enemy.Pitch = new EnemyShip.Movement { Duration = 1f, Maximum = 10f, Minimum = -10f };
        enemy.Prop = new EnemyShip.Movement { Duration = 1f, Maximum = 360f };
        enemy.Distance3D = false;   // it follows the sea floor, far below its waypoints at y 0

        // The wreck is 12 units ahead of the vehicle. With radii 2 and 3, the spheres start 7
        // apart (12 − 2 − 3).
        var wreck = Make("Wreck", new Vector3(0, -20, 12));
        wreck.tag = "Wreck";
        var wreckBody = wreck.AddComponent<Rigidbody>();
        wreckBody.useGravity = false;
        wreckBody.drag = 1f;
        wreck.AddComponent<SphereCollider>().radius = 3f;

        var audio = Make("Audio", Vector3.zero).AddComponent<AudioControl>();
        audio.VolumeUp = KeyCode.PageUp;
        audio.VolumeDn = KeyCode.PageDown;
        audio.VolumeMute = KeyCode.V;
        audio.VolumeMusic = KeyCode.N;
        audio.Music = Make("Music", Vector3.zero);
        audio.Music.AddComponent<AudioSource>().Play();

        // Scenery.
        var panel = Make("Control Panel", new Vector3(0, 1, 1), dsrv);
        panel.AddComponent<Renderer>();
        panel.AddComponent<AnimatePanel>().ControlPanels = new[] { new Material(Shader.Find("Panel")) { name = "Panel A" }, new Material(Shader.Find("Panel")) { name = "Panel B" }, new Material(Shader.Find("Panel")) { name = "Panel C" } };
        var fish = Make("Fish", new Vector3(5, -25, 20));
        fish.AddComponent<Animator>();
        fish.AddComponent<Animation>().AddClip("swim");
        fish.AddComponent<AnimationStarter>();
        // The start (−10, −30, 15) lies inside the box set below: −50..50 on x and z, −60..0 on y.
        var jellyfish = Make("Jellyfish", new Vector3(-10, -30, 15)).AddComponent<MoveObject>();
        jellyfish.Rotate_Y = 20f;
        jellyfish.Translate_Z = 2f;
        jellyfish.ResetIfOutOfBounds = true;
        (jellyfish.MimimumX, jellyfish.MimimumY, jellyfish.MimimumZ) = (-50f, -60f, -50f);
        (jellyfish.MaximumX, jellyfish.MaximumY, jellyfish.MaximumZ) = (50f, 0f, 50f);
        // At y −200 the car is inside the floor's band of about −260 to −180, so it may start
        // below or above the ground depending on the noise.
        var car = Make("Car", new Vector3(20, -200, 40));
        car.AddComponent<Renderer>();
        var paint = car.AddComponent<MoveCar>();
        paint.Texture01 = Blank("Car01", 4, 4); paint.Texture02 = Blank("Car02", 4, 4); paint.Texture03 = Blank("Car03", 4, 4);
        paint.Texture04 = Blank("Car04", 4, 4); paint.Texture05 = Blank("Car05", 4, 4); paint.Texture06 = Blank("Car06", 4, 4);
        paint.Texture07 = Blank("Car07", 4, 4); paint.Texture08 = Blank("Car08", 4, 4); paint.Texture09 = Blank("Car09", 4, 4);
        paint.Texture10 = Blank("Car10", 4, 4); paint.Texture11 = Blank("Car11", 4, 4); paint.Texture12 = Blank("Car12", 4, 4);
        paint.Texture13 = Blank("Car13", 4, 4);
        var backdrop = Make("Backdrop", Vector3.zero);
        backdrop.AddComponent<GUITexture>().texture = Blank("Backdrop", 192, 108);
        backdrop.AddComponent<GUITextureFill>().ViewCAM = mainCamera.GetComponent<Camera>();
        Make("Joystick", Vector3.zero).AddComponent<JoystickController>();
    }
}
