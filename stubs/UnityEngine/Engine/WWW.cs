// Stand-in for the engine half of Unity's WWW; the other half is the project's src/UnityEngine/WWW.cs.
using UnityEngine.Networking;

namespace UnityEngine
{
    public partial class WWW
    {
#pragma warning disable CS0649 // Nothing in the project creates a WWW; the field stays unassigned.
        private UnityWebRequest _uwr;
#pragma warning restore CS0649
    }
}
