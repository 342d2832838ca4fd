/*
 * Holds Inspector settings for placing grass on the Terrain this component requires: shared
 * defaults for every grass prototype plus per-entry lists for grasses and terrain textures. It
 * contains data only; no method here reads or changes these fields.
 */
using UnityEngine;

namespace MassGrassPlacement
{
    [AddComponentMenu("Terrain/Mass Grass Placement")]
    [RequireComponent(typeof(Terrain))]
    public class MassGrassPlacement : MonoBehaviour 
    {
        /// <summary>
        /// Shared values for all grass; each ArrayDetail also carries its own scale range with the
        /// same 0.5 to 1.5 defaults.
        /// </summary>
        [System.Serializable]
        public class Grass_Setup
        {
            [Tooltip("Set how Grass is rendered (Grass, Billboard, or Vertex Lit).")]
            public DetailRenderMode RenderMode;

            [Header("Scale Ranges...")]

            [Tooltip("The default minimum scale values for the Grass.")]
            public Vector2 ScaleMin = new Vector2(0.5f, 0.5f);

            [Tooltip("The default maximum scale values for the Grass.")]
            public Vector2 ScaleMax = new Vector2(1.5f, 1.5f);

            [Header("Color Variations...")]

            [Tooltip("Maximum height of Grass prefab (from 0 to 10).")]
            public Color HealthyColor = Color.white;

            [Tooltip("Maximum height of Grass prefab (from 0 to 10).")]
            public Color DryColor = Color.grey;

            /// <summary>
            /// The Range attributes below only bound the Inspector sliders; values assigned from
            /// code are not clamped.
            /// </summary>
            [Header("Grass Details...")]

            [Tooltip("Set amount Grass is affected by the wind (from 0 to 10).")]
            [Range(0, 10)]
            public float BendFactor = .1f;

            [Tooltip("Set amount Grass is spread out over terrain (from 0 to 10).")]
            [Range(0, 10)]
            public float NoiseSpread = .1f;

            [Header("Randomization...")]

            [Tooltip("Set the percent chance Grass will be placeed (0% to 100%.")]
            [Range(0, 100)]
            public float Threshold = 25f;

            [Tooltip("Use Perlin Noise to determin Grass Threshold placement vs. constant Threshold percentage.")]
            public bool UsePerlinNoise = true;

            [Tooltip("Set Perlin Noise scaling factor.")]
            [Range(1, 10000)]
            public float PerlinScale = 1;

            [Tooltip("Set the density of the Grass objects to be placed (0 to 8).")]
            [Range(0, 8)]
            public float GrassDensity = 4f;
        }

        /// <summary>
        /// Two lists of the same entry type, one for grass textures and one for terrain textures;
        /// Plant is a per-entry on/off flag.
        /// </summary>
        [System.Serializable]
        public class GrassDetail
        {
            [System.Serializable]
            public class ArrayDetail
            {
                [Tooltip("Name of Grass prototype.")]
                public string name;

                [Tooltip("Grass Texture.")]
                public Texture2D Texture;

                [Tooltip("Do you want to plant this Grass?")]
                public bool Plant;

                [Tooltip("The minimum scale values fo the Grass.")]
                public Vector2 ScaleMin = new Vector2(0.5f, 0.5f);

                [Tooltip("The maximum scale values fo the Grass.")]
                public Vector2 ScaleMax = new Vector2(1.5f, 1.5f);
            }

            [Tooltip("Details for the Grasses to be planted")]
            public ArrayDetail[] GrassesToPlant;
            [Tooltip("Details for the Terrain Textures to be planted")]
            public ArrayDetail[] TexturesToPlant;
        }

        /// <summary>
        /// The nested classes are Serializable, so Unity shows them as foldouts and saves their
        /// values with the component.
        /// </summary>
        [Tooltip("Base settings for all Grass prototypes.")]
        public Grass_Setup GrassSetup;

        [Tooltip("Randomizarion settings for the Grass placement processes")]
        public GrassDetail GrassDetails;
    }
}
