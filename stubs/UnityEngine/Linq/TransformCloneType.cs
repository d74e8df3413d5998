// Stand-in for LINQ to GameObject's (Unity.Linq) TransformCloneType.
namespace Unity.Linq
{
    /// <summary>What GameObjectExtensions.Add does to the clone's local pose once it is parented.</summary>
    public enum TransformCloneType
    {
        /// <summary>Local position, rotation and scale as on the original.</summary>
        KeepOriginal,
        /// <summary>Local position, rotation and scale copied from the new parent's.</summary>
        FollowParent,
        /// <summary>Local position zero, rotation identity, scale one.</summary>
        Origin
    }
}
