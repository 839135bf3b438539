/*
 * Empty inspector field attribute with no settings.
 */
using UnityEngine;

public class TexturePickerAttribute : PropertyAttribute
{
	public TexturePickerAttribute ()
	{
	}
}
