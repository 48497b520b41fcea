// Stand-in for Silverlight's System.Windows.Application, Deployment and System.Windows.Interop's
// SilverlightHost: only the members that SpaceGame calls. The browser plug-in's part is PlugIn.cs.
namespace System.Windows
{
    using System.Windows.Interop;
    using System.Windows.Threading;

    public class Application
    {
        public Application()
        {
            Current = this;
            this.Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public SilverlightHost Host { get; private set; }

        public event EventHandler<StartupEventArgs> Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Reads the .xaml that the build step embedded (/Assembly;component/Path) and builds its
        /// element tree under the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        internal void OnStartup()
        {
            this.Startup?.Invoke(this, new StartupEventArgs());
        }

        internal void OnExit()
        {
            this.Exit?.Invoke(this, EventArgs.Empty);
        }

        internal void OnUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            this.UnhandledException?.Invoke(this, e);
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception)
        {
            this.ExceptionObject = exception;
        }

        public Exception ExceptionObject { get; private set; }

        public bool Handled { get; set; }
    }

    public class DependencyObject
    {
        // One UI thread, so every object shares the one dispatcher that the plug-in runs.
        public Dispatcher Dispatcher { get { return Dispatcher.Main; } }
    }

    public class Deployment : DependencyObject
    {
        public static Deployment Current { get; } = new Deployment();
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Content Content { get; } = new Content();
    }

    /// <summary>
    /// The plug-in area: the window's size, or the screen's while full screen.
    /// </summary>
    public class Content
    {
        internal Size WindowSize = new Size(800, 600);
        internal Size ScreenSize = new Size(1280, 1024);

        public bool IsFullScreen { get; set; }

        public double ActualWidth { get { return this.IsFullScreen ? this.ScreenSize.Width : this.WindowSize.Width; } }

        public double ActualHeight { get { return this.IsFullScreen ? this.ScreenSize.Height : this.WindowSize.Height; } }
    }
}
