// Stand-in for the Silverlight browser plug-in's part: it starts the application, gives the root
// visual the plug-in area's size, delivers the mouse and the keys, and runs the frames (the
// dispatcher's queued actions, the due timers, CompositionTarget.Rendering, the layout pass). An
// exception out of any handler goes to Application.UnhandledException; left unhandled, it is
// thrown on to the caller. Used by the tests and by the typed-command host in stubs/Host.
namespace Silverlight
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    public class PlugIn
    {
        private PlugIn(Application application)
        {
            this.Application = application;
        }

        public Application Application { get; private set; }

        private FrameworkElement Root { get { return (FrameworkElement)this.Application.RootVisual; } }

        /// <summary>
        /// Creates the application, raises Startup, lays the root visual out in the plug-in area
        /// (800x600 unless resized) and raises Loaded.
        /// </summary>
        public static PlugIn Start(Func<Application> createApplication)
        {
            var plugIn = new PlugIn(createApplication());
            plugIn.Guard(plugIn.Application.OnStartup);
            plugIn.Layout();
            foreach (var element in plugIn.Root.Tree().OfType<FrameworkElement>().ToList())
            {
                plugIn.Guard(element.OnLoaded);
            }

            return plugIn;
        }

        public FrameworkElement Find(string name)
        {
            return this.Root.FindName(name) as FrameworkElement;
        }

        #region Input

        // Move and up go to the element that holds the mouse capture, if any.
        public void MouseMove(UIElement element, double x, double y)
        {
            var e = new MouseEventArgs(new Point(x, y));
            this.Bubble(UIElement.Captured ?? element, e, target => target.OnMouseMove(e));
        }

        public void MouseLeftButtonDown(UIElement element, double x, double y)
        {
            var e = new MouseButtonEventArgs(new Point(x, y));
            this.Bubble(element, e, target => target.OnMouseLeftButtonDown(e));
        }

        public void MouseLeftButtonUp(UIElement element, double x, double y)
        {
            var e = new MouseButtonEventArgs(new Point(x, y));
            this.Bubble(UIElement.Captured ?? element, e, target => target.OnMouseLeftButtonUp(e));
        }

        public void MouseRightButtonDown(UIElement element, double x, double y)
        {
            var e = new MouseButtonEventArgs(new Point(x, y));
            this.Bubble(element, e, target => target.OnMouseRightButtonDown(e));
        }

        /// <summary>
        /// A Button's Click; on any other element, the left button pressed and released at its
        /// top-left corner.
        /// </summary>
        public void Click(UIElement element)
        {
            var button = element as Button;
            if (button != null && !button.IsHidden())
            {
                this.Guard(button.OnClick);
                this.Layout();
                return;
            }

            var at = element.Offset();
            this.MouseLeftButtonDown(element, at.X, at.Y);
            this.MouseLeftButtonUp(element, at.X, at.Y);
        }

        // Keys go to the page.
        public void KeyDown(Key key)
        {
            var e = new KeyEventArgs(key);
            this.Bubble(this.Root, e, target => target.OnKeyDown(e));
        }

        public void KeyUp(Key key)
        {
            var e = new KeyEventArgs(key);
            this.Bubble(this.Root, e, target => target.OnKeyUp(e));
        }

        /// <summary>
        /// The browser window resized: the plug-in area takes the new size unless full screen.
        /// </summary>
        public void Resize(double width, double height)
        {
            this.Application.Host.Content.WindowSize = new Size(width, height);
            this.Layout();
        }

        #endregion Input

        #region Frames

        public void Frame()
        {
            var queued = Dispatcher.Main.Queued;
            while (queued.Count > 0)
            {
                this.Guard(queued.Dequeue());
            }

            foreach (var timer in DispatcherTimer.Running.ToList())
            {
                if (DispatcherTimer.Running.Contains(timer) && DateTime.Now >= timer.Due)
                {
                    this.Guard(timer.OnTick);
                }
            }

            this.Guard(CompositionTarget.OnRendering);
            this.Layout();
        }

        /// <summary>
        /// Runs frames, about 60 a second, for that many seconds of real time.
        /// </summary>
        public void Run(double seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            do
            {
                this.Frame();
                Thread.Sleep(15);
            }
            while (DateTime.Now < end);
        }

        public void Stop()
        {
            this.Guard(this.Application.OnExit);
        }

        #endregion Frames

        #region Helpers

        // From the element to its parents, until a handler marks the event handled. A hidden
        // element takes no input.
        private void Bubble(UIElement element, RoutedEventArgs e, Action<UIElement> raise)
        {
            if (element.IsHidden())
            {
                return;
            }

            for (; element != null && !(e is MouseButtonEventArgs button && button.Handled); element = element.Parent)
            {
                var target = element;
                this.Guard(() => raise(target));
            }

            this.Layout();
        }

        private void Layout()
        {
            foreach (var element in this.Root.Tree().OfType<FrameworkElement>().ToList())
            {
                this.Guard(element.UpdateSize);
            }
        }

        private void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                var e = new ApplicationUnhandledExceptionEventArgs(exception);
                this.Application.OnUnhandledException(e);
                if (!e.Handled)
                {
                    throw;
                }
            }
        }

        #endregion Helpers
    }
}
