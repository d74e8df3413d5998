/*
 * Holds a file location, its extension and whether it existed, each stored exactly as passed and
 * read-only afterwards, with no check on disk.
 */
namespace WelviDor
{
    public class FilePath
    {
        /// <summary>
        /// File path
        /// </summary>
        public string path
        {
            get;
            private set;
        }

        public bool existed
        {
            get;
            private set;
        }

        /// <summary>
        /// Ready to use in class UnityEngine.WWW
        /// </summary>
        public string url
        {
            get;
            private set;
        }

        public string extension
        {
            get;
            private set;
        }

        public FilePath(string path, string extension, bool existed)
        {
            this.path = path;
            this.existed = existed;
            this.extension = extension;

            url = string.Format("file://{0}", this.path);
        }

        public override string ToString()
        {
            return path;
        }
    }
}
