using UnityEngine;

namespace TelneDor.Attribute
{
	/// <summary>
	/// Marks a field for an item data picker in the inspector.
	/// </summary>
	public class ItemDataPickerAttribute : PropertyAttribute
	{
	}
}
