// Stand-in for the canvas's helpers (CanvasRenderer, CanvasScaler, GraphicRaycaster): markers on a UI object; nothing is drawn, scaled or hit.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component { }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour { }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour { }
}
