// Stand-in for UnityEngine.UI's graphics (Text, Image, RawImage): they hold their values; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        /// <summary>
        /// This estimates 1.2 × fontSize per line rather than measuring the font as Unity does; two
        /// lines at size 14 give 33.6.
        /// </summary>
        public float preferredHeight { get { return fontSize * 1.2f * (1 + (text ?? "").Split('\n').Length - 1); } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }

        float _fillAmount = 1f;
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
