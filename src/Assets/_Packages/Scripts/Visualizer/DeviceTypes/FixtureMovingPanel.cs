/*
 * Builds an LED panel that can pan and tilt. The constructor fills the HeadLEDs transform under
 * the tilt joint with a cols × rows grid of cube cells. It also sizes the inherited data buffer to
 * three bytes per cell, row by row. UpdateData copies RGB triples from that buffer into the cells'
 * materials. The pan and tilt overrides turn the Body/Pan and Head/Tilt transforms by relative
 * deltas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class FixtureMovingPanel : ObjectMatrix
{
	private List<MeshRenderer> planes = new List<MeshRenderer>();

	private Transform tilt;
	private Transform pan;
	private float lastPanRotate = 0;
	private float lastTiltRotate = 0;

	private VisualizerGlobals vg;
	private int colCount;
	private int rowCount;

	public FixtureMovingPanel(GameObject prefab, VisualizerGlobals vg, int cols, int rows, bool invertHorizontal, bool invertVertical)
    {
		Transform subModels = prefab.GetComponentInChildren<Transform>();
		pan = subModels.Find("Body/Pan");
		tilt = pan.GetComponentInChildren<Transform>().Find("Head/Tilt");

		Transform plane = tilt.GetComponentInChildren<Transform>().Find("HeadLEDs");

		// Three bytes per cell. The cell index is i*cols + j, matching the order in which cells
		// are added to planes.
		Array.Resize(ref data, (cols * rows) * 3);
		colCount = cols;
		rowCount = rows;
		float colWidth = 1 / (float)colCount;
		float rowWidth = 1 / (float)rowCount;
		// Centres the grid. With cols 4 and plane scale x 1, colWidth is 0.25 and horizontalOffset
		// is 0.375, so column 0 sits at x 0.375 and column 3 at -0.375. An inverted axis flips the
		// sign.
		float horizontalOffset = 0.5f - plane.localScale.x / colCount / 2;
		float verticalOffset = 0.5f - plane.localScale.y / rowCount / 2;

		int horz = 1;
		int vert = 1;
		if (invertHorizontal)
		{
			horz = -1;
		}
		if (invertVertical)
		{
			vert = -1;
		}

		for (int i = 0; i < rowCount; i++)
		{
			for (int j = 0; j < colCount; j++)
			{
				GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
				// The cell is parented before it is positioned, so its coordinates are local to
				// HeadLEDs.
				cube.transform.parent = plane;
				cube.transform.localPosition = new Vector3(-((j * colWidth) - horizontalOffset) * horz, -((i * rowWidth) - verticalOffset) * vert, 0);
				cube.transform.localScale = new Vector3(colWidth, rowWidth, 0.1f);

				MeshRenderer cubeRenderer = cube.GetComponent<MeshRenderer>();
				cubeRenderer.materials = vg.emiterMaterialArray;

				planes.Add(cubeRenderer);
			}
		}

		// Rescaling and rotating the plane after the cells exist carries every cell along with it.
		plane.localScale = new Vector3(0.1f, 0.45f, 0.45f);
		plane.Rotate(0, 90, -90);
		plane.localPosition = new Vector3(0,-0.05f,-0.1f);
	}


	public override void UpdateData(int position)
	{
		// Updates at most 450 cells starting at position and skips indices past the last cell.
		// Cell i reads data[3i] to data[3i+2], so cell 5 reads bytes 15 to 17.
		for (int i = position; i < position + 450; i++)
		{
			if (i < planes.Count)
			{
				int start = i * 3;
				Color c = new Color(data[start + 0] / 255f, data[start + 1] / 255f, data[start + 2] / 255f);
				planes[i].material.color = c;
			}
		}
	}

	public override void UpdatePanAngle()
	{
		// The stored last value lets Rotate apply only the change, as in the other fixtures.
		float rotate = panAngle / 10f;
		float diff = lastPanRotate - rotate;

		pan.Rotate(0, diff, 0);

		lastPanRotate = rotate;
	}

	public override void UpdateTiltAngle()
	{
		float rotate = -(tiltAngle / 10f);
		float diff = lastTiltRotate - rotate;

		tilt.Rotate(diff, 0, 0);

		lastTiltRotate = rotate;
	}
}
