/*
 * Holds an inspector-editable list of strings; ListItem wraps a single string.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class ListItem
{
    public string str;
}
public class ListEditor : MonoBehaviour
{
    public List<string> strings;
}
