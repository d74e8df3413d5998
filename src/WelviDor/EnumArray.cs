/*
 * Returns an enum's declared values as a typed array, optionally dropping the given values.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace WelviDor
{
	static public class EnumArray
	{
		static public TEnum[] Get<TEnum>() where TEnum : struct
		{
			Type t = typeof(TEnum);
			// The struct constraint admits any value type, so non-enums are rejected here at run
			// time with InvalidCastException.
			if (!t.IsEnum)
				throw new InvalidCastException(string.Format("{0} is not an enum type.", t.FullName));

			return Enum.GetValues(t).Cast<TEnum>().ToArray();
		}

		static public TEnum[] GetExcept<TEnum>(params TEnum[] except) where TEnum : struct
		{
			var values = Get<TEnum>();
			if (except == null || except.Length == 0)
				return values;

			List<TEnum> vlist = new List<TEnum>();

			for (int i = 0; i < values.Length; i++)
			{
				if (except.Contains(values[i]))
					continue;
				vlist.Add(values[i]);
			}

			return vlist.ToArray();
		}
	}
}
