/*
 * Inspector field attribute in which Length defaults to 8 and IsCustomEditor to true; each
 * constructor overrides at most one of them.
 */
using UnityEngine;

public class UniqueIdAttribute : PropertyAttribute
{
	public readonly int Length = 8;
	public bool IsCustomEditor = true;

	public UniqueIdAttribute() { }

	public UniqueIdAttribute(int length) {
		Length = length;
	}

	public UniqueIdAttribute(bool customEditor) {
		IsCustomEditor = customEditor;
	}
}
