/*
 * Component that recolors an optional background and foreground Graphic; each setter does nothing
 * when its Graphic is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.UI
{
    public class GraphicItem : UIBehaviour
    {
        [SerializeField] private Graphic background;
        [SerializeField] private Graphic foreground;


        public void SetBackgroundColor(Color color)
        {
            if (background) background.color = color;
        }
        
        public void SetForegroundColor(Color color)
        {
            if (foreground) foreground.color = color;
        }
    }
}
