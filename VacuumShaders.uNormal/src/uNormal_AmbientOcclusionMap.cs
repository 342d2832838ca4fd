/*
 * Sets up the shared uNormal shader to turn a height map into an ambient occlusion map. It packs
 * the settings into two shader vectors, selects shader pass 2, and Reset restores the defaults.
 */
using System;
using UnityEngine;

namespace VacuumShaders.uNormal
{
	[Serializable]
	public class uNormal_AmbientOcclusionMap : uNormal_Base
	{
        [Range(0.0f, 1.0f)]
		public float strength = 0.5f;
        [Range(0f, 4f)]
        public float power = 1;

        [Range(0.0f, 1.0f)]
        public float mean = 0.5f;
        [Range(0.0f, 1.0f)]
        public float range = 0.5f;

		public bool invertSource;
        [Range(-1f, 1f)]
        public float offset;
		
		public override void SetupMaterial(Material _material, Texture _heightmap)
        {
			_material.SetTexture ("_V_UN_HeightMap", _heightmap);
            // Strength is sent inverted, so strength 1 gives 0 and strength 0.2 gives 0.8. The
            // last component is 1 when the source is inverted.
            _material.SetVector("_V_UN_Data1", new Vector4(1 - strength, mean, range, invertSource ? 1 : 0));
            // The Vector2 widens to a Vector4 with z and w set to zero.
            _material.SetVector("_V_UN_Data2", new Vector2(power, offset));
		}
		
		public override int GetID()
        {
			return 2;
		}

        public override void Reset()
        {
            base.Reset();

            strength = 0.5f;
            power = 1;
            offset = 0;
            mean = 0.5f;
            range = 0.5f;
			invertSource = false;
            sharpnessAndBlur = 0;
        }
    }    
}
