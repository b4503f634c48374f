/*
 * Extension helpers for Transform arrays, Vector3 and Camera.
 */
using UnityEngine;

namespace ProGrids2
{
	/*
	 * Extensions of the Unity API
	 */

	public static class PGExtensions
	{
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int i = 0; i < t_arr.Length; i++)
			{
				if(t_arr[i] == t)
					return true;
			}

			return false;
		}

		public static float Sum(this Vector3 v)
		{
			return v[0] + v[1] + v[2];
		}

        public static bool InFrustum(this Camera cam, Vector3 point)
        {
            Vector3 p = cam.WorldToViewportPoint(point);

            // Viewport x and y in 0..1 with non-negative depth mean the point is in front of the
            // camera; the near and far planes are not checked.
            return p.x >= 0f && p.x <= 1f && p.y >= 0f && p.y <= 1f && p.z >= 0f;
        }
	}
}
