using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Orders components nearest first by their distance from the world origin.
/// </summary>
public class SortByDistance<T> : IComparer<T> where T : Component
{
    public int Compare(T x, T y)
    {
        return x.transform.position.sqrMagnitude.CompareTo(y.transform.position.sqrMagnitude);
    }
}
