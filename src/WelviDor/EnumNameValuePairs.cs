/*
 * Builds and refills a map from enum member names to their int values, taken either from every
 * member of an enum type or from a chosen list of values, optionally layered over an existing map.
 * The static factories always return a new map. The instance methods Copy, Set and SetValues clear
 * this map first and then fill it, so they replace its contents rather than merge into them. SetTo
 * bridges the two: it builds a new map when the reference is null and otherwise refills the
 * existing one in place. Keys for chosen values come from the value's ToString, while whole-enum
 * fills use Enum.GetName.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelviDor
{
    /// <summary>
    ///     Enum名と値のペア(この順で)
    /// </summary>
    [Serializable]
    public class EnumNameValuePairs : Dictionary<string, int>
    {
        /// <summary>
        /// Shared empty instance; it is a mutable Dictionary, so Clear, Copy or Set on it changes
        /// every later use. FromEnum returns a new empty map on failure instead.
        /// </summary>
        public static readonly EnumNameValuePairs Empty = new EnumNameValuePairs();

        /// <summary>
        /// Copies the entries of the given dictionary into a new map; FromEnum uses it to wrap the
        /// dictionary that ToDictionary built.
        /// </summary>
        public EnumNameValuePairs(IDictionary<string, int> dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// A non-enum TEnum throws here, before the try, but any failure while reading the values
        /// is swallowed and yields an empty map instead of an exception.
        /// </summary>
        public static EnumNameValuePairs FromEnum<TEnum>() where TEnum : struct
        {
            var enumType = typeof(TEnum);

            if (!enumType.IsEnum)
                throw new InvalidCastException(string.Format("{0} is not an enum type.", enumType.FullName));

            Dictionary<string, int> nameValuePairs = null;

            try
            {
                // Cast<int> needs an int-backed enum; other underlying types throw inside the try,
                // and FromEnum then returns an empty map.
                var values = Enum.GetValues(enumType).Cast<int>();

                // ToDictionary throws on duplicate keys, so an enum with two names for one value
                // fails here and also falls back to an empty map.
                nameValuePairs = values.ToDictionary(value => Enum.GetName(enumType, value));
            }
            catch
            {
            }

            // nameValuePairs stays null only when the try block threw, so this is the fallback
            // path.
            return nameValuePairs == null ? new EnumNameValuePairs() : new EnumNameValuePairs(nameValuePairs);
        }

        /// <summary>
        /// Keys come from ToString, so a value with no named member becomes its number as text,
        /// e.g. (TEnum)7 gives the key "7". A repeated value overwrites its entry through the
        /// indexer instead of throwing.
        /// </summary>
        public static EnumNameValuePairs FromValues<TEnum>(params TEnum[] values) where TEnum : struct
        {
            if (values == null)
                throw new ArgumentNullException("values");

            var enumType = typeof(TEnum);

            if (!enumType.IsEnum)
                throw new InvalidCastException(string.Format("{0} is not an enum type.", enumType.FullName));

            var result = new EnumNameValuePairs();

            for (var i = 0; i < values.Length; i++)
            {
                if ((object) values[i] == null)
                    throw new ArgumentNullException("values",
                        string.Format("Object at position {0} cannot be null.", i));

                var value = values[i];
                var key = value.ToString();

                // Unboxing to int requires an int-backed enum; other underlying types throw
                // InvalidCastException here, and unlike FromEnum nothing catches it.
                result[key] = (int) (object) value;
            }

            return result;
        }

        /// <summary>
        /// Entries of src are copied first and the values then overwrite matching keys, e.g. src
        /// "Red"→9 plus Color.Red (0) gives "Red"→0. A null src counts as empty, and src itself is
        /// not modified.
        /// </summary>
        public static EnumNameValuePairs FromValues<TEnum>(EnumNameValuePairs src, params TEnum[] values)
            where TEnum : struct
        {
            if (values == null)
                throw new ArgumentNullException("values");

            var enumType = typeof(TEnum);

            if (!enumType.IsEnum)
                throw new InvalidCastException(string.Format("{0} is not an enum type.", enumType.FullName));

            var result = new EnumNameValuePairs();

            if (src != null)
                foreach (var kvp in src)
                    result[kvp.Key] = kvp.Value;

            for (var i = 0; i < values.Length; i++)
            {
                if ((object) values[i] == null)
                    throw new ArgumentNullException("values",
                        string.Format("Object at position {0} cannot be null.", i));

                var value = values[i];
                var key = value.ToString();

                result[key] = (int) (object) value;
            }

            return result;
        }

        /// <summary>
        /// ref lets a null field be replaced by a new map, while an existing map keeps its identity
        /// and is refilled in place.
        /// </summary>
        public static void SetTo<TEnum>(ref EnumNameValuePairs target) where TEnum : struct
        {
            if (target == null)
                target = FromEnum<TEnum>();
            else
                target.Set<TEnum>();
        }

        /// <summary>
        /// Private, so outside code gets maps only through the factories or the copying
        /// constructor.
        /// </summary>
        private EnumNameValuePairs()
        {
        }

        /// <summary>
        /// After the call this map holds exactly src's entries; Add cannot meet a duplicate because
        /// src's keys are already unique.
        /// </summary>
        public void Copy(EnumNameValuePairs src)
        {
            Clear();

            foreach (var kvp in src)
                Add(kvp.Key, kvp.Value);
        }

        public void Set<TEnum>() where TEnum : struct
        {
            // Clearing happens before the enum check, so a non-enum TEnum leaves the map empty and
            // then throws.
            Clear();

            var enumType = typeof(TEnum);

            if (!enumType.IsEnum)
                throw new InvalidCastException(string.Format("{0} is not an enum type.", enumType.FullName));

            var values = Enum.GetValues(enumType).Cast<int>();

            foreach (var value in values)
                Add(Enum.GetName(enumType, value), value);
        }

        public void SetValues<TEnum>(params TEnum[] values) where TEnum : struct
        {
            // Clear precedes the null check, so a null array empties the map before the exception.
            Clear();

            if (values == null)
                throw new ArgumentNullException("values");

            var enumType = typeof(TEnum);

            if (!enumType.IsEnum)
                throw new InvalidCastException(string.Format("{0} is not an enum type.", enumType.FullName));

            for (var i = 0; i < values.Length; i++)
            {
                if ((object) values[i] == null)
                    throw new ArgumentNullException("values",
                        string.Format("Object at position {0} cannot be null.", i));

                var value = values[i];
                var key = value.ToString();

                this[key] = (int) (object) value;
            }
        }

        public void SetValues<TEnum>(EnumNameValuePairs src, params TEnum[] values) where TEnum : struct
        {
            Clear();

            if (values == null)
                throw new ArgumentNullException("values");

            var enumType = typeof(TEnum);

            if (!enumType.IsEnum)
                throw new InvalidCastException(string.Format("{0} is not an enum type.", enumType.FullName));

            // Because Clear has already run, passing this map as src contributes nothing.
            if (src != null)
                foreach (var kvp in src)
                    this[kvp.Key] = kvp.Value;

            for (var i = 0; i < values.Length; i++)
            {
                if ((object) values[i] == null)
                    throw new ArgumentNullException("values",
                        string.Format("Object at position {0} cannot be null.", i));

                var value = values[i];
                var key = value.ToString();

                this[key] = (int) (object) value;
            }
        }
    }
}
