/*
 * Drives a moving-head fixture model from channel values inherited from ObjectComplex. Each Update
 * override reads one inherited value and applies it to the prefab's pan and head transforms, its
 * five spot lights and their volumetric beams, a wash light and a colour cylinder. The constructor
 * finds every part by a fixed hierarchy path, so the prefab must contain those exact child paths.
 * The cylinder material's colour holds the current RGB state. The three colour updates, the wash
 * update and the face-count update all call UpdateColors, which rebuilds every light colour and
 * the set of enabled lights from that state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FixtureMovingHead : ObjectComplex
{
    private Transform head;
    private Transform pan;
    /// <summary>
    /// Transforms of the five spots, in the same order as light and vls; gobo rotation spins all of
    /// them together.
    /// </summary>
    List<Transform> gobos = new List<Transform>();
    /// <summary>
    /// Last angle applied to each joint. Transform.Rotate is relative, so each update rotates only
    /// by the difference from the stored value.
    /// </summary>
    private float lastPanRotate = 0;
    private float lastTiltRotate = 0;

    private Transform prisma4;
    private float lastPrismaRotate = 0;
    private float lastGoboRotate = 0;

    /// <summary>
    /// Index 0 is the single Prisma1 spot and indices 1 to 4 are the Prisma4 spots. UpdateColors
    /// relies on this order.
    /// </summary>
    private List<Light> light = new List<Light>();
    private Light washLight;
    private MeshRenderer cylColor;
    private VisualizerGlobals visGlobals;
    /// <summary>
    /// Volumetric beams, matching light index for index.
    /// </summary>
    private List<VLB.VolumetricLightBeam> vls = new List<VLB.VolumetricLightBeam>();

    public FixtureMovingHead(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity)
    {
        Transform subModels = prefab.GetComponentInChildren<Transform>();
        visGlobals = vg;

        // Later writes go through renderer.material, which in Unity gives this renderer its own
        // material copy, so colour changes stay with this fixture.
        cylColor = subModels.Find("Body/Pan/Head/CylinderColor").GetComponent<MeshRenderer>();
        cylColor.materials = vg.emiterMaterialArray;

        pan = subModels.Find("Body/Pan");
        head = pan.GetComponentInChildren<Transform>().Find("Head");

        prisma4 = head.GetComponentInChildren<Transform>().Find("Prisma4");

        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma1/Spot"));
		gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot1"));
		gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot2"));
		gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot3"));
		gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot4"));

        washLight = subModels.Find("Body/Pan/Head/Wash").GetComponent<Light>();
        vg.StandarizeSpot(washLight, distance, intensity);

        light.Add(subModels.Find("Body/Pan/Head/Prisma1/Spot").GetComponent<Light>());
        light.Add(subModels.Find("Body/Pan/Head/Prisma4/Spot1").GetComponent<Light>());
        light.Add(subModels.Find("Body/Pan/Head/Prisma4/Spot2").GetComponent<Light>());
        light.Add(subModels.Find("Body/Pan/Head/Prisma4/Spot3").GetComponent<Light>());
        light.Add(subModels.Find("Body/Pan/Head/Prisma4/Spot4").GetComponent<Light>());

        vls.Add(subModels.Find("Body/Pan/Head/Prisma1/Spot").GetComponent<VLB.VolumetricLightBeam>());
        vls.Add(subModels.Find("Body/Pan/Head/Prisma4/Spot1").GetComponent<VLB.VolumetricLightBeam>());
        vls.Add(subModels.Find("Body/Pan/Head/Prisma4/Spot2").GetComponent<VLB.VolumetricLightBeam>());
        vls.Add(subModels.Find("Body/Pan/Head/Prisma4/Spot3").GetComponent<VLB.VolumetricLightBeam>());
        vls.Add(subModels.Find("Body/Pan/Head/Prisma4/Spot4").GetComponent<VLB.VolumetricLightBeam>());

        int i = 0;
        foreach (Light l in light)
        {
            // Only the first spot (Prisma1) passes false as the last argument; the four Prisma4
            // spots pass true.
            vg.StandarizeSpot(l, distance, intensity, i > 0);
            i++;
        }

        foreach(VLB.VolumetricLightBeam l in vls)
        {
            // Beam cones do not follow their lights, so UpdateGoboId sets their spotAngle
            // directly.
            l.spotAngleFromLight = false;
        }

        // Zeroes the channels and pushes them through, so the fixture starts black. This also runs
        // UpdateColors, which sets the enabled lights for the current face count.
        color1r = 0;
        color1g = 0;
        color1b = 0;

        UpdateColor1r();
        UpdateColor1g();
        UpdateColor1b();
    }


    public override void UpdatePanAngle()
    {
        // Only the change is applied. With lastPanRotate 0 and panAngle 900, rotate is 90 and diff
        // is -90; a later panAngle of 450 gives a diff of 45.
        float rotate = panAngle / 10f;
        float diff = lastPanRotate - rotate;

        pan.Rotate(0, diff, 0);

        lastPanRotate = rotate;
    }

    public override void UpdateTiltAngle()
    {
        // Uses the same delta scheme as pan, with the value negated. From rest, tiltAngle 300
        // gives rotate -30 and a diff of 30 about X.
        float rotate = -(tiltAngle / 10f);
        float diff = lastTiltRotate - rotate;

        head.Rotate(diff, 0, 0);

        lastTiltRotate = rotate;
    }

    public override void UpdateColor1r()
    {

        // The material holds the current colour, so only the red channel is replaced and the other
        // channels are kept.
        Color c = cylColor.material.color;
        c.r = color1r / 255f;
        cylColor.material.color = c;

        UpdateColors();
    }

    public override void UpdateColor1g()
    {
        Color c = cylColor.material.color;
        c.g = color1g / 255f;
        cylColor.material.color = c;

        UpdateColors();
    }

    public override void UpdateColor1b()
    {
        Color c = cylColor.material.color;
        c.b = color1b / 255f;
        cylColor.material.color = c;

        UpdateColors();
    }

	private void UpdateColors()
	{
        // When there is more than one prism face, the four Prisma4 spots light up; otherwise only
        // the Prisma1 spot and its beam are lit.
        bool faces = prismaFaceCount > 1;

        light[0].enabled = !faces;
        light[1].enabled = faces;
        light[2].enabled = faces;
        light[3].enabled = faces;
        light[4].enabled = faces;

        vls[0].enabled = !faces;
        vls[1].enabled = faces;
        vls[2].enabled = faces;
        vls[3].enabled = faces;
        vls[4].enabled = faces;

        Color lightColor = cylColor.material.color;
        // Wash splits the colour: the spots get (255 - wash)/255 of it and the wash light gets
        // wash/255. With wash 64 and red 1.0, the spots get about 0.75 red and the wash light
        // about 0.25.
        int washBias = 255 - wash;
        lightColor.r *= (washBias / 255f);
        lightColor.g *= (washBias / 255f);
        lightColor.b *= (washBias / 255f);

        Color white = cylColor.material.color;
        white.r *= wash / 255f;
        white.g *= wash / 255f;
        white.b *= wash / 255f;

        foreach (Light l in light)
        {
            l.color = lightColor;
        }

        washLight.color = white;
    }
	public override void UpdateWash()
	{
		UpdateColors();
	}

    public override void UpdatePrismaRotateAngle()
    {
        // The prism angle is used unscaled, in the same relative-rotation scheme as pan.
        float rotate = lastPrismaRotate - prismaRotateAngle;
        prisma4.Rotate(0, rotate, 0);

        lastPrismaRotate = prismaRotateAngle;
    }

	public override void UpdatePrismaFaceCount()
	{
        UpdateColors();
	}

	public override void UpdateGoboRotateAngle()
	{
        // All five spots spin by the same delta about their local Z axis.
        float rotate = lastGoboRotate - goboRotateAngle;

        foreach(Transform g in gobos)
        {
            g.Rotate(0, 0, rotate);
        }

        lastGoboRotate = goboRotateAngle;
    }

    public override void UpdateGoboId()
    {
        foreach (Light l in light)
        {
            // A gobo id past the end of the cookie list clears the cookie instead of indexing out
            // of range.
            if (goboId < visGlobals.cookies.Count)
            {
                l.cookie = visGlobals.cookies[goboId];
            }
            else
            {
                l.cookie = null;
            }
        }

        foreach (VLB.VolumetricLightBeam l in vls)
        {
            if (goboId < visGlobals.cookies.Count)
            {
                // The beam cone is the opening angle divided by 10 and scaled by this gobo's
                // goboFactor entry. An unknown gobo gets the opening angle plus 10, as the wash
                // light does.
                l.spotAngle = openingAngle / 10f * goboFactor[goboId];
            }
            else
            {
                l.spotAngle = openingAngle / 10f + 10;
            }
        }
    }

	public override void UpdateOpeningAngle()
	{
        // The wash light is 10 degrees wider than the spots: openingAngle 250 gives 25 for the
        // spots and 35 for the wash. Beam cones are not touched here; UpdateGoboId sets them.
        washLight.spotAngle = openingAngle / 10f + 10;
        foreach (Light l in light)
        {
            l.spotAngle = openingAngle / 10f;
        }
    }
}
