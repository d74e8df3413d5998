using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WelviDor.Data.Backend;

namespace WelviDor.UI
{
    /// <summary>
    /// One row of the StoryList: shows its story's name and thumbnail, and hands itself to
    /// onClick when its button is clicked.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class StoryListItem : UIBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_text;
        [SerializeField] private RawImage m_thumbnail;

        public StoryData data { get; private set; }

        public event Action<StoryListItem> onClick;

        public Texture thumbnail
        {
            set { if (m_thumbnail) m_thumbnail.texture = value; }
        }

        public void Initialize(StoryData data, Texture thumbnail)
        {
            this.data = data;
            m_text.text = data.name;
            this.thumbnail = thumbnail;
        }

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() => onClick?.Invoke(this));
        }
    }
}
