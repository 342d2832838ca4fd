/*
 * Builds a 16 × 16 height map by hand, runs it through the normal, specular and ambient occlusion
 * renderers and prints each result. It then tries a disabled renderer, a null input and Reset, and
 * renders into an 8 × 8 RenderTexture that is copied back with ToTexture2D. EngineHost.Blits is
 * cleared before each render, so each printed blit list belongs to that render alone.
 */
using System;
using UnityEngine;
using VacuumShaders.uNormal;

// Renders a small height map into normal, specular and ambient occlusion maps and prints what the
// stand-in renderer received for each.
static class Program
{
    static void Main()
    {
        // 16x16, flat at 0.2 with a raised square at 0.8 in the middle.
        var heightMap = new Texture2D(16, 16) { name = "RaisedSquare" };
        for (int y = 0; y < 16; y++)
            for (int x = 0; x < 16; x++)
            {
                // The condition picks x and y from 5 to 10, a 6 × 6 square. The printed pixel
                // (8,8) lies inside it; (0,0) and (15,15) lie outside.
                float h = x >= 5 && x < 11 && y >= 5 && y < 11 ? 0.8f : 0.2f;
                heightMap.SetPixel(x, y, new Color(h, h, h));
            }

        var normal = new uNormal_NormalMap { strength = 2f, sharpnessAndBlur = 0.1f };
        var specular = new uNormal_SpecularMap { invertSource = true, sharpnessAndBlur = -0.4f };
        var occlusion = new uNormal_AmbientOcclusionMap { strength = 0.8f };

        Show("normal map, blurred", normal, heightMap);
        Show("specular map, sharpened", specular, heightMap);
        Show("ambient occlusion map", occlusion, heightMap);

        occlusion.enable = false;
        Console.WriteLine("disabled ambient occlusion map gives " + (occlusion.RenderToTexture2D(heightMap) == null ? "null" : "a texture"));

        Console.WriteLine("null height map gives " + (normal.RenderToTexture2D(null) == null ? "null" : "a texture"));

        normal.Reset();
        Console.WriteLine($"normal map after Reset: strength {normal.strength}, step {normal.step}, level {normal.level}, sharpnessAndBlur {normal.sharpnessAndBlur}");

        // Into a render texture of another size, then copied out three ways.
        var target = new RenderTexture(8, 8, 0);
        EngineHost.Blits.Clear();
        normal.RenderToRenderTexture(heightMap, target);
        // Blits[0] needs the render to have recorded a blit; an empty list throws here.
        Console.WriteLine($"RenderToRenderTexture 8x8: {EngineHost.Blits[0]}");
        Texture2D copy = null;
        target.ToTexture2D(ref copy);
        Texture2D first = copy;
        // The second call passes back the texture the first call made, and larger passes a 32 × 32
        // one, so the print shows how an existing texture of each size is treated.
        target.ToTexture2D(ref copy);
        var larger = new Texture2D(32, 32);
        target.ToTexture2D(ref larger);
        Console.WriteLine($"ToTexture2D: new {first.width}x{first.height}, reused {ReferenceEquals(first, copy)}, 32x32 resized to {larger.width}x{larger.height}, pixel (4,4) {larger.GetPixel(4, 4)}");
    }

    static void Show(string title, uNormal_Base map, Texture heightMap)
    {
        EngineHost.Blits.Clear();
        Texture2D result = map.RenderToTexture2D(heightMap);
        Console.WriteLine($"== {title}: {result.name} {result.width}x{result.height}");
        foreach (var blit in EngineHost.Blits)
            Console.WriteLine("   " + blit);
        Console.WriteLine($"   pixels (0,0) {result.GetPixel(0, 0)}  (8,8) {result.GetPixel(8, 8)}  (15,15) {result.GetPixel(15, 15)}");
    }
}
