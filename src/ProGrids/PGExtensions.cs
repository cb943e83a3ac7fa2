using UnityEngine;

/**
 * Various class extensions.
 */
namespace ProGrids
{
	public static class PGExtensions
	{
		/**
		 *	\brief Returns true if item is contained by t_arr.
		 */
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			// Linear scan over the array; a null array throws.
			for(int i = 0; i < t_arr.Length; i++)
				if(t_arr[i] == t)
					return true;

			return false;
		}

		/**
		 * Sum of the components of a Vector3
		 */
		public static float Sum(this Vector3 v)
		{
			return v[0] + v[1] + v[2];
		}

		/// <summary>
		/// True when the point projects inside the viewport rectangle, edges included, and is not
		/// behind the camera (z &gt;= 0).
		/// </summary>
		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			Vector3 rel = cam.WorldToViewportPoint(point);
			return rel.x >= 0f &&
				rel.x <= 1f &&
				rel.y >= 0f &&
				rel.y <= 1f &&
				rel.z >= 0f;
		}
	}
}
