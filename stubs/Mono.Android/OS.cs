// Stand-in for Mono.Android's Android.OS: bundles, binders, build info and the main-thread looper the device pumps.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void PutString(string key, string value) => values[key] = value;

        public string GetString(string key) => values.TryGetValue(key, out var value) ? value : null;

        public ICollection<string> KeySet() => values.Keys;
    }

    public sealed class Looper
    {
        readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        Thread thread;

        public static Looper MainLooper { get; } = new Looper();

        public bool IsCurrentThread => thread == Thread.CurrentThread;

        public int QueueLength => queue.Count;

        public void Prepare()
        {
            thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
        }

        public void Post(Action action) => queue.Enqueue(action);

        public bool RunPending()
        {
            var ran = false;
            while (queue.TryDequeue(out var action))
            {
                ran = true;
                action();
            }
            return ran;
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperSynchronizationContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    looper.Post(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;

        public Handler(Looper looper)
        {
            this.looper = looper;
        }

        public bool Post(Action action)
        {
            looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ => looper.Post(action));
            return true;
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        O = 26,
        Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This is always 33 here, whatever the host, where a device reports its own API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    public class Message : Java.Lang.Object
    {
        public Java.Lang.Object Obj { get; set; }

        public Action<Message> Target { get; set; }

        /// <summary>
        /// The target is called at once on the calling thread, where Android queues the message on
        /// its target handler's looper.
        /// </summary>
        public void SendToTarget() => Target?.Invoke(this);
    }
}
