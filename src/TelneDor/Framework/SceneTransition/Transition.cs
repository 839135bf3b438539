using UnityEngine;

namespace TelneDor.Framework.SceneTransition
{
    /// <summary>
    /// What covers the screen while a scene changes: in hides the old one, out shows the new one.
    /// </summary>
    public abstract class Transition : MonoBehaviour
    {
        public abstract bool IsTrasitioning { get; }

        public abstract Coroutine TransitionIn(float delay);

        public abstract Coroutine TransitionOut(float delay);

        public virtual void AfterTransitionIn()
        {
        }

        public virtual void BeforeTransitionOut()
        {
        }

        public virtual void AfterTransitionOut()
        {
        }
    }
}
