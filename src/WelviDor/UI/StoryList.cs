using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using WelviDor.Data.Backend;

namespace WelviDor.UI
{
    /// <summary>
    /// The start screen's list of stories: one StoryListItem per story, copied from the item
    /// prefab under the list object and named after the story.
    /// </summary>
    public class StoryList : UIBehaviour
    {
        [SerializeField] private StoryListItem m_itemPrefab;
        [SerializeField] private GameObject m_list;

        private readonly List<StoryListItem> items = new List<StoryListItem>();

        public void Clear()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Destroy(items[i].gameObject);
            }
            items.Clear();
        }

        /// <summary>
        /// Adds the item at once with placeholder as its thumbnail; the story's own thumbnail, when
        /// it has one, replaces it once downloaded. A failed download only logs a warning.
        /// </summary>
        public IEnumerator AddAsync(StoryData data, Texture placeholder, Action<StoryListItem> onClick)
        {
            var item = m_list.Add<StoryListItem>(m_itemPrefab.gameObject, data.name);
            item.Initialize(data, placeholder);
            item.onClick += onClick;
            items.Add(item);

            if (!string.IsNullOrEmpty(data.thumbnailUrl))
            {
                ObservableUWR.GetTexture2D(data.thumbnailUrl)
                    .CatchIgnore((UWRErrorException ex) =>
                        DevLogger.LogWarning($"{nameof(StoryList)}.{nameof(AddAsync)}() : name={data.name} : thumbnail failed : {ex}"))
                    .Subscribe(texture => item.thumbnail = texture)
                    .AddTo(item);
            }
            yield break;
        }
    }
}
