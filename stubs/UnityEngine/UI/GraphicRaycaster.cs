// Stand-in for UnityEngine.UI.GraphicRaycaster (a marker component: the host's UI input needs no raycasts).
namespace UnityEngine.UI
{
    public class GraphicRaycaster : MonoBehaviour
    {
    }
}
