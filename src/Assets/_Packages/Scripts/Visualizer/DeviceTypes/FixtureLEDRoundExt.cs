/*
 * Wraps a FixtureLEDRound built from the same prefab so it can serve as an ObjectComplex. Each
 * override copies its value onto the inner par and then calls the matching update.
 */
using UnityEngine;

// The LED par fed by the all-attribute frame
public class FixtureLEDRoundExt : ObjectComplex
{
    private FixtureLEDRound par;

    public FixtureLEDRoundExt(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity)
    {
        par = new FixtureLEDRound(prefab, vg, distance, intensity);
    }

    public override void UpdateColor1r()
    {
        // The copy must come first, because the inner par's update reads its own field.
        par.color1r = color1r;
        par.UpdateColor1r();
    }

    public override void UpdateColor1g()
    {
        par.color1g = color1g;
        par.UpdateColor1g();
    }

    public override void UpdateColor1b()
    {
        par.color1b = color1b;
        par.UpdateColor1b();
    }

    public override void UpdateOpeningAngle()
    {
        par.openingAngle = openingAngle;
        par.UpdateOpeningAngle();
    }
}
