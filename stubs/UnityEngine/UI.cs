// A plain stand-in for Unity's UI, written from what src/ calls. Nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
        public float alpha = 1;

        // No renderer, so there is no size to take.
        public void SetNativeSize()
        {
        }

        // No renderer either: it keeps the alpha it fades to, which is between 0 and 1.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            this.alpha = Math.Clamp(alpha, 0, 1);
        }
    }

    public class Button : Component
    {
        public Image image { get { return GetComponent<Image>(); } }
    }
}
