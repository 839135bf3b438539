/*
 * Static helpers build Unity UI objects in code: a screen-space overlay canvas, a half-transparent
 * black panel and an Arial text label. Each is put on the "UI" layer and parented without keeping
 * its world position. A further helper adds a content size fitter and a layout group so that a
 * container sizes itself to its children. The RectTransform returned by the canvas helper can be
 * passed as the parent to the panel and text helpers.
 */
using UnityEngine.UI;
using UnityEngine;

public class UGUIUtility : MonoBehaviour {

	public static RectTransform CreateNewCanvas(string name = "NewCanvas") {
		GameObject goCanvas = new GameObject (name);
		goCanvas.layer = LayerMask.NameToLayer ("UI");
		Canvas canvas = goCanvas.AddComponent<Canvas> ();
		canvas.renderMode = RenderMode.ScreenSpaceOverlay;
		goCanvas.AddComponent<CanvasScaler> ();
		goCanvas.AddComponent<GraphicRaycaster> ();
		// Adding the Canvas gives the object a RectTransform, which is what this lookup returns.
		return goCanvas.GetComponent<RectTransform>();
	}

	public static RectTransform CreateNewPanel(RectTransform parent, string panelName = "NewPanel") {
		GameObject goPanel = new GameObject (panelName);
		goPanel.layer = LayerMask.NameToLayer ("UI");
		goPanel.AddComponent<CanvasRenderer> ();
		Image PanelImg = goPanel.AddComponent<Image> ();
		PanelImg.color = new Color (0f, 0f, 0f, .5f);
		RectTransform rect = goPanel.GetComponent<RectTransform>();
		// Passing false keeps the local values, so the panel is not moved to hold its world
		// position under the parent.
		rect.SetParent (parent, false);
		return rect;
	}

	public static Text CreateNewText(RectTransform parent, string textName = "newText", string text = "newText", int fontSize = 14) {
		GameObject goText = new GameObject (textName);
		goText.layer = LayerMask.NameToLayer ("UI");
		goText.AddComponent<CanvasRenderer> ();

		Text newText = goText.AddComponent<Text> ();
		// The built-in Arial font is loaded from engine resources so the text can render without
		// any asset.
		newText.font = (Font)Resources.GetBuiltinResource (typeof(Font), "Arial.ttf");
		newText.text = text;
		newText.fontSize = fontSize;

		RectTransform rect = goText.GetComponent<RectTransform> (); 
		rect.SetParent (parent, false);
		return newText;
	}

	/// <summary>
	/// If fitOnBothDimensions is true, both axes fit their preferred size and useVerticalLayout
	/// only picks the layout group. Otherwise only the axis of the layout direction is fitted; for
	/// example, false and false fit the width and add a horizontal group.
	/// </summary>
	public static void FitToChilds(GameObject myUIObject, bool fitOnBothDimensions = true, bool useVerticalLayout = true) {
		ContentSizeFitter fitter = myUIObject.AddComponent<ContentSizeFitter>();

		if(fitOnBothDimensions)
		{
			fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
		}
		else if (useVerticalLayout)
		{
			fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
		}
		else
		{
			fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
		}

		if (useVerticalLayout)
			myUIObject.AddComponent<VerticalLayoutGroup>();
		else
			myUIObject.AddComponent<HorizontalLayoutGroup>();
	}
}
