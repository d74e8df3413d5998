// Stand-in for Unity's TextAsset: a named asset (nothing here reads its text).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string name)
        {
            this.name = name ?? "";
        }
    }
}
