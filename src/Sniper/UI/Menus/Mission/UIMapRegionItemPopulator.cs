/*
 * Shows one toggle item per user region each time the component is enabled, reusing existing
 * children in order and instantiating the prefab for any extra regions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus.Mission
{
	public class UIMapRegionItemPopulator : MonoBehaviour
	{
		[SerializeField] GameObject _regionItemPrefab;
		[SerializeField] Transform  _root;
		[SerializeField] ToggleGroup _toggleGroup;

		public void OnEnable ()
		{
			UpdateUI ();
		}

		public void UpdateUI ()
		{
			// Runs only when regions outnumber children; otherwise existing items keep their
			// current data.
			if (App.User.Regions.Count > _root.childCount) {
				int i = 0;
				int j = _root.childCount;

				foreach (RegionData data in App.User.Regions) {
					if (i < j) {
						UIMapRegionItem regionItem = _root.GetChild (i).GetComponent<UIMapRegionItem> ();
						regionItem.Data = data;
					} else {
						GameObject go = GameObject.Instantiate (_regionItemPrefab);
						go.transform.SetParent (_root);
						go.transform.localScale = Vector3.one;
						go.transform.localPosition = Vector3.zero;
						// A ToggleGroup lets at most one region toggle be on.
						go.GetComponent<Toggle> ().group = _toggleGroup;

						UIMapRegionItem regionItem = go.GetComponent<UIMapRegionItem> ();
						regionItem.Data = data;
					}

					i++;
				}
			}
		}
	}
}
