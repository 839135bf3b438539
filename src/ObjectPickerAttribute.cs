/*
 * Inspector field attribute with a showLabel flag that is true unless the bool constructor passes
 * false.
 */
using UnityEngine;

public class ObjectPickerAttribute : PropertyAttribute
{
	public bool showLabel = true;

	public ObjectPickerAttribute (bool showLabel)
	{
		this.showLabel = showLabel;
	}

	public ObjectPickerAttribute ()
	{
	}
}
