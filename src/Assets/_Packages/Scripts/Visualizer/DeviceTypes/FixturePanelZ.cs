/*
 * Builds the same cube-grid matrix as the flat panel, but scales each cube by pixelSize as a
 * percentage of its cell, depth included. UpdateData reads three bytes per cell from the inherited
 * data buffer, with cells numbered row by row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class FixturePanelZ : ObjectMatrix
{
    private VisualizerGlobals vg;
    private int colCount;
    private int rowCount;

    private List<MeshRenderer> cubes = new List<MeshRenderer>();

    public FixturePanelZ(GameObject prefab, VisualizerGlobals vg, int cols, int rows, bool invertHorizontal, bool invertVertical, int pixelSize)
    {

		Transform plane = prefab.transform;

		Array.Resize(ref data, (cols * rows) * 3);
		colCount = cols;
		rowCount = rows;
		float colWidth = 1 / (float)colCount;
		float rowWidth = 1 / (float)rowCount;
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
				cube.transform.localPosition = new Vector3(-((j * colWidth) - horizontalOffset) * horz, -((i * rowWidth) - verticalOffset) * vert, 0);
				// pixelSize is a percentage of the cell. At 100 a cube fills its cell; at 50 it is
				// half a cell wide, leaving gaps between neighbours. Depth uses the column width.
				cube.transform.localScale = new Vector3((colWidth * pixelSize) / 100f, (rowWidth * pixelSize) / 100f, (colWidth * pixelSize) / 100f);
				cube.transform.parent = plane;

				MeshRenderer cubeRenderer = cube.GetComponent<MeshRenderer>();
				cubeRenderer.materials = vg.emiterMaterialArray;

				cubes.Add(cubeRenderer);
			}
		}
	}


	public override void UpdateData(int position)
	{
		// Covers a window of at most 450 cells from position. Cell i takes data[3i], data[3i+1]
		// and data[3i+2].
		for (int i = position; i < position + 450; i++)
		{
			if (i < cubes.Count)
			{
				int start = i * 3;
				Color c = new Color(data[start + 0] / 255f, data[start + 1] / 255f, data[start + 2] / 255f);
				cubes[i].material.color = c;
			}
		}
	}
}
