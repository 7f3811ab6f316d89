/*
 * Builds a grid of `rows` by `cols` lamps under the prefab, each made of a cylinder lens and a
 * spot light carrying a volumetric beam. The lenses and lights are kept in two lists filled side
 * by side, so index i of each belongs to the same lamp. UpdateColors gives every lamp the one
 * colour taken from the currentColor1 channels, and UpdateOpeningAngle gives every light the same
 * cone.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixtureBrut : ObjectSimpleFadeOut
{
    private List<MeshRenderer> lenses = new List<MeshRenderer>();
    private List<Light> lights = new List<Light>();

    public FixtureBrut(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity, int cols, int rows)
    {
        // GetComponentInChildren checks the object itself first, so this is the prefab's own
        // transform and the lamps hang directly under it.
        Transform subModels = prefab.GetComponentInChildren<Transform>();

        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                GameObject lamp = new GameObject() { transform = { parent = subModels } };

                GameObject cylinder = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                cylinder.transform.parent = lamp.transform;
                cylinder.transform.localScale = new Vector3(0.1f, 0.03f, 0.1f);
                // A cylinder's axis is its local Y; turning it 90 degrees about X lays it along Z,
                // the direction a spot light shines.
                cylinder.transform.Rotate(90, 0, 0);

                GameObject lampLight = new GameObject() { transform = { parent = lamp.transform } };
                Light light = lampLight.AddComponent<Light>();
                lampLight.AddComponent<VLB.VolumetricLightBeam>();
                // The beam is added before this call so StandarizeSpot finds it and registers it
                // for fog updates; swapping the two lines would leave the beam out of fog control.
                vg.StandarizeSpot(light, distance, intensity);

                MeshRenderer lens = cylinder.GetComponent<MeshRenderer>();
                lens.materials = vg.emiterMaterialArray;

                lenses.Add(lens);
                lights.Add(light);

                // Centres the grid on the parent at 0.15 spacing, with row 0 at the top: cols 3
                // gives x of -0.15, 0 and 0.15; rows 2 gives y of 0.075, then -0.075.
                lamp.transform.localPosition = new Vector3((j - (cols - 1) / 2f) * 0.15f, ((rows - 1) / 2f - i) * 0.15f, 0);
            }
        }

        UpdateColors();
    }

    public override void UpdateColors()
    {
        // Channels run 0 to 255 and are scaled to Unity's 0 to 1, so 255 gives 1.
        Color c = new Color(currentColor1r / 255f, currentColor1g / 255f, currentColor1b / 255f);
        for (int i = 0; i < lenses.Count; i++)
        {
            lenses[i].material.color = c;
            lights[i].color = c;
        }
    }

    public override void UpdateOpeningAngle()
    {
        foreach (Light l in lights)
        {
            l.spotAngle = openingAngle / 10f;
        }
    }
}
