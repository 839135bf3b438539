/*
 * Each time Excute is called, copies state from SyncFrom onto this object: either the text of a UI
 * Text or the active flag.
 */
using UnityEngine;
using UnityEngine.UI;


public class UISyncValue : MonoBehaviour {

    public GameObject SyncFrom;

    public enum SyncType { None,UGUILabel,Active};
    public SyncType type;
	void Update () {

    }
    public void Excute()
    {
        if (SyncFrom != null)
        {
            switch (type)
            {
                case SyncType.UGUILabel:
                    {
                        // The text is copied only when both objects carry a Text component.
                        Text labelFrom = SyncFrom.GetComponent<Text>();
                        Text sync = this.gameObject.GetComponent<Text>();
                        if (labelFrom && sync)
                        {
                            sync.text = labelFrom.text;
                        }
                        break;
                    }
                case SyncType.Active:
                    {
                        // Uses activeInHierarchy, so a source hidden by an inactive parent also
                        // deactivates this object.
                        this.gameObject.SetActive(SyncFrom.gameObject.activeInHierarchy);
                        break;
                    }
            }
        }
    }
}
