/*
 * Empty inspector field attribute with no settings.
 */
using UnityEngine;

public class PrefabPickerAttribute : PropertyAttribute
{
	public PrefabPickerAttribute ()
	{
	}
}
