// Stand-in for UnityEngine's AnimationCurve: the type of the curves that the editor sets on a component; nothing in the build evaluates one.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
    }
}
