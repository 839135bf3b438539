// Stand-in for the engine's UnitySynchronizationContext: what an await posts back on the game's thread runs on the next frame.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine
{
    internal sealed class UnitySynchronizationContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> _posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state) { _posted.Enqueue((d, state)); }

        internal void Run()
        {
            for (int count = _posted.Count; count > 0 && _posted.TryDequeue(out var work); count--)
            {
                try { work.callback(work.state); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal void Clear() { _posted.Clear(); }
    }
}
