/*
 * Builds the rectangular extended LED fixture wholly through FixtureLEDRoundExt, adding nothing.
 */
using UnityEngine;

public class FixtureLEDRectExt : FixtureLEDRoundExt
{
    public FixtureLEDRectExt(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity) : base(prefab, vg, distance, intensity)
    {
    }
}
