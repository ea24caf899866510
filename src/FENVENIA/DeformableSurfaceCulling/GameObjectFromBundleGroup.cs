/*
 * Computes the mean position of a list of GameObjects and the largest distance from that mean to
 * any of them, either for the component's own gos list or for a list passed in.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FENVENIA.DeformableSurfaceCulling
{	
	public class GameObjectFromBundleGroup : MonoBehaviour
	{
		public List<GameObject> gos = new List<GameObject>();

		public Vector3 CenterOfGroup()
		{
			return CenterOfGroup(gos);
		}

		public float MinRadius()
		{
			return MinRadius(gos);
		}

		public static Vector3 CenterOfGroup(List<GameObject> gosToCheck)
		{
			Vector3 mean = Vector3.zero;
			
			foreach (var go in gosToCheck)
			{
				mean += go.transform.position;
			}

			// An empty list divides by a count of zero, which gives NaN components.
			return mean/gosToCheck.Count;	
		}

		public static float MinRadius(List<GameObject> gosToCheck)
		{
			Vector3 mean = CenterOfGroup(gosToCheck);
			// An empty list skips the loop and returns float.MinValue. Example: objects at (0,0,0)
			// and (2,0,0) give the mean (1,0,0) and the result 1.
			float maxDist = float.MinValue;

			foreach (var go in gosToCheck)
			{
				float d = Vector3.Distance(mean, go.transform.position);
				maxDist = d > maxDist ? d : maxDist;
			}

			return maxDist;	
		}
	}
}
