// Stands in for the Volumetric Light Beam asset: a beam's settings, taken from its light where it is told to; nothing is drawn.
using UnityEngine;

namespace VLB
{
    public class VolumetricLightBeam : MonoBehaviour
    {
        public bool spotAngleFromLight = true;
        public bool colorFromLight = true;
        public float spotAngle = 35;
        public Color color = new Color(1, 1, 1);
        public float alphaInside = 1;
        public float alphaOutside = 1;

        private void Update()
        {
            Light light = GetComponent<Light>();
            if (light != null && spotAngleFromLight)
            {
                spotAngle = light.spotAngle;
            }
            if (light != null && colorFromLight)
            {
                color = light.color;
            }
        }
    }
}
