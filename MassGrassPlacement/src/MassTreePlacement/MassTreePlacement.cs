/*
 * Stores Inspector settings for placing trees on the required Terrain and builds a per-tree table
 * from the terrain's own tree prototypes. LoadTreePrototypes creates one Tree_Detail for each
 * TreePrototype, using fixed defaults and the shared TextureIds. CalculateWeights then rewrites
 * each WeightLevel as a running sum of weights and records the total.
 */
using UnityEngine;

namespace MassTreePlacement
{
    [AddComponentMenu("Terrain/Mass Tree Placement")]
    [RequireComponent(typeof(Terrain))]
    public class MassTreePlacement : MonoBehaviour 
    {
        [System.Serializable]
        public class Tree_Setup
        {
            [Tooltip("Random seed number.")]
            public int RandomSeed;
            [Tooltip("Randomly generate a random seed?")]
            public bool RandomizeSeed;

            [Tooltip("Ignore maximum time in seconds?")]
            public bool IgnoreTimer;
            [Tooltip("Log placement errors?")]
            public bool LogErrors;

            [Tooltip("Terrain Texture ID to plant Trees on (e.g. |0|2|)")]
            public string TextureIds;

            [Header("Randomization...")]

            [Tooltip("The number of Trees to place.")]
            public int Population = 50000;

            [Tooltip("Use Perlin Noise to determine Grass placement percentage vs. constant percentage.")]
            public bool UsePerlinNoise = true;

            [Tooltip("Set Perlin Noise scaling factor.")]
            [Range(1, 10000)]
            public float PerlinScale = 100;

            [Tooltip("Set Perlin Noise constraint (0 to 1).  Higher value means tighter placement.")]
            [Range(0, 1)]
            public float PerlinConstraint = 0.5f;

            [Header("Timer...")]

            [Tooltip("The maximum number of seconds for the placement process to take. " +
                "The process is aborted and no trees will be places if this time is exceeded.")]
            public double ProcessTime = 30f;

            [Header("Restrictions...")]

            [Tooltip("The minimum (X) and maximum (Y) World height/elevation (Y) a Tree can be placed at.")]
            public Vector2 Elevations = new Vector2(1, 5000);
            [Tooltip("The maximum allowed slope of the ground to position a Tree.")]
            [Range(0, 100)]
            public float MaxGradient = 30;

            [Header("Tree Settings...")]

            [Tooltip("The maximum variance in Tree color (0 to 1).")]
            [Range(0, 1)]
            public float ColorShift = 0.15f;
            [Tooltip("Lock Tree RGB color to grey scale?")]
            public bool GreyScaleOnly = true;
            [Tooltip("The Tree color alpha channel value for from (0 to 1).")]
            [Range(0, 1)]
            public float AlphaValue = 0.15f;
            /// <summary>
            /// BendFactor has no tooltip; the Inspector limits it to 0 to 2.
            /// </summary>
            [Range(0, 2)]
            public float BendFactor = 1;
        }

        [System.Serializable]
        public class Tree_Detail
        {
            [Tooltip("The Tree prototype name.")]
            public string Name;
            public GameObject Prototype;

            [Tooltip("Total number of Trees planted.")]
            public int Planted;

            [Tooltip("Terrain Texture ID to plant this Tree on (e.g. |0|2|)")]
            public string TextureIds;

            /// <summary>
            /// Cumulative weight boundary, hidden from the Inspector; it is set by the loader and
            /// by CalculateWeights.
            /// </summary>
            [HideInInspector]
            public float WeightLevel = 0;
            [Tooltip("The randomization weight Tree will be places (0 to 1000).")]
            [Range(0, 1000)]
            public float Weight = 100;

            [Tooltip("The minimum/maximum value to scale the height of a Tree.")]
            public Vector2 HeightMinMax = new Vector2(0.5f, 1.5f);
            [Tooltip("The minimum/maximum value to scale the width of a Tree.")]
            public Vector2 WidthMinMax = new Vector2(0.5f, 1.5f);
            [Tooltip("Lock Tree width & height scale aspect ratio?")]
            public bool LockRatio = true;
        }

        [Tooltip("Contains various settings to control the Tree Placement process.")]
        public Tree_Setup TreeSetup;
        [Tooltip("Contains various settings to control Tree type properties.")]
        public Tree_Detail[] TreeDetails;

        /// <summary>
        /// Sum of all weights, filled in by CalculateWeights; with n loaded trees at the default
        /// weight, it is n times 100.
        /// </summary>
        [HideInInspector]
        public float TotalWeight = 0;

        /// <summary>
        /// Write index for the load loop; it is reset to 0 at the start of every load.
        /// </summary>
        int i = 0;

        /// <summary>
        /// Reads TerrainData.treePrototypes, so the trees must already be registered on the
        /// terrain; if there are none, TreeDetails is left unchanged. Otherwise every existing
        /// entry is replaced, including edited weights, scales and Planted counts.
        /// </summary>
        public void LoadTreePrototypes(TerrainData terrain)
        {
            i = 0;

            //  Get reference to terrain Tree data

            var Trees = terrain.treePrototypes;

            //  Get reference to Tree count

            var Count = terrain.treePrototypes.Length;

            //  Check to ensure prototypes exist

            if (Count > 0)
            {
                //  Initialize array to hold all Tree prototype data

                var treeDetails = new Tree_Detail[Count];

                //  For each prototype in the list

                foreach (TreePrototype prototype in Trees)
                {
                    //  Save prototype settings to local variable

                    var Tree = new Tree_Detail();

                    Tree.Planted = 0;

                    // Throws if a prototype has no prefab assigned.
                    Tree.Name = prototype.prefab.name;
                    Tree.Prototype = prototype.prefab.gameObject;
                    Tree.TextureIds = TreeSetup.TextureIds;

                    // Weight, scales and ratio are fixed here rather than taken from TreeSetup;
                    // only TextureIds comes from the shared settings.
                    Tree.Weight = 100;
                    // The level is i * 100, giving 0, 100 and 200 for three trees;
                    // CalculateWeights later replaces these with 100, 200 and 300.
                    Tree.WeightLevel = i * 100;

                    Tree.HeightMinMax = new Vector2(0.5f, 1.5f);
                    Tree.WidthMinMax = new Vector2(0.5f, 1.5f);
                    Tree.LockRatio = true;

                    //  Add prototype content to array

                    treeDetails[i] = Tree;

                    i++;
                }

                // Assigned only after every prototype is copied, so a failure partway through
                // leaves the previous table in place.
                TreeDetails = treeDetails;
            }
        }

        /// <summary>
        /// Example: weights 100, 0 and 300 give levels 100, 100 and 400 and a TotalWeight of 400; a
        /// zero weight shares the level before it. Throws if TreeDetails is null.
        /// </summary>
        public void CalculateWeights()
        {
            TotalWeight = 0;

            foreach (Tree_Detail tree in TreeDetails)
            {
                tree.WeightLevel = TotalWeight + tree.Weight;
                TotalWeight += tree.Weight;
            }
        }
    }
}
