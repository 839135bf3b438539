/*
 * A generic item type with no added behavior, registered under the editor's asset creation menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "FUG/ItemData/NoAds")]
public class NoAdsItemData : GenericItemData
{
}
