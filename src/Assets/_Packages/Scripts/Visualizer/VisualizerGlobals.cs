/*
 * Holds the prefabs, cookies and emitter material shared by the fixtures, together with the haze
 * level. LoadObjects has to run before any fixture is built, because the fixtures read
 * emiterMaterialArray. StandarizeSpot registers each beam it finds in fogLights, and the FogLevel
 * setter then pushes the level to every beam registered so far. A beam registered later starts at
 * the current level, so the order of the two calls does not matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VisualizerGlobals
{
    public Dictionary<ObjectsPrimitive, GameObject> objPrimitive = new Dictionary<ObjectsPrimitive, GameObject>();
    public Dictionary<ObjectsFixture, GameObject> objFixtures = new Dictionary<ObjectsFixture, GameObject>();
    public List<GameObject> objHD = new List<GameObject>();
    public List<Texture> cookies = new List<Texture>();
    public Material[] emiterMaterialArray;
    public List<VLB.VolumetricLightBeam> fogLights = new List<VLB.VolumetricLightBeam>();
    /// <summary>
    /// Starts at 0.5, the same value the options slider is given in Program.BuildScene.
    /// </summary>
    private float fogLevel = 0.5f;

    // Beams are as visible as the haze is thick
    public float FogLevel
    {
        get { return fogLevel; }
        set
        {
            fogLevel = value;
            // The shown code only ever adds to fogLights, so this reaches every beam registered
            // since creation.
            foreach (VLB.VolumetricLightBeam vl in fogLights)
            {
                vl.alphaInside = fogLevel;
                vl.alphaOutside = fogLevel;
            }
        }
    }

    public void LoadObjects()
    {
        foreach (ObjectsPrimitive p in Enum.GetValues(typeof(ObjectsPrimitive)))
        {
            // The resource path is the enum member's name, for example Primitives/Cube; whatever
            // Load returns is stored as is.
            objPrimitive[p] = Resources.Load<GameObject>("Primitives/" + p);
        }
        foreach (ObjectsFixture f in Enum.GetValues(typeof(ObjectsFixture)))
        {
            objFixtures[f] = Resources.Load<GameObject>("Fixtures/" + f);
        }
        // Ordinal name sorting makes list positions independent of culture and of the order in
        // which assets load.
        objHD = Resources.LoadAll<GameObject>("HD").OrderBy(o => o.name, StringComparer.Ordinal).ToList();
        cookies = Resources.LoadAll<Texture>("Gobos").OrderBy(t => t.name, StringComparer.Ordinal).ToList();
        emiterMaterialArray = new Material[] { Resources.Load<Material>("Materials/Emiter") };
    }

    /// <summary>
    /// Example: intensity 255 gives 8 and 128 gives about 4.02, while a prism face at 255 gets 2;
    /// range is the distance byte taken directly, so 0 to 255 units.
    /// </summary>
    public void StandarizeSpot(Light light, byte distance, byte intensity, bool prismFace = false)
    {
        light.type = LightType.Spot;
        light.range = distance;
        // Unity's light intensity runs 0 to 8; the four prism faces share one lamp
        light.intensity = intensity / 255f * 8f * (prismFace ? 0.25f : 1f);

        // This searches only the light's own object and its children, so a beam must already be
        // attached for it to be registered.
        VLB.VolumetricLightBeam vl = light.GetComponentInChildren<VLB.VolumetricLightBeam>();
        if (vl != null)
        {
            fogLights.Add(vl);
            vl.alphaInside = fogLevel;
            vl.alphaOutside = fogLevel;
        }
    }
}
