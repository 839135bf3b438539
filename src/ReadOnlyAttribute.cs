/*
 * Empty inspector field attribute with no settings.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute {
}
