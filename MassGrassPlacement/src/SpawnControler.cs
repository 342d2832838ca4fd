/*
 * Spawns copies of configured GameObjects near this object over time, choosing each by weighted
 * random pick or in list order. Start checks settings, sets the first spawn time and builds the
 * cumulative weights; Update counts the spawn folder's children as active objects and, when
 * counts, delay and timer allow, picks an entry, instantiates it at a point from
 * CalculateSpawnPoint, then parents, rotates, names, tags, activates and optionally reports it.
 * CalculateWeights fills the running totals that GetSpawnObjectID searches, so it must run after
 * the list or any weight changes. The public functions reload the list from a folder, reweight,
 * reset or force the next spawn.
 */
using UnityEngine;

// Attach to a Gameobject that represents the spawn location, or position an empty GameObject over an
// existing object.

[AddComponentMenu("Scripts/Spawn Controler")]
[SelectionBase]
public class SpawnControler : MonoBehaviour 
{
	#region Enumerations
	/// <summary>
	/// Current uses this transform's position, Offset adds SpawnerLocation.Location to it, and
	/// Location uses SpawnerLocation.Location directly as world coordinates.
	/// </summary>
	public enum SpawnModes
	{
		Current,
		Location,
		Offset,
	}

	/// <summary>
	/// Cube randomizes each axis within plus or minus Size; Cylinder picks a random bearing and a
	/// distance on the XZ plane, with height still within plus or minus Size.y.
	/// </summary>
	public enum SpawnShapes
	{
		Cube,
		Cylinder,
	}

	/// <summary>
	/// Random picks by weight; Increment walks the list in order and wraps back to the first entry.
	/// </summary>
	public enum SpawnTypes
	{
		Random,
		Increment,
	}
	#endregion

	#region Class Definitions
	[System.Serializable]
	public class SpawnerObject
	{
		[Tooltip("Name to be assigned to spawned objects")]
		public string Name;
		[Tooltip("Tag to be assigned to spawned objects")]
		public string Tag = "Item";
		[Tooltip("GameObject that this spawner will spawn into the scene")]
		public GameObject Object;
		[Tooltip("Weighted probability that this item will be spawned (Selection = Random)")]
		public int Weight = 1;
		/// <summary>
		/// Set by CalculateWeights to the sum of weights up to and including this entry, so the
		/// last entry's value equals TotalWeight.
		/// </summary>
		[Tooltip("Total of all Weights assigned")]
		[HideInInspector]
		public int WeightValue;
		[Tooltip("Total number of objects spawned since start")]
		public int TotalSpawned;
	}

	[System.Serializable]
	public class SpawnerSetups
	{
		[Tooltip("Object placement modes (see 'Location'):\n[Current] = based on spawner's position\n" +
			"[Offset] = offset from the spawner's position\n" + 
			"[World] = based world coordinates not spawner's")]
		public SpawnModes Placement;
		[Tooltip("Object selection modes:\n[Random] = Randomly select the next object\n[Increment] = Loops through the objects list")]
		public SpawnTypes Selection;
		[Tooltip("Objects placement area (see 'Area'):\nCube = calculated within a cube\nCylinder = calculated within a cylinder")]
		public SpawnShapes Shape;
		[Tooltip("Add unique numbers to spawned object's name?")]
		public bool Numbered = true;
		[Tooltip("Add the source objects name to spawned object's name?")]
		public bool AddSource = true;
		[Tooltip("GameObject that spawned objects will become children of (in order to declutter hiearchy)")]
		public GameObject SpawnFolder;
		[Tooltip("Name to be assigned to spawned objects")]
		public string Name;
		[Tooltip("Tag to be assigned to spawned objects")]
		public string Tag;
	}

	[System.Serializable]
	public class SpawnerLocations
	{
		[Tooltip("Spawn offsets (Placement = 'Offset') or world coordinates (Placement = 'World')")]
		public Vector3 Location;
		[Tooltip("Size of spawn area (when Shape = 'Cube')")]
		public Vector3 Size;
		[Tooltip("Maximum spawn distance (when Shape = 'Cylinder')")]
		public float MaxDistance = 10f;
		[Tooltip("Minimum spawn distance (when Shape = 'Cylinder')")]
		public float MinDistance = 2f;
		[Tooltip("Transform position of object last spawned")]
		public Vector3 LastPoint;
		[Tooltip("How far off the ground should the object be spawned (when 'GroundSpawn' is ON)?")]
		public float GroundOffset = 1f;
	}

	[System.Serializable]
	public class SpawnerControls
	{
		[Tooltip("Is spawner currently ON?")]
		public bool IsActive = true;
		[Tooltip("Deactivate spawner when all items have been spawned (see 'Max Spawned'")]
		public bool DeactivateAfterMax;
		[Tooltip("Time to wait after start before first spawn")]
		public float SpawnDelay = 5f;
		[Tooltip("Time to wait between spawns")]
		public float SpawnTimer = 5f;
		[Tooltip("Spawn when the code starts?")]
		public bool SpawnOnStart;
		[Tooltip("Randomize spawn point?")]
		public bool RandomSpawn;
		[Tooltip("Spawn objects on ground (alse see 'Ground Offset'?")]
		public bool GroundSpawn;
		[Tooltip("Randomize spawn distance (when Shape = 'Cylinder')?")]
		public bool RandomDistance;
		[Tooltip("Randomize spawn initial rotation (Y rotation)")]
		public bool RandomHeading;
		/// <summary>
		/// Overwritten every frame with the spawn folder's child count, so any child of that folder
		/// counts, not only spawned objects.
		/// </summary>
		[Tooltip("Current number of active spawned objects in scene")]
		public int TotalActive;
		[Tooltip("Total number of objects spawned since start")]
		public int TotalSpawned;
		[Tooltip("Maximum number of active spawned objects allowed in scene at one time")]
		public int MaxActive = 5;
		[Tooltip("Maximum number of spawned objects allowed")]
		public int MaxSpawned = 50;
		[Tooltip("Send Message to other class")]
		public bool SendMessages;
		[Tooltip("Name of message being sent")]
		public string SendName;
	}

	[System.Serializable]
	public class SpawnerGizmos
	{
		[Tooltip("Only display basic gizmos?")]
		public bool SimpleGizmos;
		[Tooltip("Turn the display of Gizmos On/Off")]
		public bool ShowGizmos = true;
		[Tooltip("Label displayed in the scene window for this spawner")]
		public string LabelText;
		[Tooltip("Color of the Gizmo's locatoin object")]
		public Color ObjectColor = Color.cyan;
		[Tooltip("Color of the Gizmo's spawn Shape")]
		public Color AreaColor = Color.yellow;
		[Tooltip("Color of the Gizmo's spawn point")]
		public Color PointColor = Color.green;
		[Tooltip("Size of the Gizmo's locatoin object (0 to 10)"), Range(1, 10)]
		public float ObjectSize = 2f;
		[Tooltip("Size of the Gizmo's spawn point object (0 to 10)"), Range(1, 10)]
		public float PointSize = 1f;
		[Tooltip("Speed of spawn position update (1 to 100)"), Range(1, 100)]
		public int UpdateSpeed = 50;
	}

	#endregion
	#region Class Variables
	/// <summary>
	/// Blocks spawning while true; set for missing objects, missing terrain, a pending delay or
	/// reaching MaxSpawned, and cleared by Update once the delay is spent.
	/// </summary>
	[HideInInspector]
	public bool HaltSpawner;
	[Tooltip("List of GameObject(s), and related information, that can be spawned into the scene")]
	public SpawnerObject[] SpawnerObjects;
	[Tooltip("Sum of all SpawnerObjects weights")]
	[HideInInspector]
	public int TotalWeight;
	[Tooltip("GameObject that contains child objects to be spawned (in order to declutter hiearchy)")]
	public GameObject PrefabsFolder;
	public SpawnerSetups SpawnerSetup;
	public SpawnerLocations SpawnerLocation;
	public SpawnerControls SpawnerControl;
	public SpawnerGizmos SpawnerGizmo;
	public bool DeactivateFolder;
	/// <summary>
	/// Holds the time after which the next spawn may happen; Update spawns only when Time.time
	/// exceeds it.
	/// </summary>
	private float LastSpawned;
	private Vector3 GizmoSpawn;
	private float GizmoTimer;
	private float GizmoSpeed = 100f;
	/// <summary>
	/// Starts at -1 so the first incremental selection lands on index 0.
	/// </summary>
	private int id = -1;
	private float Ang;
	private float Hyp;
	private float Opp;
	private float Adj;
	private string SpawnedName;
	private Vector3 SpawnPoint;
	/// <summary>
	/// Stays 0 unless RandomHeading is on, in which case each spawn gets a new value.
	/// </summary>
	private float tHDG;
	/// <summary>
	/// World height of the terrain under the most recent spawn point, kept for the crash site
	/// report.
	/// </summary>
	private float HAT;
	#endregion
	#region Start / Update
	void Start()
	{
		// Hiding the template children does not hide spawns, because each copy is switched on with
		// SetActive(true) after it is created.
		if (PrefabsFolder && DeactivateFolder)
			PrefabsFolder.SetActive(false);

		// Without a folder, spawns become this object's children, so any other children of this
		// object also count toward MaxActive.
		if (!SpawnerSetup.SpawnFolder)
		{
			Debug.LogWarning(string.Format("\n[{0}] Spawner Setup > Spawn Folder was not set! " +
				"'Spawn Controler' will Use this game object by default.", this.name));
			SpawnerSetup.SpawnFolder = this.gameObject;
		}
		if (SpawnerObjects.Length == 0)
		{
			Debug.LogError(string.Format("\n[{0}] Spawner Objects were not set! " +
				"You need to set at least one object to spawn.", this.name));
			HaltSpawner = true;
		}
		// GroundSpawn needs a terrain to sample heights; without one the spawner stays halted.
		if (SpawnerControl.GroundSpawn && !Terrain.activeTerrain)
		{
			Debug.LogError(string.Format("\n[{0}] Spawner Control > Ground Spawn has no Active Terrain! " +
				" You need to have at least one active terrain to use SpawnerControl > GroundSpawn.", this.name));
			HaltSpawner = true;
		}
		// adjust timer to force immediate spawn (SpawnOnStart); otherwise the first waits SpawnTimer
		if (SpawnerControl.SpawnOnStart)
			LastSpawned -= SpawnerControl.SpawnTimer;
		else
			LastSpawned = Time.time + SpawnerControl.SpawnTimer;

		// With the default SpawnDelay of 5 the spawner starts inactive and halted, and Update
		// counts the delay down before switching it on; only a negative delay skips this.
		if (SpawnerControl.SpawnDelay >= 0)
		{
			SpawnerControl.IsActive = false;
			HaltSpawner = true;
		}

		// Weighted picks read WeightValue, so the running totals must exist before the first
		// spawn.
		CalculateWeights(false);

	}

	void Update()
	{
		if (SpawnerObjects.Length > 0 || !HaltSpawner)
		{
			// Because this is re-read every frame, destroying or moving a spawned object out of
			// the folder frees a slot under MaxActive.
			SpawnerControl.TotalActive = SpawnerSetup.SpawnFolder.transform.childCount;
			if (SpawnerControl.IsActive && !HaltSpawner)
			{
				// All three gates must pass: with MaxActive 5 and five children in the folder,
				// nothing spawns until one leaves, even when the timer is due.
				if ((SpawnerControl.TotalSpawned < SpawnerControl.MaxSpawned)
					&& (SpawnerControl.TotalActive < SpawnerControl.MaxActive)
					&& (Time.time > LastSpawned))
				{
					if (SpawnerSetup.Selection == SpawnTypes.Random)
					{
						// When every weight is 1, a plain uniform pick is used.
						if (SpawnerObjects.Length == TotalWeight && System.Array.TrueForAll(SpawnerObjects, item => item.Weight == 1))
							id = Random.Range(0, SpawnerObjects.Length);
						else
							id = GetSpawnObjectID(Random.Range(0, TotalWeight));
					}
					else // incrmental selection
					{
						// With three entries the order runs 0, 1, 2, 0, 1 and so on.
						id++;
						if (id >= SpawnerObjects.Length)
							id = 0;
					}

					// Counted, and the timer reset, before the entry's Object is checked, so an
					// entry without an Object still uses up a spawn and a timer period.
					SpawnerControl.TotalSpawned++;
					if (SpawnerControl.TotalSpawned >= SpawnerControl.MaxSpawned)
					{
						HaltSpawner = true;
						// Disabling this component stops Update, but the current spawn still
						// completes; spawns in a default spawn folder (this object) stay shown.
						if (SpawnerControl.DeactivateAfterMax)
							this.enabled = false;
					}

					// The next spawn becomes due SpawnTimer seconds from now, 5 seconds by
					// default.
					LastSpawned = Time.time + SpawnerControl.SpawnTimer;
					if (SpawnerObjects[id].Object)
					{
						// Passing false lets CalculateSpawnPoint add the random offset and record
						// the point in LastPoint.
						GameObject go = Instantiate(SpawnerObjects[id].Object, CalculateSpawnPoint(false),
							Quaternion.identity) as GameObject;
						SpawnerObjects[id].TotalSpawned++;

						// set object's parent
						if (SpawnerSetup.SpawnFolder)
							go.transform.parent = SpawnerSetup.SpawnFolder.transform;

						// set starting rotation
						if (SpawnerControl.RandomHeading)
							tHDG = Random.Range(0f, 360f);
						// Only the Y axis is rotated, so spawns stay upright whatever heading they
						// get.
						go.transform.rotation = Quaternion.Euler(0f, tHDG, 0f);

						// set spawned name
						if (SpawnerSetup.Name != string.Empty)
						{
							SpawnedName = SpawnerSetup.Name;
							if (SpawnerSetup.AddSource)
								SpawnedName = SpawnerSetup.Name + " (" + SpawnerObjects[id].Name + ")";
						}
						else
							SpawnedName = SpawnerObjects[id].Name;

						// The "000 " format zero-pads to three digits and adds a space: setup name
						// "Wreck" with AddSource and entry "Jet" on the 7th spawn gives "007 Wreck
						// (Jet)".
						if (SpawnerSetup.Numbered)
							SpawnedName = SpawnerControl.TotalSpawned.ToString("000 ") + SpawnedName;
						go.name = SpawnedName;

						// An empty setup tag leaves the tag copied from the template object.
						if (SpawnerSetup.Tag.Length > 0)
							go.tag = SpawnerSetup.Tag;

						go.SetActive(true);
						if (SpawnerControl.SendMessages)
						{
							// Only the "Crashsite" name is handled; any other SendName sends
							// nothing.
							switch (SpawnerControl.SendName)
							{
							case "Crashsite":
								if (GUI_Driver.Instance)
									GUI_Driver.Instance.ReportCrashSite(go.transform.position.x, go.transform.position.z);
								if (NTPManager.Instance)
								{
									// Uses the terrain height rather than the object's Y, so the
									// reported point sits on the ground even when GroundOffset
									// lifts the object.
									Vector3 cPos = new Vector3(go.transform.position.x, HAT, go.transform.position.z);
									NTPManager.Instance.AddNTP(string.Format("Crash Site #{0}", SpawnerControl.TotalSpawned), cPos, "Crashsite");
								}
								break;
							}
						}
					}
				}
			}
			else if (SpawnerControl.SpawnDelay > 0)
				SpawnerControl.SpawnDelay -= Time.deltaTime;
			else
			{
				// Reached whenever the spawner is inactive or halted and the delay is spent. This
				// clears HaltSpawner unless GroundSpawn still has no active terrain. MaxSpawned and
				// MaxActive still gate spawning.
				SpawnerControl.SpawnDelay = 0f;
				// GroundSpawn without an active terrain keeps the spawner halted even after the
				// delay.
				SpawnerControl.IsActive = true;
				HaltSpawner = SpawnerControl.GroundSpawn && !Terrain.activeTerrain;
			}
		}
		else if (SpawnerObjects.Length == 0 && !HaltSpawner)
		{
			Debug.LogError(string.Format("\n[{0}] Spawner Objects were not set! " +
				"You need to set at least one object to spawn.", this.name));
			HaltSpawner = true;
		}
	}
	#endregion
	#region Calculations
	/// <summary>
	/// When CalcCenter is true, the result is the base point without the random offset and
	/// LastPoint is left unchanged; HAT and the ground snap still apply.
	/// </summary>
	Vector3 CalculateSpawnPoint(bool CalcCenter)
	{
		switch (SpawnerSetup.Placement)
		{
		case SpawnModes.Current:
			SpawnPoint = this.transform.position;
			break;
		case SpawnModes.Offset:
			SpawnPoint = this.transform.position + SpawnerLocation.Location;
			break;
		case SpawnModes.Location:
			SpawnPoint = SpawnerLocation.Location;
			break;
		}

		if (SpawnerControl.RandomSpawn && !CalcCenter)
		{
			// Size acts as a half-extent: Size (4, 0, 4) spreads points from -4 to 4 on X and Z
			// and leaves Y unchanged.
			if (SpawnerSetup.Shape == SpawnShapes.Cube)
				SpawnPoint += new Vector3(Random.Range(-SpawnerLocation.Size.x, SpawnerLocation.Size.x),
					Random.Range(-SpawnerLocation.Size.y, SpawnerLocation.Size.y),
					Random.Range(-SpawnerLocation.Size.z, SpawnerLocation.Size.z));
			else
				SpawnPoint += CalcBearingDistanceOffset(Random.Range(-SpawnerLocation.Size.y, SpawnerLocation.Size.y));
		}

		// get terrain HAT
		if (Terrain.activeTerrain)
			HAT = Terrain.activeTerrain.SampleHeight(SpawnPoint) + Terrain.activeTerrain.transform.position.y;

		// The ground snap replaces any random height: terrain at 12 with GroundOffset 1 puts the
		// spawn at Y 13.
		if (SpawnerControl.GroundSpawn && Terrain.activeTerrain)
			SpawnPoint = new Vector3(SpawnPoint.x, HAT + SpawnerLocation.GroundOffset, SpawnPoint.z);

		if (!CalcCenter)
			SpawnerLocation.LastPoint = SpawnPoint;

		return SpawnPoint;
	}
	// calculates bearing/offset for cylindrical shaped spawning area
	Vector3 CalcBearingDistanceOffset(float VertPosition)
	{
		// calculate bearing
		Ang = Mathf.Deg2Rad * Random.Range(0f, 360f);
		// calcualte distance
		Hyp = SpawnerLocation.MaxDistance;
		// Without RandomDistance every point lies on the MaxDistance ring; with it, the distance
		// falls between MinDistance and MaxDistance, 2 to 10 by default.
		if (SpawnerControl.RandomDistance)
			Hyp = Random.Range(SpawnerLocation.MinDistance, SpawnerLocation.MaxDistance);
		// caclulate point offset
		Opp = Mathf.Sin(Ang) * Hyp;
		Adj = Mathf.Cos(Ang) * Hyp;

		// X takes the cosine and Z the sine, so a bearing of 90 degrees at distance 10 gives an
		// offset of about (0, VertPosition, 10).
		return new Vector3(Adj, VertPosition, Opp);
	}

	/// <summary>
	/// Counts entries whose running total is at most the value. Weights 2,3,5 give totals 2,5,10, so
	/// 0-1 map to index 0, 2-4 to index 1 and 5-9 to index 2. WeightValue must be ascending, so run
	/// CalculateWeights after any weight change.
	/// </summary>
	private int GetSpawnObjectID(float RandomValue)
	{
		int Result = 0;
		foreach (SpawnerObject item in SpawnerObjects)
		{
			// The caller's integer Random.Range(0, TotalWeight) gives 0 to TotalWeight - 1, which
			// stays below the last entry's WeightValue, so the count never passes the last index.
			if (RandomValue >= item.WeightValue)
				Result++;
		}
		return Result;
	}
	#endregion
	#region Manual Functions

	/// <summary>
	/// Loads all the objects under the Prefabs Folder in the inspector to spawn
	/// </summary>
	public void LoadPrefabsFolder()
	{
		if (PrefabsFolder)
		{
			int ChildCount = PrefabsFolder.transform.childCount;
			// An empty folder halts the spawner and keeps the current list.
			if (ChildCount == 0)
			{
				Debug.LogError(string.Format("\n[{0}] There were no Prefab Objects to load! You need to add at least one prefab object to the PRefab Folder object.", this.name));
				HaltSpawner = true;
				return;
			}

			SpawnerObject[] NewList = new SpawnerObject[ChildCount];
			for (int i = 0; i < ChildCount; i++)
			{
				Transform child = PrefabsFolder.transform.GetChild(i);
				GameObject go = child.gameObject;
				SpawnerObject item = new SpawnerObject();
				item.Name = child.name;
				item.Tag = child.tag;
				item.Object = go;
				item.TotalSpawned = 0;
				// Every loaded entry gets weight 10, so all have equal odds; four children give
				// running totals 10, 20, 30 and 40.
				item.Weight = 10;
				item.WeightValue = 0;
				NewList[i] = item;
			}
			SpawnerObjects = NewList;
			CalculateWeights(false);
			Debug.Log(string.Format("\n[{0}] {1} Prefab Objects were loaded and 'Weight Values' recalculated.", this.name, ChildCount));
		}
		else
		{
			Debug.LogWarning(string.Format("\n[{0}] Prefabs Folder was not set! " +
				"You need to specify a game object containing the prefabs objects.", this.name));
			HaltSpawner = true;
		}
	}

	/// <summary>
	/// Recalculates all the object's weights in a weighted spawn selection 
	/// </summary>
	/// <param name="ShowMessage">If set to <c>true</c>, show message.</param>
	public void CalculateWeights(bool ShowMessage)
	{
		int MaxItems = SpawnerObjects.Length;
		int tBase = 0;
		int tTotal = 0;
		foreach (SpawnerObject item in SpawnerObjects)
		{
			tBase += item.Weight;
			tTotal += item.Weight;
			// Each entry stores the total so far, and the final total becomes TotalWeight.
			item.WeightValue = tBase;
		}
		TotalWeight = tBase;

		if (ShowMessage)
			Debug.Log(string.Format("\n[{0}] {1} 'Spawner Object Weight Values' were Recalculated.", this.name, MaxItems));
	}

	/// <summary>
	/// Randomizes all objects weights and then recalculates total weights 
	/// </summary>
	/// <param name="ShowMessage">If set to <c>true</c>, show message.</param>
	public void RandomizeWeights(bool ShowMessage)
	{
		int MaxItems = SpawnerObjects.Length;
		int tBase = 0;
		int tTotal = 0;
		foreach (SpawnerObject item in SpawnerObjects)
		{
			// The integer Random.Range excludes its upper bound, so each weight falls between 10
			// and 99.
			item.Weight = Random.Range(10, 100);
			tBase += item.Weight;
			tTotal += item.Weight;
			item.WeightValue = tBase;
		}
		TotalWeight = tBase;

		// Rebuilds the running totals from the new weights, giving the same result as the loop
		// above.
		CalculateWeights(false);
		if (ShowMessage)
			Debug.Log(string.Format("\n[{0}] {1} Spawner Object Weights' were Randomized and 'Spawner Object Weight Values' were Recalculated.", this.name, MaxItems));
	}

	/// <summary>
	/// Puts the spawner back as Start leaves it: counts cleared, selection restarted, timer, delay
	/// and halt state as Start sets them.
	/// </summary>
	public void ResetSpawner()
	{
		SpawnerControl.TotalSpawned = 0;
		foreach (SpawnerObject item in SpawnerObjects)
			item.TotalSpawned = 0;
		id = -1;
		// Matches Start: with SpawnOnStart the next spawn is due at once, otherwise after one
		// SpawnTimer period.
		LastSpawned = SpawnerControl.SpawnOnStart ? -SpawnerControl.SpawnTimer : Time.time + SpawnerControl.SpawnTimer;
		// Update sets SpawnDelay to 0 once the delay runs out, so a later reset halts the spawner
		// for a single frame before Update switches it back on.
		if (SpawnerControl.SpawnDelay >= 0)
		{
			SpawnerControl.IsActive = false;
			HaltSpawner = true;
		}
	}

	/// <summary>
	/// Makes the next spawn due at once, as SpawnOnStart does for the first; MaxSpawned and
	/// MaxActive still hold.
	/// </summary>
	public void TriggerSpawner()
	{
		// Sets the due time in the past; the spawn happens on the next Update only if the spawner
		// is active and not halted.
		LastSpawned = Time.time - SpawnerControl.SpawnTimer;
	}
	#endregion
}
