/*
 * Stores Inspector settings for placing rock prefabs on the required Terrain and builds a per-rock
 * table with cumulative weight levels. LoadRockPrototypes rebuilds RockDetails from the children
 * of PrefabsFolder and copies the shared defaults from RockSetup into each entry. New entries
 * start with WeightLevel 0, so CalculateWeights has to run after loading, and again after any
 * weight edit, to fill in the running levels and TotalWeight.
 */
using UnityEngine;

namespace MassRockPlacement
{
    [AddComponentMenu("Terrain/Mass Rock Placement")]
    [RequireComponent(typeof(Terrain))]
    public class MassRockPlacement : MonoBehaviour 
    {
        [System.Serializable]
        public class Rock_Setup
        {
            [Tooltip("The Assets folder containing the Rocks to be placed.")]
            public Transform PrefabsFolder;
            [Tooltip("The folder in the Hierarchy the Rocks will be placed into.")]
            public GameObject RocksFolder;

            [Tooltip("Random seed number.")]
            public int RandomSeed;
            [Tooltip("Randomly generate a random seed?")]
            public bool RandomizeSeed;

            [Tooltip("Ignore maximum time in seconds?")]
            public bool IgnoreTimer;
            [Tooltip("Log placement errors?")]
            public bool LogErrors;

            /// <summary>
            /// A pipe-delimited list of texture indices, copied unchanged into each loaded rock.
            /// </summary>
            [Tooltip("Terrain Texture ID to plant Rocks on (e.g. |0|2|).")]
            public string TextureIds;

            [Tooltip("Align Rock rotation with terrain surface normal?")]
            public bool AlignRotation;

            [Tooltip("The number of Rocks to place.")]
            public int Population = 50000;
            [Tooltip("The maximum number of seconds for the placement process to take. " +
                "The process is aborted if it takes any longer.")]
            public double ProcessTime = 30;

            [Tooltip("The maximum allowed slope of the ground to position a Rock.")]
            public Vector2 Elevations = new Vector2(1, 5000);
            [Tooltip("The placement position offsets for every Rock.")]
            public Vector3 Offsets = new Vector3(0, 0, 0);
            [Tooltip("The maximum allowed slope of the ground to position a Rock.")]
            [Range(0, 100)]
            public float MaxGradient = 30;
            [Tooltip("The randomization weight Rock will be places (0 to 1000).")]
            [Range(0, 1000)]
            public float Weight = 100;
            [Tooltip("The minimum scale values fo the Rock.")]
            public Vector3 ScaleMin = new Vector3(0.5f, 0.5f, 0.5f);
            [Tooltip("The maximum scale values fo the Rock.")]
            public Vector3 ScaleMax = new Vector3(1.5f, 1.5f, 1.5f);
            [Tooltip("Lock Rock width & height scale aspect ratio?")]
            public bool LockRatio = true;
        }

        [System.Serializable]
        public class Rock_Detail
        {
            [Tooltip("The Rock prototype name.")]
            public string Name;
            [Tooltip("The Rock prototype object.")]
            public GameObject Prototype;

            [Tooltip("Total number of Rocks planted.")]
            public int Planted;

            [Tooltip("Terrain texture ID to plant this Rock on (e.g. |0|2|)")]
            public string TextureIds;
            [Tooltip("Align Rock rotation with terrain surface normal?")]
            public bool AlignRotation;

            /// <summary>
            /// Running total of the weights up to and including this rock, as set by
            /// CalculateWeights.
            /// </summary>
            [HideInInspector]
            public float WeightLevel = 0;
            [Tooltip("The randomization weight Rock will be places (0 to 1000).")]
            [Range(0, 1000)]
            public float Weight = 100;

            [Tooltip("The minimum scale values for the Rock.")]
            public Vector3 ScaleMin = new Vector3(0.5f, 0.5f, 0.5f);
            [Tooltip("The maximum scale values for the Rock.")]
            public Vector3 ScaleMax = new Vector3(1.5f, 1.5f, 1.5f);
            [Tooltip("Lock Rock width & height scale aspect ratio?")]
            public bool LockRatio = true;
        }

        [Tooltip("Contains various settings to control Rock Placement processes.")]
        public Rock_Setup RockSetup;
        [Tooltip("Contains various settings to control Rock type properties.")]
        public Rock_Detail[] RockDetails;

        /// <summary>
        /// Sum of all rock weights after CalculateWeights; it equals the last rock's WeightLevel.
        /// </summary>
        [HideInInspector]
        public float TotalWeight = 0;

        /// <summary>
        /// Write index kept between calls; LoadRockPrototypes resets it to 0 before filling the
        /// array.
        /// </summary>
        int i = 0;

        /// <summary>
        /// Throws if PrefabsFolder is unassigned. If the folder has no children, RockDetails is
        /// left as it was; otherwise every existing entry is replaced, including hand-edited
        /// weights and Planted counts.
        /// </summary>
        public void LoadRockPrototypes(TerrainData terrain)
        {
            i = 0;

            //  Get reference to prefab folder

            var PrefabFolder = RockSetup.PrefabsFolder;

            //  Get child count

            var Count = PrefabFolder.childCount;

            //  Check to ensure prototypes exist

            if (Count > 0)
            {
                //  Initialize array to hold all Rock prototype data

                var Rocks = new Rock_Detail[Count];

                //  For each prototype in the list

                foreach (Transform prototype in PrefabFolder)
                {
                    //  Save prototype settings to local variable

                    var Rock = new Rock_Detail();

                    Rock.Planted = 0;

                    Rock.Name = prototype.name;
                    Rock.Prototype = prototype.gameObject;
                    Rock.TextureIds = RockSetup.TextureIds;

                    // Vectors are structs, so each rock gets its own copy of the scale range, and
                    // later edits to RockSetup do not reach rocks that are already loaded.
                    Rock.ScaleMin = RockSetup.ScaleMin;
                    Rock.ScaleMax = RockSetup.ScaleMax;
                    Rock.LockRatio = RockSetup.LockRatio;

                    Rock.AlignRotation = RockSetup.AlignRotation;

                    Rock.Weight = RockSetup.Weight;

                    //  Add prototype content to array

                    Rocks[i] = Rock;

                    i++;
                }

                // Assigned only after every child is copied, so an exception partway through
                // leaves the old table in place.
                RockDetails = Rocks;
            }
        }

        /// <summary>
        /// Example: weights 100, 50 and 200 give levels 100, 150 and 350 and a TotalWeight of 350;
        /// a weight of 0 repeats the previous level. Throws if RockDetails is null.
        /// </summary>
        public void CalculateWeights()
        {
            TotalWeight = 0;

            foreach (Rock_Detail rock in RockDetails)
            {
                rock.WeightLevel = TotalWeight + rock.Weight;
                TotalWeight += rock.Weight;
            }
        }
    }
}
