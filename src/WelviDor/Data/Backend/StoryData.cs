/*
 * Serializable story summaries: StoryData holds an id, a name and a thumbnail URL, and
 * StoriesReturnData carries a list of them with a separate total count.
 */
using System;

namespace WelviDor.Data.Backend
{
    [Serializable]
    public class StoryData
    {
        [DefaultValue(typeof(Guid), Default.Guid)]
        public Guid   id;
        public string name;

        public string thumbnailUrl;
    }
    
    [Serializable]
    public class StoriesReturnData
    {
        public int total;

        public System.Collections.Generic.List<StoryData> list;
    }
}
