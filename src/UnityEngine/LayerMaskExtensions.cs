using UnityEngine;

namespace UnityEngine
{
	public static class LayerMaskExtensions
	{
		/// <summary>
		/// Gets the index of the lowest layer set in a layer mask.
		/// </summary>
		/// <param name="mask"></param>
		/// <returns></returns>
		public static int ToLayer(this LayerMask mask)
		{
			// This returns the lowest set bit. For a mask of 0b1100 it returns 2.
			for (int i = 0; i < 32; i++)
			{
				// This uses != 0, so bit 31, which makes the result negative, counts too.
				if (((1 << i) & mask.value) != 0)
				{
					return i;
				}
			}
			// An empty mask returns 0, which cannot be told apart from layer 0 being set.
			return 0;
		}
	}
}
