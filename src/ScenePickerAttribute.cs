/*
 * Inspector field attribute whose showLabel flag is true unless false is passed to the
 * constructor.
 */
using UnityEngine;

public class ScenePickerAttribute : PropertyAttribute {
	public bool showLabel = true;

	public ScenePickerAttribute(bool showLabel = true) {
		this.showLabel = showLabel;
	}

	public ScenePickerAttribute() { }
}
