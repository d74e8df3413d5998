/*
 * List of enum member names, built either from a whole enum type or from chosen values turned into
 * names with ToString, skipping names already present. Static factories return new lists; the
 * instance methods Clear first and refill in place, so a call that throws leaves the list empty.
 * SetTo picks between the two paths by whether the target exists.
 */
using System;
using System.Collections.Generic;

namespace WelviDor
{
	[Serializable]
	public class EnumNameList : List<string>
	{
		static public readonly EnumNameList Empty = new EnumNameList();


		static public EnumNameList FromEnum<TEnum>() where TEnum : struct
		{
			Type t = typeof(TEnum);
			if (!t.IsEnum)
				throw new InvalidCastException(string.Format("{0} is not an enum type.", t.FullName));

			var names = Enum.GetNames(t);
			return names == null ? Empty : new EnumNameList(names);
		}

		/// <summary>
		/// Order follows the arguments and repeats are dropped: (Red, Blue, Red) gives ["Red",
		/// "Blue"].
		/// </summary>
		static public EnumNameList FromValues<TEnum>(params TEnum[] values) where TEnum : struct
		{
			if (values == null)
				throw new ArgumentNullException(nameof(values));

			Type t = typeof(TEnum);
			if (!t.IsEnum)
				throw new InvalidCastException(string.Format("{0} is not an enum type.", t.FullName));

			var list = new EnumNameList();
			for (int i = 0; i < values.Length; i++)
			{
				if ((object)values[i] == null)
					throw new ArgumentNullException(nameof(values), string.Format("Object at position {0} cannot be null.", i));
				var name = values[i].ToString();
				if (!list.Contains(name))
					list.Add(name);
			}

			return list;
		}

		/// <summary>
		/// Names from src come first and are kept as given, duplicates included; a value is added
		/// only if its name is not already there, so src ["Blue"] with (Red, Blue) gives ["Blue",
		/// "Red"].
		/// </summary>
		static public EnumNameList FromValues<TEnum>(EnumNameList src, params TEnum[] values) where TEnum : struct
		{
			if (values == null)
				throw new ArgumentNullException(nameof(values));

			Type t = typeof(TEnum);
			if (!t.IsEnum)
				throw new InvalidCastException(string.Format("{0} is not an enum type.", t.FullName));

			var list = new EnumNameList();
			if (src != null)
				list.AddRange(src);

			for (int i = 0; i < values.Length; i++)
			{
				if ((object)values[i] == null)
					throw new ArgumentNullException(nameof(values), string.Format("Object at position {0} cannot be null.", i));

				var name = values[i].ToString();
				if (!list.Contains(name))
					list.Add(name);
			}

			return list;
		}

		/// <summary>
		/// A null target is replaced by a new list; an existing one is refilled in place so its
		/// other holders see the change.
		/// </summary>
		static public void SetTo<TEnum>(ref EnumNameList target) where TEnum : struct
		{
			if (target == null)
				target = FromEnum<TEnum>();
			else
				target.Set<TEnum>();
		}


		/// <summary>
		/// Private, so outside code can create one only through the static factories or the
		/// IEnumerable constructor.
		/// </summary>
		private EnumNameList() { }

		/// <summary>
		/// Copies the given names as they are, without the duplicate check the value-based methods
		/// apply.
		/// </summary>
		public EnumNameList(IEnumerable<string> list) : base(list) { }


		public void Copy(EnumNameList src)
		{
			Clear();

			if (src == null)
				throw new ArgumentNullException(nameof(src));

			AddRange(src);
		}


		public void Set<TEnum>() where TEnum : struct
		{
			Clear();

			Type t = typeof(TEnum);
			if (!t.IsEnum)
				throw new InvalidCastException(string.Format("{0} is not an enum type.", t.FullName));

			var names = Enum.GetNames(t);
			if (names == null)
				return;

			AddRange(names);
		}

		/// <summary>
		/// Same name rules as FromValues, applied to this instance after clearing it.
		/// </summary>
		public void SetValues<TEnum>(params TEnum[] values) where TEnum : struct
		{
			Clear();

			if (values == null)
				throw new ArgumentNullException(nameof(values));

			Type t = typeof(TEnum);
			if (!t.IsEnum)
				throw new InvalidCastException(string.Format("{0} is not an enum type.", t.FullName));

			for (int i = 0; i < values.Length; i++)
			{
				if ((object)values[i] == null)
					throw new ArgumentNullException(nameof(values), string.Format("Object at position {0} cannot be null.", i));
				var name = values[i].ToString();
				if (!Contains(name))
					Add(name);
			}
		}

		public void SetValues<TEnum>(EnumNameList src, params TEnum[] values) where TEnum : struct
		{
			Clear();

			if (values == null)
				throw new ArgumentNullException(nameof(values));

			Type t = typeof(TEnum);
			if (!t.IsEnum)
				throw new InvalidCastException(string.Format("{0} is not an enum type.", t.FullName));

			if (src != null)
				AddRange(src);

			for (int i = 0; i < values.Length; i++)
			{
				if ((object)values[i] == null)
					throw new ArgumentNullException(nameof(values), string.Format("Object at position {0} cannot be null.", i));

				var name = values[i].ToString();
				if (!Contains(name))
					Add(name);
			}
		}
	}
}
