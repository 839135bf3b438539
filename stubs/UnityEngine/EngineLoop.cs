// Stand-in for the engine's player loop: the one entry point that runs a frame (Start, Update, Invoke, coroutines, LateUpdate, destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        class Routine
        {
            public MonoBehaviour Owner;
            public Coroutine Handle;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Waiting;
            public float WaitUntil;
        }

        class PendingInvoke
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Rate;
        }

        static readonly List<Routine> Routines = new List<Routine>();
        static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
        static readonly List<(Object target, float due)> Destroys = new List<(Object, float)>();
        static bool _quitRequested;
        static bool _loaded;
        static readonly UnitySynchronizationContext Context = new UnitySynchronizationContext();

        /// <summary>True once the application has quit and OnApplicationQuit has been sent.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>Runs frames of the given length until the seconds have passed or the application quits.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (!HasQuit && Time.realtimeSinceStartup < end - 1e-4f) Frame(deltaTime);
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Frame(float deltaTime)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Context);
            Time.Advance(deltaTime);
            UnityEngine.SceneManagement.SceneManager.ProcessLoads();

            foreach (var mb in Behaviours())
                if (!mb._started && mb.isActiveAndEnabled) { mb._started = true; Messages.Call(mb, "Start"); }
            foreach (var mb in Behaviours())
                if (mb._started && mb.isActiveAndEnabled) Messages.Call(mb, "Update");

            RunInvokes();
            Context.Run();
            StepRoutines(false);
            foreach (var mb in Behaviours())
                if (mb._started && mb.isActiveAndEnabled) Messages.Call(mb, "LateUpdate");
            StepRoutines(true);
            RunDestroys();
            if (_quitRequested) Quit();
            SynchronizationContext.SetSynchronizationContext(previous);
        }

        /// <summary>Sends OnApplicationQuit to every object once and saves PlayerPrefs, as the engine does on quit.</summary>
        public static void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            foreach (var c in GameObject.All.ToArray().SelectMany(g => g._components.ToArray()))
                if (c is MonoBehaviour && !c._destroyed && c._awoken) Messages.Call(c, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every object and starts time, scenes and the save folder's caches anew (for tests).</summary>
        public static void Reset()
        {
            foreach (var g in GameObject.All.Where(g => g.transform.parent == null).ToArray()) g.DestroyNow();
            Routines.Clear(); Invokes.Clear(); Destroys.Clear();
            _quitRequested = false; HasQuit = false;
            Time.Reset();
            PlayerPrefs.Reload();
            QualitySettings.Reset();
            Input.Reset();
            UnityEngine.SceneManagement.SceneManager.Reset();
            Resources.Reset();
            Fabric.Runtime.Fabric.Reset();
            Facebook.Unity.FB.Reset();
            Firebase.Analytics.FirebaseAnalytics.Reset();
            Sniper.Server.GameServer.Reset();
            AppLovin.Reset();
            AudienceNetwork.NativeAdBase.Reset();
            UnityEngine.Purchasing.UnityPurchasing.Reset();
            Context.Clear();
            AndroidJavaObject.InstalledPackages.Clear();
            _loaded = false;
        }

        /// <summary>Runs the game's [RuntimeInitializeOnLoadMethod] methods once a start, before the first scene object, as the engine does.</summary>
        internal static void BeforeSceneLoad()
        {
            if (_loaded) return;
            _loaded = true;
            var game = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Stubs"));
            foreach (var method in game.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
                if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))) method.Invoke(null, null);
        }

        internal static void RequestQuit() { _quitRequested = true; }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return GameObject.All.ToArray().SelectMany(g => g._components.ToArray()).OfType<MonoBehaviour>().Where(mb => !mb._destroyed);
        }

        internal static void QueueDestroy(Object target, float delay) { Destroys.Add((target, Time.time + delay)); }

        static void RunDestroys()
        {
            var due = Destroys.Where(d => d.due <= Time.time).ToList();
            Destroys.RemoveAll(d => d.due <= Time.time);
            foreach (var d in due) Object.DestroyImmediate(d.target);
        }

        #region Coroutines

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { Owner = owner, Handle = new Coroutine() };
            r.Stack.Push(routine);
            Routines.Add(r);
            Step(r);
            return r.Handle;
        }

        internal static void Stop(Coroutine handle) { if (handle != null) Finish(Routines.FirstOrDefault(r => r.Handle == handle)); }
        internal static void Stop(MonoBehaviour owner, IEnumerator routine) { Finish(Routines.FirstOrDefault(r => r.Owner == owner && r.Stack.Contains(routine))); }

        internal static void StopCoroutinesOf(Object owner)
        {
            foreach (var r in Routines.Where(r => r.Owner == owner || r.Owner.gameObject == owner).ToList()) Finish(r);
        }

        static void Finish(Routine r)
        {
            if (r == null) return;
            Routines.Remove(r);
            r.Handle.Done = true;
        }

        static void StepRoutines(bool endOfFrame)
        {
            foreach (var r in Routines.ToList())
            {
                if (!Routines.Contains(r)) continue;
                if ((r.Waiting is WaitForEndOfFrame) != endOfFrame) continue;
                if (IsWaiting(r)) continue;
                Step(r);
            }
        }

        static bool IsWaiting(Routine r)
        {
            switch (r.Waiting)
            {
                case null: return false;
                case WaitForSeconds _: return Time.time < r.WaitUntil;
                case Coroutine c: return !c.Done;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        static void Step(Routine r)
        {
            r.Waiting = null;
            while (r.Stack.Count > 0)
            {
                var top = r.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(r); return; }
                if (!Routines.Contains(r)) return;
                if (!more) { r.Stack.Pop(); continue; }
                var current = top.Current;
                if (current is IEnumerator nested) { r.Stack.Push(nested); continue; }
                r.Waiting = current;
                if (current is WaitForSeconds w) r.WaitUntil = Time.time + w.Seconds;
                return;
            }
            Finish(r);
        }

        #endregion

        #region Invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            Invokes.Add(new PendingInvoke { Owner = owner, Method = method, Due = Time.time + delay, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method) { Invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method)); }

        static void RunInvokes()
        {
            foreach (var i in Invokes.ToList())
            {
                if (!Invokes.Contains(i) || i.Due > Time.time) continue;
                if (!i.Owner) { Invokes.Remove(i); continue; }
                if (i.Rate > 0) i.Due += i.Rate; else Invokes.Remove(i);
                if (i.Owner.isActiveAndEnabled || i.Rate <= 0) Messages.Invoke(i.Owner, i.Method, null);
            }
        }

        #endregion
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool Done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float _until;
        public WaitForSecondsRealtime(float time) { _until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < _until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// A handler added after Complete never runs in this stub, while Unity calls a handler
        /// registered after completion at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
