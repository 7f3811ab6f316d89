/*
 * Builds a tiltable bar with cols × rows heads set in a single row along X. Each head is an empty
 * holder under Body/Headbase that carries a cylinder lens and a spot light with a volumetric beam.
 * The base and LED top are stretched, and the two end pieces moved, to fit the head count.
 * UpdateData colours each lens and its light from three bytes of the inherited data buffer, scaled
 * by the dimmer. UpdateTiltAngle turns the whole head base.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FixtureRibalta : ObjectMatrix
{
    private VisualizerGlobals vg;
    private int colCount;
    private int rowCount;

    private float lastTiltRotate = 0;

    private List<MeshRenderer> cylinders = new List<MeshRenderer>();
    private Transform head;
    private List<Light> lights = new List<Light>();

    public FixtureRibalta(GameObject prefab, VisualizerGlobals vg, int cols, int rows, bool invertHorizontal, bool invertVertical, int openingAngle, byte distance, byte intensity)
    {
        Transform subModels = prefab.GetComponentInChildren<Transform>();

		Transform sideL = subModels.Find("Body/Base");
		Transform sideR = subModels.Find("Body/Cube1");
		Transform sideV = subModels.Find("Body/Cube2");
		Transform ledTop = subModels.Find("Body/Headbase/Head");
		head = subModels.Find("Body/Headbase");

		colCount = cols;
		rowCount = rows;

        // Rows and columns only set the count; the heads are laid out 0.15 apart in one line.
        int head_count = colCount * rowCount;

		Array.Resize(ref data, (cols * rows) * 3);

		Vector3 s = sideL.localScale;
		// Stretched to 0.15 per head, so 4 heads give 0.6.
		s.x = head_count * 0.15f;
        sideL.localScale = s;

		s = ledTop.localScale;
        s.x = head_count * 0.15f;
		ledTop.localScale = s;

        for (int i=0;i< head_count; i++)
        {
            GameObject billboard = new GameObject();
            billboard.transform.parent = head;

			GameObject cylinder = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
			cylinder.transform.parent = billboard.transform;
			cylinder.transform.localScale = new Vector3(0.1f, 0.03f, 0.1f);
			cylinder.transform.localPosition = new Vector3(0, -0.06f, 0);

			GameObject ribLight = new GameObject() { transform = { parent = billboard.transform } };
			Light light = ribLight.AddComponent<Light>();
			light.type = LightType.Spot;
            VLB.VolumetricLightBeam vl = ribLight.AddComponent<VLB.VolumetricLightBeam>();

			vg.StandarizeSpot(light, distance, intensity);
			light.spotAngle = openingAngle / 10f;

			
			// Turns the light's forward axis to point down the holder's -Y, below the lens.
			ribLight.transform.Rotate(90, 0, 0);

            MeshRenderer sRenderer = cylinder.GetComponent<MeshRenderer>();
            sRenderer.materials = vg.emiterMaterialArray;

            cylinders.Add(sRenderer);
            lights.Add(light);

			// Centres the row. With 4 heads the offset is 0.225, so head 0 sits at x 0.225 and
			// head 3 at -0.225.
			billboard.transform.localPosition = new Vector3(-((i * 0.15f) - ((head_count * 0.15f / 2) - 0.15f / 2)), 0.01f, 0);
        }

		Vector3 pos = sideR.localPosition;
		// The end pieces sit 0.05 beyond half the bar length, which is ±0.35 for 4 heads.
		pos.x = -((head_count * 0.15f / 2) + 0.05f);
		sideR.localPosition = pos;

		pos = sideV.localPosition;
		pos.x = (head_count * 0.15f / 2) + 0.05f;
		sideV.localPosition = pos;
	}

	public override void UpdateData(int position)
	{
		for (int i = position; i < position + 450; i++)
		{
			if (i < cylinders.Count)
			{
				int start = i * 3;
				// Each channel is also scaled by the dimmer: data 255 with dimmerValue 128 gives
				// about 0.5. The light and the lens share the result.
				Color c = new Color(data[start + 0] / 255f * (dimmerValue / 255f), data[start + 1] / 255f * (dimmerValue / 255f), data[start + 2] / 255f * (dimmerValue / 255f));
				cylinders[i].material.color = c;

				lights[i].color = c;
			}
		}
	}

	public override void UpdateTiltAngle()
	{
		// Rotating the head base tilts every head, because all the holders are its children. The
		// delta scheme matches the other fixtures.
		float rotate = -(tiltAngle / 10f);
		float diff = lastTiltRotate - rotate;

		head.Rotate(diff, 0, 0);

		lastTiltRotate = rotate;
	}
}
