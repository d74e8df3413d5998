/*
 * Shows a horizontal strip of pooled graphic items with one highlighted, sliding the root so the
 * highlighted item sits at the anchor. Populate parks old items under hiddenRoot, reuses parked
 * ones before instantiating the prefab, and highlights item 0. Next and Previous move the
 * highlight one step and shift the root by one item width plus spacing. Between them, items and
 * hiddenItems hold every item created here, because nothing is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.UI
{
    public class CarouselLayout : UIBehaviour
    {
        [SerializeField]
        private GraphicItem graphicItemPrefab;

        [SerializeField]
        private RectTransform root;

        [SerializeField]
        private RectTransform hiddenRoot;

        [SerializeField]
        private HorizontalOrVerticalLayoutGroup layout;

        [SerializeField]
        private Color activeColor = Color.white;

        [SerializeField]
        private Color inactiveColor = Color.black;

        private readonly List<GraphicItem> items = new List<GraphicItem>();
        private readonly List<GraphicItem> hiddenItems = new List<GraphicItem>();
        private Vector2 itemSize;
        private Vector2 offset;
        private int current = 0;

        public void Populate(int count)
        {
            // The earlier items are parked first, so a second Populate does not add to them. A zero
            // or negative count only clears.
            Clear();
            if (count <= 0)
            {
                return;
            }

            current = 0;
            itemSize = graphicItemPrefab.rectTransform.sizeDelta;
            // Reuses at most what is parked: a count of 5 with 3 parked items reuses 3 and
            // instantiates 2.
            int activeCount = hiddenItems.Count >= count ? count : hiddenItems.Count;
            // Walking downward lets RemoveAt(i) shrink the list without shifting indices that are
            // still to be visited.
            for (int i = activeCount - 1; i >= 0; --i)
            {
                var graphicItem = hiddenItems[i];
                hiddenItems.RemoveAt(i);
                items.Add(graphicItem);
                graphicItem.rectTransform.SetParent(root, false);
                graphicItem.SetForegroundColor(inactiveColor);
            }

            int instantiateCount = count - activeCount;
            for (int i = 0; i < instantiateCount; ++i)
            {
                var graphicItem = Instantiate(graphicItemPrefab);
                items.Add(graphicItem);
                graphicItem.rectTransform.SetParent(root, false);
                graphicItem.SetForegroundColor(inactiveColor);
            }

            // Example: items 100 wide with spacing 20 put the root at -50 and the offset at -120,
            // so Next moves the root to -170 and then -290.
            root.anchoredPosition = new Vector2(-(itemSize.x / 2f), 0f);
            offset = new Vector2(-(itemSize.x + layout.spacing), 0f);

            items[current].SetForegroundColor(activeColor);
        }

        public void Next()
        {
            // Also returns on an empty list, where Count - 1 is -1.
            if (current >= items.Count - 1)
                return;

            items[current].SetForegroundColor(inactiveColor);
            current++;
            items[current].SetForegroundColor(activeColor);
            root.anchoredPosition += offset;
        }

        public void Previous()
        {
            if (current <= 0)
                return;

            items[current].SetForegroundColor(inactiveColor);
            current--;
            items[current].SetForegroundColor(activeColor);
            root.anchoredPosition -= offset;
        }

        public void Clear()
        {
            // Items are moved rather than destroyed so that Populate can reuse them; walking
            // backwards keeps the indices valid during RemoveAt.
            for (int i = items.Count - 1; i >= 0; --i)
            {
                var graphicItem = items[i];
                items.RemoveAt(i);
                hiddenItems.Add(graphicItem);
                graphicItem.rectTransform.SetParent(hiddenRoot, false);
            }

            current = 0;
            // Reset to zero; Populate applies the half-item shift again.
            root.anchoredPosition = Vector2.zero;
        }
    }
}
