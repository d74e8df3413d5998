/*
 * Ascending TimeContent list: Insert places an item after any equal entries, and Refresh re-sorts
 * and drops equal ones.
 */
using System;
using System.Collections.Generic;

namespace WelviDor
{
	[Serializable]
	public class TimeContentList : List<TimeContent>
	{
		public void Insert(TimeContent item)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i] > item)
				{
					Insert(i, item);
					return;
				}
			}

			Add(item);
		}

		public void Refresh()
		{
			Sort((a, b) => a.CompareTo(b));

			for (int i = 0; i < Count; i++)
			{
				for (int j = i + 1; j < Count; j++)
				{
					if (this[i] == this[j])
					{
						RemoveAt(j);
						j--;
					}
				}
			}
		}

		/// <summary>
		/// Entry before the first one greater than time: 3 in [0, 2, 5] gives 2; a new
		/// TimeContent(time) if none is greater or the first is.
		/// </summary>
		public TimeContent At(float time)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i] > time)
				{
					int k = i - 1;
					if (k >= 0)
						return this[k];
					break;
				}
			}

			return new TimeContent(time);
		}
	}
}
