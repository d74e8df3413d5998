using System;

namespace WelviDor
{
    /// <summary>
    /// An id with the index it should move to, as StoryControl.ReorderScene takes it.
    /// </summary>
    [Serializable]
    public struct GuidIndex
    {
        public Guid id;
        public int index;
    }
}
