/*
 * Filters a rendered map in place. Positive amounts blur it by passing it back and forth between
 * two temporary targets through shader passes 3 and 4. Negative amounts sharpen it with pass 5. It
 * uses the same hidden shader as uNormal_Base but keeps its own lazily created material. The
 * result is written back into the texture passed by reference, and the temporaries are released
 * before returning.
 */
using UnityEngine;

namespace VacuumShaders.uNormal
{
    public static class uNormal_Blur
    {
        private static string shaderName = "Hidden/VacuumShaders/uNormal";
        private static Material material = null;

        //--------------------------------------------------------------
        //--------------------------------------------------------------

        public static void Apply(ref RenderTexture _texture, float _sharpnessAndBlur)
        {
            // Zero means no filter; a missing shader also skips it.
            if (_sharpnessAndBlur == 0 || Init(_texture) == false) return;

            // Out-of-range amounts are limited, so 3 acts as 1 and -2 as -1.
            _sharpnessAndBlur = Mathf.Clamp(_sharpnessAndBlur, -1, 1);

            //BLUR-----
            if (_sharpnessAndBlur > 0)
            {
                // Amount maps to iteration count: 0.5 gives 16 and 1 gives 32. An amount of 0.02
                // truncates to 0, which Blur raises to 1.
                Blur(ref _texture, (int)(_sharpnessAndBlur * 32));
            }
            else 
            //SHARPEN--
            if (_sharpnessAndBlur < 0)
            {          
                // Sharpen strength is the negated amount times 5, so -1 gives 5 and -0.4 gives 2.
                Sharpen(ref _texture, _sharpnessAndBlur * -5);
            }
        }
        //--------------------------------------------------------------
        //--------------------------------------------------------------

        static bool Init(RenderTexture _texutre)
        {
            if (_texutre == null)
            {
                Debug.LogWarning("uNormal_Blur: _texutre == null");
                return false;
            }

            if (material == null || material.shader == null || material.shader.name != shaderName)
            {
                Shader _toolsShader = Shader.Find(shaderName);

                if (_toolsShader == null)
                {
                    Debug.LogWarning("uNormal_Blur: Shader missing: " + shaderName);
                    material = null;
                    return false;
                }
                else
                {
                    material = new Material(_toolsShader);
                    material.shaderKeywords = new string[] { string.Empty };
                } 
            }
            return true;           
        }
        //--------------------------------------------------------------
        
        static void Blur(ref RenderTexture _texture, int _iterationCount)
        {
            // Always between 1 and 32 passes, whatever the caller asks for.
            int _iterations = Mathf.Clamp(_iterationCount, 1, 32);

            int _width = _texture.width;
            int _height = _texture.height;
            // Temporaries are at least 4x4. For a smaller source, the final Blit scales the result
            // back to the source size.
            if (_width < 4) _width = 4;
            if (_height < 4) _height = 4;

            RenderTexture _texture1 = RenderTexture.GetTemporary(_width, _height);
            RenderTexture _texture2 = RenderTexture.GetTemporary(_width, _height);

            _texture1.DiscardContents();
            Graphics.Blit(_texture, _texture1);

            // Each iteration runs pass 3 into _texture2 and then pass 4 back into _texture1, so
            // the finished blur always ends in _texture1.
            for (int i = 0; i < _iterations; i++)
            {
                _texture2.DiscardContents();
                Graphics.Blit(_texture1, _texture2, material, 3);

                _texture1.DiscardContents();
                Graphics.Blit(_texture2, _texture1, material, 4);
            }

            _texture.DiscardContents();
            Graphics.Blit(_texture1, _texture);

            RenderTexture.ReleaseTemporary(_texture1);
            RenderTexture.ReleaseTemporary(_texture2);
        }


        //--------------------------------------------------------------
        
        static void Sharpen(ref RenderTexture _texture, float _sharpenStrength)
        {
            // Clamped to the range 0 to 32, though Apply passes at most 5.
            material.SetFloat("_V_UN_Sharpen_Strength", Mathf.Clamp(_sharpenStrength, 0, 32));
            // Texel size, so the shader can step to neighbouring pixels. A 512x256 map gives
            // (1/512, 1/256).
            material.SetVector("_MainTex_Dimension", new Vector2(1.0f / _texture.width, 1.0f / _texture.height));

            RenderTexture _texture1 = RenderTexture.GetTemporary(_texture.width, _texture.height);

            _texture1.DiscardContents();
            // Copying first lets pass 5 read an unchanged snapshot while it overwrites the
            // original.
            Graphics.Blit(_texture, _texture1);

            _texture.DiscardContents();
            Graphics.Blit(_texture1, _texture, material, 5);

            RenderTexture.ReleaseTemporary(_texture1);
        }
    }
}
