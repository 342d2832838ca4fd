/*
 * Shared render path for every map type. RenderToTexture2D creates a render target the same size
 * as the height map. RenderToRenderTexture lets the subclass fill the shared material, blits the
 * height map through the pass from GetID, and may then blur or sharpen the result. The pixels are
 * then read back into a new Texture2D. Init refuses disabled maps and null input, and creates the
 * material from the hidden shader when needed.
 */
using System;
using UnityEngine;

namespace VacuumShaders.uNormal
{
    [Serializable]
	public abstract class uNormal_Base
	{
        private static string shaderName = "Hidden/VacuumShaders/uNormal";
        
        /// <summary>
        /// Static, so every map instance reuses and overwrites this one material. SetupMaterial
        /// must therefore run before each blit.
        /// </summary>
        private static Material material;

        public bool enable = true;
        [Range(-1f, 1f)]
        public float sharpnessAndBlur;
        //---------------------------------------------------------

        public abstract void SetupMaterial(Material _material, Texture _heightmap);
		public abstract int GetID();
        //---------------------------------------------------------

        public Texture2D RenderToTexture2D(Texture _heightmap)
        {
            // A disabled map or a missing shader renders nothing, so there is nothing to read back.
            if (_heightmap == null || Init(_heightmap) == false) return null;

            RenderTexture renderTexture = new RenderTexture(_heightmap.width, _heightmap.height, 16);
            renderTexture.Create();
            renderTexture.DiscardContents();

            RenderToRenderTexture(_heightmap, renderTexture);

            if(renderTexture != null)
            {
                Texture2D result = null;
                uNormal_RenderTextureToTexture2D.ToTexture2D(renderTexture, ref result);

                result.name = "uNormal_" + _heightmap.name;

                // The intermediate target is destroyed once its pixels are copied, and only the
                // Texture2D is returned.
                UnityEngine.Object.DestroyImmediate(renderTexture);
                renderTexture = null;
                
                return result;
            }
            return null;
        }
        public void RenderToRenderTexture(Texture _heightmap, RenderTexture _dstTexture)
        {
            if (Init(_heightmap) == false) return;

            if(_dstTexture == null)
            {
                Debug.LogWarning("uNormal: '_dstTexture' is not initialized \n");
                return;
            }
                
            SetupMaterial(material, _heightmap);

            // The active target is saved here and restored at the end, so the caller's active
            // render target is unchanged.
            RenderTexture temp = RenderTexture.active;
            RenderTexture.active = _dstTexture;

            Graphics.Blit(_heightmap, _dstTexture, material, GetID());


            // Zero skips the extra filter. Positive values blur and negative values sharpen in
            // uNormal_Blur.
            if (sharpnessAndBlur != 0)
            {
                uNormal_Blur.Apply(ref _dstTexture, sharpnessAndBlur);
            }

            RenderTexture.active = temp;
        }

        //---------------------------------------------------------
        bool Init(Texture _heightMap)
        {
            if (enable == false || _heightMap == null) return false;

            // Shader.Find runs only when the cached material is missing or no longer uses the
            // named shader.
            if (material == null || material.shader == null || material.shader.name != shaderName)
            {
                Shader _toolsShader = Shader.Find(shaderName);

                if (_toolsShader == null)
                {
                    Debug.LogError("uNormal: Shader does not exist - '" + shaderName + "'");
                    return false;
                }
                material = new Material(_toolsShader);
            }

            return true;
        }
        //---------------------------------------------------------

        public virtual void Reset()
        {
            enable = true;
            sharpnessAndBlur = 0;
        }
    }
}
