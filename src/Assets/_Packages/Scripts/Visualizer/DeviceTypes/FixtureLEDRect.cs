/*
 * Builds a rectangular LED fixture wholly through FixtureLEDRound's lens and spot logic.
 */
using UnityEngine;

public class FixtureLEDRect : FixtureLEDRound
{
    public FixtureLEDRect(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity) : base(prefab, vg, distance, intensity)
    {
    }
}
