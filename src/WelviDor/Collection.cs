/*
 * Copy helpers make a destination collection hold exactly the source's entries, taking the
 * destination by ref so a missing one can be created or, with nullable, set to null. A null or
 * empty source clears the destination, or nulls it when nullable is true; otherwise an existing
 * destination is cleared and refilled in place, so other holders of that instance see the new
 * entries. Copies are shallow: reference-type values end up shared by both collections.
 */
using System;
using System.Collections.Generic;

namespace WelviDor
{
	static public class Collection
	{
		static public void Copy<T>(this List<T> src, ref List<T> dst, bool nullable = false)
		{
			if (src == null || src.Count <= 0)
			{
				if (nullable)
					dst = null;
				else
				{
					if (dst == null)
						dst = new List<T>();
					else
						dst.Clear();
				}
			}
			else
			{
				if (dst == null)
					dst = new List<T>();
				else
					dst.Clear();

				dst.AddRange(src);
			}
		}

		/// <summary>
		/// Keys come from a source dictionary, so they are unique and Add cannot hit a duplicate
		/// after the Clear.
		/// </summary>
		static public void Copy<TKey, TValue>(Dictionary<TKey, TValue> src, ref Dictionary<TKey, TValue> dst, bool nullable = false)
		{
			if (src == null || src.Count <= 0)
			{
				if (nullable)
					dst = null;
				else
				{
					if (dst == null)
						dst = new Dictionary<TKey, TValue>();
					else
						dst.Clear();
				}
			}
			else
			{
				if (dst == null)
					dst = new Dictionary<TKey, TValue>();
				else
					dst.Clear();

				foreach (var pair in src)
				{
					dst.Add(pair.Key, pair.Value);
				}
			}
		}

		/// <summary>
		/// A destination created here is always a bare StringKeyDictionary&lt;T&gt;, not a subclass
		/// such as StringDictionary.
		/// </summary>
		static public void Copy<T>(StringKeyDictionary<T> src, ref StringKeyDictionary<T> dst, bool nullable = false)
		{
			if (src == null || src.Count <= 0)
			{
				if (nullable)
					dst = null;
				else
				{
					if (dst == null)
						dst = new StringKeyDictionary<T>();
					else
						dst.Clear();
				}
			}
			else
			{
				if (dst == null)
					dst = new StringKeyDictionary<T>();
				else
					dst.Clear();

				foreach (var pair in src)
				{
					dst.Add(pair.Key, pair.Value);
				}
			}
		}

		/// <summary>
		/// The dictionary forms keep the concrete type, which a ref parameter cannot widen.
		/// </summary>
		static public void Copy(this StringDictionary src, ref StringDictionary dst, bool nullable = false)
			=> Collection<string>.Copy(src, ref dst, nullable);

		static public void Copy(this TimeContentDictionary src, ref TimeContentDictionary dst, bool nullable = false)
			=> Collection<TimeContentList>.Copy(src, ref dst, nullable);
	}

	/// <summary>
	/// The value type is fixed on the class, so only the key or dictionary type is left to
	/// inference at the call site.
	/// </summary>
	static public class Collection<T>
	{
		static public void Copy<TKey>(Dictionary<TKey, T> src, ref Dictionary<TKey, T> dst, bool nullable = false)
		{
			if (src == null || src.Count <= 0)
			{
				if (nullable)
					dst = null;
				else
				{
					if (dst == null)
						dst = new Dictionary<TKey, T>();
					else
						dst.Clear();
				}
			}
			else
			{
				if (dst == null)
					dst = new Dictionary<TKey, T>();
				else
					dst.Clear();

				foreach (var pair in src)
				{
					dst.Add(pair.Key, pair.Value);
				}
			}
		}

		/// <summary>
		/// The new() constraint lets a missing destination be created as the caller's own subclass,
		/// e.g. a StringDictionary for StringDictionary arguments.
		/// </summary>
		static public void Copy<TDictionary>(TDictionary src, ref TDictionary dst, bool nullable = false)
			where TDictionary : StringKeyDictionary<T>, new()
		{
			if (src == null || src.Count <= 0)
			{
				if (nullable)
					dst = null;
				else
				{
					if (dst == null)
						dst = new TDictionary();
					else
						dst.Clear();
				}
			}
			else
			{
				if (dst == null)
					dst = new TDictionary();
				else
					dst.Clear();

				foreach (var pair in src)
				{
					dst.Add(pair.Key, pair.Value);
				}
			}
		}
	}
}
