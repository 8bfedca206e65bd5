// Stand-in for Unity's yield instructions (awaitable here, as with Unity's own awaiters) and for
// the SynchronizationContext that returns awaits to the frame loop.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        private readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;

        public Awaiter GetAwaiter() => new Awaiter(seconds);

        public readonly struct Awaiter : INotifyCompletion
        {
            private readonly float seconds;

            internal Awaiter(float seconds) => this.seconds = seconds;

            public bool IsCompleted => false;
            public void OnCompleted(Action continuation) => Engine.AddTimedWait(seconds, continuation);
            public void GetResult()
            {
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        public Awaiter GetAwaiter() => new Awaiter();

        public readonly struct Awaiter : INotifyCompletion
        {
            public bool IsCompleted => false;
            public void OnCompleted(Action continuation) => Engine.AddEndOfFrameWait(continuation);
            public void GetResult()
            {
            }
        }
    }

    internal sealed class FrameLoopContext : SynchronizationContext
    {
        private readonly Queue<(SendOrPostCallback callback, object state)> posted = new Queue<(SendOrPostCallback, object)>();
        private int outstanding;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (posted) posted.Enqueue((d, state));
        }

        /// <summary>
        /// Send only queues the callback and returns without running it, unlike Unity's context,
        /// which runs it at once on the main thread and otherwise waits for it to finish.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state) => Post(d, state);

        public override void OperationStarted() => Interlocked.Increment(ref outstanding);

        public override void OperationCompleted() => Interlocked.Decrement(ref outstanding);

        public override SynchronizationContext CreateCopy() => this;

        internal bool HasWork
        {
            get
            {
                lock (posted) return posted.Count > 0 || Volatile.Read(ref outstanding) > 0;
            }
        }

        internal void RunPosted()
        {
            int count;
            lock (posted) count = posted.Count;
            for (int i = 0; i < count; i++)
            {
                (SendOrPostCallback callback, object state) item;
                lock (posted) item = posted.Dequeue();
                try
                {
                    item.callback(item.state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
