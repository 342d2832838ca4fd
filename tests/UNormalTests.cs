/*
 * Checks the uNormal map generators against the stub renderer, where each Blit only copies pixels
 * and records its pass and material values. The tests therefore assert the pass order and the
 * vectors sent to the shader, along with ToTexture2D's readback, the Reset defaults and the null
 * and disabled cases. The constructor clears the engine host's shared records, and the assembly
 * runs its tests one at a time.
 */
using System.Linq;
using UnityEngine;
using VacuumShaders.uNormal;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UNormalTests
{
    /// <summary>
    /// The map is 16 × 8 with one grey texel at (3, 2), so a copy can be traced through the blits.
    /// </summary>
    readonly Texture2D heightMap = new Texture2D(16, 8) { name = "Height" };

    public UNormalTests()
    {
        EngineHost.Reset();
        heightMap.SetPixel(3, 2, new Color(0.8f, 0.8f, 0.8f));
    }

    /// <summary>
    /// Throws if that blit recorded no such value or if the value is not a Vector4.
    /// </summary>
    static Vector4 Value(int blit, string name) => (Vector4)EngineHost.Blits[blit].Values[name];
    static int[] Passes() => EngineHost.Blits.Select(b => b.Pass).ToArray();

    [Fact]
    public void NormalMapStepFollowsStrengthStepLevelAndSwitches()
    {
        var map = new uNormal_NormalMap();
        Texture2D result = map.RenderToTexture2D(heightMap);
        Assert.Equal("uNormal_Height", result.name);
        Assert.Equal((16, 8), (result.width, result.height));
        // The stub blit copies pixels, so pass 0 leaves the source texel as it was.
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f), result.GetPixel(3, 2));
        Assert.Equal(0, EngineHost.Blits[0].Pass);
        // The defaults (strength 1, step 3, level 0.7, per the Reset test) give this vector;
        // strength 2, step 2 and level 0 give the second one.
        Assert.Equal(new Vector4(765, -765, 1 + Mathf.Pow(2, 8.2f), 0), Value(0, "_V_UN_Step"));
        // The offset is one texel each way: 1/16 across and 1/8 up.
        Assert.Equal(new Vector4(1 / 16f, 1 / 8f, 0, 0), Value(0, "_V_UN_Offset"));

        map = new uNormal_NormalMap { strength = 2, step = 2, level = 0, invertSource = true, flipHorizontal = true, flipVertical = true };
        map.RenderToTexture2D(heightMap);
        Assert.Equal(new Vector4(510, -510, 8.5f, 0), Value(1, "_V_UN_Step"));
    }

    [Fact]
    public void SpecularMapPassesItsDataOnPassOne()
    {
        new uNormal_SpecularMap { strength = 0.3f, power = 2, mean = 0.4f, range = 0.6f, invertSource = true, offset = -0.5f }.RenderToTexture2D(heightMap);
        Assert.Equal(1, EngineHost.Blits[0].Pass);
        // Data1 carries strength, mean, range and 1 for invertSource; Data2 carries power and
        // offset.
        Assert.Equal(new Vector4(0.3f, 0.4f, 0.6f, 1), Value(0, "_V_UN_Data1"));
        Assert.Equal(new Vector4(2, -0.5f, 0, 0), Value(0, "_V_UN_Data2"));
    }

    [Fact]
    public void AmbientOcclusionMapInvertsStrengthOnPassTwo()
    {
        new uNormal_AmbientOcclusionMap { strength = 0.8f, power = 3, offset = 0.25f }.RenderToTexture2D(heightMap);
        Assert.Equal(2, EngineHost.Blits[0].Pass);
        // The value is 1 - 0.8.
        Assert.Equal(0.2f, Value(0, "_V_UN_Data1").x, 5);
        Assert.Equal(new Vector4(3, 0.25f, 0, 0), Value(0, "_V_UN_Data2"));
    }

    [Fact]
    public void BlurRunsPassesThreeAndFourSharpenRunsPassFive()
    {
        var target = new RenderTexture(16, 8, 0);
        new uNormal_NormalMap { sharpnessAndBlur = 0.1f }.RenderToRenderTexture(heightMap, target);
        // This blur setting runs one pass 0, then three pairs of passes 3 and 4.
        Assert.Equal(new[] { 0, 3, 4, 3, 4, 3, 4 }, Passes());
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f), target.ToTexture(3, 2));

        EngineHost.Blits.Clear();
        new uNormal_NormalMap { sharpnessAndBlur = -0.4f }.RenderToRenderTexture(heightMap, target);
        // A negative setting sharpens in a single pass 5 instead.
        Assert.Equal(new[] { 0, 5 }, Passes());
        Assert.Equal(2f, EngineHost.Blits[1].Values["_V_UN_Sharpen_Strength"]);
        Assert.Equal(new Vector4(1 / 16f, 1 / 8f, 0, 0), Value(1, "_MainTex_Dimension"));
    }

    [Fact]
    public void ToTexture2DMakesResizesAndReusesTheTexture()
    {
        var source = new RenderTexture(4, 2, 0);
        // Nearest scaling from 16 × 8 to 4 × 2 takes each texel (x, y) from (4x, 4y).
        Graphics.Blit(heightMap, source);
        var active = new RenderTexture(1, 1, 0);
        RenderTexture.active = active;

        Texture2D made = null;
        source.ToTexture2D(ref made);
        Assert.Equal((4, 2), (made.width, made.height));
        // ToTexture2D puts back whatever target was active before the call.
        Assert.Same(active, RenderTexture.active);

        Texture2D kept = made;
        source.ToTexture2D(ref made);
        Assert.Same(kept, made);

        var large = new Texture2D(32, 32);
        source.ToTexture2D(ref large);
        Assert.Equal((4, 2), (large.width, large.height));
        // Texel (3, 1) came from (12, 4) of the height map.
        Assert.Equal(heightMap.GetPixel(12, 4), large.GetPixel(3, 1));
    }

    [Fact]
    public void ResetPutsEachMapBackToItsDefaults()
    {
        var normal = new uNormal_NormalMap { enable = false, sharpnessAndBlur = 1, strength = 5, step = 9, level = 0, invertSource = true, flipHorizontal = true, flipVertical = true };
        normal.Reset();
        Assert.Equal((true, 0f, 1f, 3, 0.7f, false, false, false),
            (normal.enable, normal.sharpnessAndBlur, normal.strength, normal.step, normal.level, normal.invertSource, normal.flipHorizontal, normal.flipVertical));

        var occlusion = new uNormal_AmbientOcclusionMap { strength = 0, power = 4, mean = 0, range = 0, invertSource = true, offset = 1, sharpnessAndBlur = 1 };
        occlusion.Reset();
        Assert.Equal((0.5f, 1f, 0.5f, 0.5f, false, 0f, 0f),
            (occlusion.strength, occlusion.power, occlusion.mean, occlusion.range, occlusion.invertSource, occlusion.offset, occlusion.sharpnessAndBlur));
    }

    [Fact]
    public void NullHeightMapDisabledMapAndMissingTargetRenderNothing()
    {
        Assert.Null(new uNormal_NormalMap().RenderToTexture2D(null));

        var target = new RenderTexture(16, 8, 0);
        new uNormal_SpecularMap { enable = false }.RenderToRenderTexture(heightMap, target);
        // A disabled map leaves the target at its default colour.
        Assert.Equal(default(Color), target.ToTexture(3, 2));
        Assert.Null(new uNormal_SpecularMap { enable = false }.RenderToTexture2D(heightMap));

        new uNormal_SpecularMap().RenderToRenderTexture(heightMap, null);
        Assert.Empty(EngineHost.Blits);
        // A null target logs this warning and records no blit.
        Assert.Contains("Warning: uNormal: '_dstTexture' is not initialized \n", EngineHost.Logs);
    }
}

static class RenderTextureReading
{
    /// <summary>
    /// Reads one texel of a render texture through a new Texture2D that ToTexture2D fills.
    /// </summary>
    public static Color ToTexture(this RenderTexture texture, int x, int y)
    {
        Texture2D copy = null;
        texture.ToTexture2D(ref copy);
        return copy.GetPixel(x, y);
    }
}
