// Stand-in for the volumetric light beam effect (not the effect itself): keeps the values; draws nothing.
using UnityEngine;

namespace VLB
{
	public class VolumetricLightBeam : MonoBehaviour
	{
		public float alphaInside = 1, coneRadiusStart = 0.1f, fadeEnd = 3, spotAngle = 35;
		public Color color = Color.white;
		public void UpdateAfterManualPropertyChange() { }
	}
}
