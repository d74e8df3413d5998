// Stand-in for Unity's UnityEngine.Rendering.CompareFunction.
namespace UnityEngine.Rendering
{
    /// <summary>Unity's values for the members the game uses (cast to int for ZTest).</summary>
    public enum CompareFunction
    {
        LessEqual = 4,
        Always = 8,
    }
}
