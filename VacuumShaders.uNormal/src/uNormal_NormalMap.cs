/*
 * Sets up shader pass 0 to derive a normal map from the height map. Sign, flip and step settings
 * are folded into one step vector, whose z holds a strength factor.
 */
using System;
using UnityEngine;

namespace VacuumShaders.uNormal
{
    [Serializable]
    public class uNormal_NormalMap : uNormal_Base
    {
        [Range(0.01f, 10f)]
        public float strength = 1;
        [Range(1, 10)]
        public int step = 3;

        [Range(0f, 1f)]
        public float level = 0.7f;

        public bool invertSource;
        public bool flipHorizontal;
        public bool flipVertical; 

		public override void SetupMaterial(Material _material, Texture _heightmap)
        {
            _material.SetTexture ("_V_UN_HeightMap", _heightmap);
			// Texel offset for sampling neighbours, or zero when there is no height map.
			_material.SetVector ("_V_UN_Offset", _heightmap == null ? Vector2.zero : new Vector2 (1f / _heightmap.width, 1f / _heightmap.height));


            Vector3 step = Vector3.one;
            // Base sign is -255, or +255 for an inverted source. X is then negated unless
            // flipHorizontal is set, and Y is negated when flipVertical is set.
            step *= (invertSource ? 1 : -1) * 255;

            if (flipHorizontal == false)
                step.x *= -1;

            if (flipVertical == true)
                step.y *= -1;

            step *= this.step;

            // Z replaces the scaled value. Level 0.5 gives exponent 7, so 1 + 128 = 129, and
            // strength 2 halves that to 64.5.
            step.z = 1f / strength * (1f + Mathf.Pow(2, Mathf.Lerp(4, 10, level)));
            _material.SetVector("_V_UN_Step", step);
		}
		
		public override int GetID()
        {
			return 0;
		}

        public override void Reset()
        {
            base.Reset();

            step = 3;
            strength = 1;
            level = 0.7f;

            invertSource = false;
            flipHorizontal = false;
            flipVertical = false;
        }
    }

}
