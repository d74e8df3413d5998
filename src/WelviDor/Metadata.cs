/*
 * Key names for metadata entries, kept as string constants.
 */
namespace WelviDor
{
    public static class Metadata
    {
        public const string language = "language";
        public const string objectName = "objectName";
    }
}
