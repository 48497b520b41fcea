// Stand-in for Silverlight's System.Windows.Threading: the UI thread's dispatcher and its timer.
// The plug-in (PlugIn.cs) runs the queued actions and the due timers once a frame.
namespace System.Windows.Threading
{
    using System.Collections.Generic;

    public class Dispatcher
    {
        internal static readonly Dispatcher Main = new Dispatcher();

        internal readonly Queue<Action> Queued = new Queue<Action>();

        public void BeginInvoke(Action action)
        {
            this.Queued.Enqueue(action);
        }
    }

    public class DispatcherTimer
    {
        /// <summary>
        /// The timers that are started, for the plug-in's frames.
        /// </summary>
        internal static readonly List<DispatcherTimer> Running = new List<DispatcherTimer>();

        internal DateTime Due;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            this.Due = DateTime.Now + this.Interval;
            if (!Running.Contains(this))
            {
                Running.Add(this);
            }
        }

        public void Stop()
        {
            Running.Remove(this);
        }

        internal void OnTick()
        {
            this.Due = DateTime.Now + this.Interval;
            this.Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
