// Stand-in for UnityEngine's Animator: keeps its parameters and current state; no animation is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string Name;
        public float length { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly Dictionary<string, (float length, StateMachineBehaviour[] behaviours)> States = new Dictionary<string, (float, StateMachineBehaviour[])>();

        /// <summary>A state as the controller asset made in the editor holds it: its clip's length and the behaviours on it.</summary>
        public void AddState(string name, float length, params StateMachineBehaviour[] behaviours) { States[name] = (length, behaviours); }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        AnimatorStateInfo _state;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public bool GetBool(string name) { return _parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        public float GetFloat(string name) { return _parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        /// <summary>
        /// The trigger stays set, since nothing here consumes it as Unity's transitions do.
        /// </summary>
        public void SetTrigger(string name) { _parameters[name] = true; }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            // State behaviours are called inside Play, at once; Unity switches state and calls
            // them on the Animator's next update.
            foreach (var b in State(_state.Name).behaviours) b.OnStateExit(this, _state, 0);
            var state = State(stateName);
            _state = new AnimatorStateInfo { Name = stateName, length = state.length };
            foreach (var b in state.behaviours) b.OnStateEnter(this, _state, 0);
        }

        (float length, StateMachineBehaviour[] behaviours) State(string name)
        {
            var controller = runtimeAnimatorController;
            return name != null && controller != null && controller.States.TryGetValue(name, out var s) ? s : (0f, new StateMachineBehaviour[0]);
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
