using UnityEngine;

namespace FenvaNix
{
	public class MyCommon
	{
		/// <summary>
		/// Bounds of every renderer under tf, inactive ones included unless ignoreInactive is set.
		/// With no renderers the division gives a NaN centre.
		/// </summary>
		public static Bounds GetTransformBounds(Transform tf, bool ignoreInactive = false)
		{
			Vector3 pos = Vector3.zero;
			Renderer[] rs = tf.GetComponentsInChildren<Renderer> (!ignoreInactive);
			foreach (var item in rs) 
			{
				pos += item.bounds.center;
			}
			// The box starts at the mean centre with zero size, so the world origin is not pulled
			// into it.
			pos /= rs.Length;
			Bounds totalBounds = new Bounds (pos, Vector3.zero);
			foreach (var item in rs) 
			{
				totalBounds.Encapsulate (item.bounds);
			}
			return totalBounds;
		}
	}
}
