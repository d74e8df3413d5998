/*
 * Fallback helpers: Or returns its argument when the value is default, or, for strings, null or
 * empty.
 */
namespace WelviDor
{
    public static class Extensions
    {
        public static T Or<T>(this T value, T or)
        {
            return Equals(value, default(T)) ? or : value;
        }

        public static string Or(this string value, string or)
        {
            return string.IsNullOrEmpty(value) ? or : value;
        }
    }
}
