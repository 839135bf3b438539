/*
 * Extension helpers for Unity components that toggle matching behaviours on an object and its
 * children, get a component or add it when absent, and sort component lists with SortByDistance.
 */
using UnityEngine;
using System.Collections.Generic;


static class ComponentExtensions
{
    public static void EnabledAll<T>(this T component, bool enabled) where T : Behaviour {
        // The object's own component is included in the result along with those on its children.
        var list = component.GetComponentsInChildren<T>();
        foreach (var item in list) {
            item.enabled = enabled;
        }
    }
    public static T GetOrAddComponent<T> (this Component child) where T: Component
    {
        T result = child.GetComponent<T> ();
        if (result == null) {
            result = child.gameObject.AddComponent<T> ();
        }
        return result;
    }

    public static void SortComponentByDistance<T> (this List<T> myList) where T : Component
    {
        myList.Sort(new SortByDistance<T>());
    }
}
