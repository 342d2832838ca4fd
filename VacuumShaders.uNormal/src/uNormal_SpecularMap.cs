/*
 * Sets up shader pass 1 to make a specular map from the height map. The settings are packed into
 * two shader vectors, and Reset restores the defaults.
 */
using System;
using UnityEngine;

namespace VacuumShaders.uNormal
{
	[Serializable]
	public class uNormal_SpecularMap : uNormal_Base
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
            // Unlike the ambient occlusion map, strength is passed unchanged. The fourth component
            // marks an inverted source.
            _material.SetVector("_V_UN_Data1", new Vector4(strength, mean, range, invertSource ? 1 : 0));
            // The unused z and w components are zero.
            _material.SetVector("_V_UN_Data2", new Vector4(power, offset, 0, 0));
		}
		
		public override int GetID()
		{
			return 1;
		}

        public override void Reset()
        {
            base.Reset();

			invertSource = false;

            strength = 0.5f;
            power = 1;
            offset = 0;
            mean = 0.5f;
            range = 0.5f;
        }
    }
}
