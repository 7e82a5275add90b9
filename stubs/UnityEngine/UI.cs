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
        private float fadeFrom = 1, fadeTo = 1, fadeStart, fadeDuration;

        // The alpha shown, between 0 and 1, as it goes from where a fade began to its target.
        public float alpha
        {
            get
            {
                float done = fadeDuration <= 0 ? 1 : Math.Clamp((Engine.time - fadeStart) / fadeDuration, 0, 1);
                return Math.Clamp(fadeFrom + (fadeTo - fadeFrom) * done, 0, 1);
            }
            set { fadeFrom = fadeTo = value; }
        }

        // No renderer, so there is no size to take.
        public void SetNativeSize()
        {
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = this.alpha;
            fadeTo = alpha;
            fadeStart = Engine.time;
            fadeDuration = duration;
        }
    }

    public class Button : Component
    {
        public Image image { get { return GetComponent<Image>(); } }
    }
}
