/*
 * Resolves named layers to indices in Init and builds two obstacle masks from them; every field
 * stays zero until Init runs. Both masks exclude the touchable, cassette and trigger layers. The
 * physical mask also excludes the visibility blocker, and the visual mask also excludes the
 * tentacle collider.
 */
using System.Linq;
using UnityEngine;

public static class Layers
{
    public static int Default;

    public static int NavPoints;
    public static int Touchables;
    public static int Cassette;
    public static int Triggers;
    public static int TentacleCollider;
    public static int UI;
		
    public static int VisibilityBlocker;

    public static int PhysicalObstaclesMask;
    public static int VisualObstaclesMask;

    public static void Init()
    {
        Default = LayerMask.NameToLayer("Default");

        NavPoints = LayerMask.NameToLayer("NavPoints");
        Touchables = LayerMask.NameToLayer("Touchables");
        Cassette = LayerMask.NameToLayer("Cassette");
        Triggers = LayerMask.NameToLayer("Triggers");
        TentacleCollider = LayerMask.NameToLayer("TentacleCollider");
        UI = LayerMask.NameToLayer("UI");

        VisibilityBlocker = LayerMask.NameToLayer("VisibilityBlocker");
						
		var layersBlockedTentacle = new[] {Touchables, Cassette, Triggers};
        // CreateMask sets one bit per layer and the complement keeps all other layers, e.g. layers
        // 8 to 11 give ~0xF00.
        PhysicalObstaclesMask = ~((int)(CreateMask(layersBlockedTentacle, VisibilityBlocker)));
        VisualObstaclesMask = ~((int)(CreateMask(layersBlockedTentacle, TentacleCollider)));
    }

    static LayerMask CreateMask(int[] baseLayers, params int[] extraLayers)
    {
        return CreateMask(baseLayers.Concat(extraLayers).ToArray());
    }
    
    public static LayerMask CreateMask(params int[] layerNums)
    {
        int mask = 0;

        foreach(var n in layerNums)
        {
            // Masking with 0x1F keeps the shift within 0 to 31; NameToLayer returns -1 for an
            // unknown name, which this turns into bit 31.
            mask |= (1 << (n & 0x1F));
        }

        return mask;
    }

    /// <summary>
    /// True only when every bit of bitMask is also set in mask; a zero bitMask always gives true.
    /// </summary>
    public static bool Contains(this LayerMask mask, int bitMask)
    {       
        return (bitMask & mask) == bitMask;
		}
}
