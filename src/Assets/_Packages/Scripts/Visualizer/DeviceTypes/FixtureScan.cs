/*
 * Drives a scanner model, where the pan and tilt channels move a mirror (Mirror) and its inner
 * part (DummyMirror) rather than a body and head. Colour is kept in a private Color field rather
 * than in a material. The three colour updates, the wash update and the face-count update all call
 * UpdateColors. UpdateColors sets the enabled spot, splits the colour between the spots and the
 * wash light, and writes it to both the lights and the volumetric beams. The constructor finds the
 * parts by fixed hierarchy paths and starts the fixture black.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FixtureScan : ObjectComplex
{
    private Transform head;
    private Transform pan;
    List<Transform> gobos = new List<Transform>();
    private float lastPanRotate = 0;
    private float lastTiltRotate = 0;

    private Transform prisma4;
    private float lastPrismaRotate = 0;
    private float lastGoboRotate = 0;

    /// <summary>
    /// Index 0 is the Prisma1 spot and indices 1 to 4 are the Prisma4 spots. UpdateColors relies on
    /// this order, and vls follows it.
    /// </summary>
    private List<Light> light = new List<Light>();
    private Light washLight;
    private VLB.VolumetricLightBeam vlswash;
    private VisualizerGlobals visGlobals;
    private List<VLB.VolumetricLightBeam> vls = new List<VLB.VolumetricLightBeam>();
	/// <summary>
	/// Current RGB from the three colour channels, set one channel at a time.
	/// </summary>
	private Color color;

	public FixtureScan(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity)
    {
        Transform subModels = prefab.GetComponentInChildren<Transform>();
        visGlobals = vg;

        pan = subModels.Find("Mirror");
        head = pan.GetComponentInChildren<Transform>().Find("DummyMirror");

        prisma4 = head.GetComponentInChildren<Transform>().Find("Prisma4");

        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma1/Spot"));
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot1"));
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot2"));
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot3"));
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot4"));


        washLight = subModels.Find("Mirror/DummyMirror/Wash").GetComponent<Light>();
        vg.StandarizeSpot(washLight, distance, intensity);
        // The wash beam is found under the wash light's object, as the spot beams are below.
        vlswash = washLight.GetComponentInChildren<VLB.VolumetricLightBeam>();

		light.Add(subModels.Find("Mirror/DummyMirror/Prisma1/Spot").GetComponent<Light>());
        light.Add(subModels.Find("Mirror/DummyMirror/Prisma4/Spot1").GetComponent<Light>());
        light.Add(subModels.Find("Mirror/DummyMirror/Prisma4/Spot2").GetComponent<Light>());
        light.Add(subModels.Find("Mirror/DummyMirror/Prisma4/Spot3").GetComponent<Light>());
        light.Add(subModels.Find("Mirror/DummyMirror/Prisma4/Spot4").GetComponent<Light>());

		vls.Add(subModels.Find("Mirror/DummyMirror/Prisma1/Spot").GetComponent<Light>().GetComponentInChildren<VLB.VolumetricLightBeam>());
		vls.Add(subModels.Find("Mirror/DummyMirror/Prisma4/Spot1").GetComponent<Light>().GetComponentInChildren<VLB.VolumetricLightBeam>());
		vls.Add(subModels.Find("Mirror/DummyMirror/Prisma4/Spot2").GetComponent<Light>().GetComponentInChildren<VLB.VolumetricLightBeam>());
		vls.Add(subModels.Find("Mirror/DummyMirror/Prisma4/Spot3").GetComponent<Light>().GetComponentInChildren<VLB.VolumetricLightBeam>());
		vls.Add(subModels.Find("Mirror/DummyMirror/Prisma4/Spot4").GetComponent<Light>().GetComponentInChildren<VLB.VolumetricLightBeam>());

		int i = 0;
        foreach (Light l in light)
        {
            vg.StandarizeSpot(l, distance, intensity, i > 0);
            i++;
        }

		foreach (VLB.VolumetricLightBeam l in vls)
		{
			// Beams keep their own colour, so UpdateColors writes it to each beam as well as to
			// its light.
			l.colorFromLight = false;
		}

		vlswash.colorFromLight = false;


		// Zeroes the channels and runs them through, so the lights and beams start black and the
		// enabled set matches the face count.
		color1r = 0;
		color1g = 0;
		color1b = 0;

		UpdateColor1r();
		UpdateColor1g();
		UpdateColor1b();
	}


	public override void UpdatePanAngle()
	{
		// The value is negated and shifted by 180 before the delta. Because lastPanRotate starts
		// at 0, a first update with panAngle 0 gives rotate -180 and turns the mirror 180 degrees
		// about X.
		float rotate = -(panAngle / 10f) - 180f;
		float diff = lastPanRotate - rotate;

		pan.Rotate(diff, 0, 0);

		lastPanRotate = rotate;
	}

	public override void UpdateTiltAngle()
	{
		// Tilt is shifted by 180 without negation and turns about Z. tiltAngle 900 gives rotate
		// -90, so the first diff from rest is 90.
		float rotate = (tiltAngle / 10f) - 180f;
		float diff = lastTiltRotate - rotate;

		head.Rotate(0, 0, diff);

		lastTiltRotate = rotate;
	}

	public override void UpdateColor1r()
    {
        color.r = color1r / 255f;

        UpdateColors();
    }

    public override void UpdateColor1g()
    {
        color.g = color1g / 255f;

        UpdateColors();
    }

    public override void UpdateColor1b()
    {
        color.b = color1b / 255f;

        UpdateColors();
    }

	private void UpdateColors()
	{
        // With more than one face, the four Prisma4 spots light up; otherwise only the Prisma1
        // spot does.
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

        Color lightColor = color;
        // The spots get (255 - wash)/255 of the colour and the wash light gets wash/255. Wash 0
        // leaves the wash light black, and wash 255 leaves the spots black.
        int washBias = 255 - wash;
        lightColor.r *= (washBias / 255f);
        lightColor.g *= (washBias / 255f);
        lightColor.b *= (washBias / 255f);

		Color white = color;
        white.r *= wash / 255f;
        white.g *= wash / 255f;
        white.b *= wash / 255f;

        foreach (Light l in light)
        {
            l.color = lightColor;
        }
		foreach (VLB.VolumetricLightBeam v in vls)
		{
			// Only RGB is copied, so each beam keeps its own alpha.
			v.color.r = lightColor.r;
			v.color.g = lightColor.g;
			v.color.b = lightColor.b;
		}

		washLight.color = white;

		vlswash.color.r = white.r;
		vlswash.color.g = white.g;
		vlswash.color.b = white.b;
	}
	public override void UpdateWash()
	{
		UpdateColors();
	}

    public override void UpdatePrismaRotateAngle()
    {
        // The prism angle is used unscaled, in the relative-rotation scheme.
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
			// An id past the end of the cookie list clears the cookie. Beam cones are not changed
			// here.
			if (goboId < visGlobals.cookies.Count)
			{
				l.cookie = visGlobals.cookies[goboId];
			}
			else
			{
				l.cookie = null;
			}
		}
	}

	public override void UpdateOpeningAngle()
	{
        // The wash light is 10 degrees wider than the spots: openingAngle 300 gives 30 for the
        // spots and 40 for the wash.
        washLight.spotAngle = openingAngle / 10f + 10;
        foreach (Light l in light)
        {
            l.spotAngle = openingAngle / 10f;
        }
    }
}
