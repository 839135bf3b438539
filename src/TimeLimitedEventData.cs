/*
 * Declares a type with no state beyond its parameterless constructor.
 */
using UnityEngine;

public class TimeLimitedEventData
{
    public TimeLimitedEventData()
    {

    }
}
