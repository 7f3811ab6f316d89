/*
 * Drives an LED par whose prefab holds a Lens mesh and a Spot light. Each colour channel setter
 * reads the lens's current colour, replaces its one channel and writes the result to both the lens
 * and the spot. The lens material therefore holds the other two channels between calls, and the
 * lens and the light always end up the same colour.
 */
using UnityEngine;

public class FixtureLEDRound : ObjectSimple
{
    private MeshRenderer lens;
    private Light spot;

    public FixtureLEDRound(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity)
    {
        Transform subModels = prefab.GetComponentInChildren<Transform>();

        // The prefab needs children named Lens and Spot directly under its root.
        lens = subModels.Find("Lens").GetComponent<MeshRenderer>();
        lens.materials = vg.emiterMaterialArray;

        spot = subModels.Find("Spot").GetComponent<Light>();
        vg.StandarizeSpot(spot, distance, intensity);

        color1r = 0;
        color1g = 0;
        color1b = 0;

        // All three channels are written, so the emitter material's own colour is overwritten and
        // the lens and the spot both start black.
        UpdateColor1r();
        UpdateColor1g();
        UpdateColor1b();
    }

    public override void UpdateColor1r()
    {
        // Example: lens at (1, 0, 0) and color1g 128 gives (1, 0.502, 0) on both the lens and the
        // spot.
        Color c = lens.material.color;
        c.r = color1r / 255f;
        UpdateColors(c);
    }

    public override void UpdateColor1g()
    {
        Color c = lens.material.color;
        c.g = color1g / 255f;
        UpdateColors(c);
    }

    public override void UpdateColor1b()
    {
        Color c = lens.material.color;
        c.b = color1b / 255f;
        UpdateColors(c);
    }

    private void UpdateColors(Color c)
    {
        lens.material.color = c;
        spot.color = c;
    }

    public override void UpdateOpeningAngle()
    {
        spot.spotAngle = openingAngle / 10f;
    }
}
