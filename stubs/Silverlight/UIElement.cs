// Stand-in for Silverlight's UIElement and FrameworkElement and their small types. Nothing is
// drawn: an element keeps its tree, its values and its handlers, and works out its size (see
// FrameworkElement.ActualSize).
namespace System.Windows
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public enum Visibility { Visible, Collapsed }

    public struct Point
    {
        public Point(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height)
        {
            this.Width = width;
            this.Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        internal SizeChangedEventArgs(Size previousSize, Size newSize)
        {
            this.PreviousSize = previousSize;
            this.NewSize = newSize;
        }

        public Size PreviousSize { get; private set; }

        public Size NewSize { get; private set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class UIElement : DependencyObject
    {
        public UIElement()
        {
            this.VisualChildren = new UIElementCollection(this);
        }

        public Visibility Visibility { get; set; }

        public Transform RenderTransform { get; set; }

        public event KeyEventHandler KeyDown;

        public event KeyEventHandler KeyUp;

        public event MouseEventHandler MouseMove;

        public event MouseButtonEventHandler MouseLeftButtonDown;

        public event MouseButtonEventHandler MouseLeftButtonUp;

        public event MouseButtonEventHandler MouseRightButtonDown;

        /// <summary>
        /// The element that holds the mouse capture: move and up go to it.
        /// </summary>
        internal static UIElement Captured { get; private set; }

        internal UIElement Parent { get; set; }

        internal UIElementCollection VisualChildren { get; private set; }

        // Canvas.Left and Canvas.Top, 0 until set.
        internal double CanvasLeft;
        internal double CanvasTop;

        public bool CaptureMouse()
        {
            Captured = this;
            return true;
        }

        public void ReleaseMouseCapture()
        {
            if (Captured == this)
            {
                Captured = null;
            }
        }

        // The element and all below it, parents first.
        internal IEnumerable<UIElement> Tree()
        {
            return new[] { this }.Concat(this.VisualChildren.SelectMany(child => child.Tree()));
        }

        // Collapsed, or inside a collapsed element: the pointer can't reach it.
        internal bool IsHidden()
        {
            return this.Visibility == Visibility.Collapsed || (this.Parent != null && this.Parent.IsHidden());
        }

        /// <summary>
        /// The element's top-left corner in the plug-in's coordinates.
        /// </summary>
        internal Point Offset()
        {
            var offset = new Point();
            for (var element = this; element.Parent != null; element = element.Parent)
            {
                if (element.Parent is Canvas)
                {
                    offset.X += element.CanvasLeft;
                    offset.Y += element.CanvasTop;
                }
            }

            return offset;
        }

        internal void OnKeyDown(KeyEventArgs e) { this.KeyDown?.Invoke(this, e); }

        internal void OnKeyUp(KeyEventArgs e) { this.KeyUp?.Invoke(this, e); }

        internal void OnMouseMove(MouseEventArgs e) { this.MouseMove?.Invoke(this, e); }

        internal void OnMouseLeftButtonDown(MouseButtonEventArgs e) { this.MouseLeftButtonDown?.Invoke(this, e); }

        internal void OnMouseLeftButtonUp(MouseButtonEventArgs e) { this.MouseLeftButtonUp?.Invoke(this, e); }

        internal void OnMouseRightButtonDown(MouseButtonEventArgs e) { this.MouseRightButtonDown?.Invoke(this, e); }
    }

    public class FrameworkElement : UIElement
    {
        private Size LaidOutSize;

        public string Name { get; set; }

        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;

        public double ActualWidth { get { return this.ActualSize.Width; } }

        public double ActualHeight { get { return this.ActualSize.Height; } }

        public event RoutedEventHandler Loaded;

        public event SizeChangedEventHandler SizeChanged;

        /// <summary>
        /// A set Width/Height wins; else the root takes the plug-in area, an element on a Canvas its
        /// content's size, and any other element fills its parent.
        /// </summary>
        internal Size ActualSize
        {
            get
            {
                var parent = this.Parent as FrameworkElement;
                var content = Application.Current.Host.Content;
                var size = this == Application.Current.RootVisual ? new Size(content.ActualWidth, content.ActualHeight)
                    : parent == null || parent is Canvas ? this.ContentSize
                    : parent.ActualSize;
                return new Size(double.IsNaN(this.Width) ? size.Width : this.Width, double.IsNaN(this.Height) ? size.Height : this.Height);
            }
        }

        internal virtual Size ContentSize { get { return new Size(); } }

        public object FindName(string name)
        {
            if (this.Name == name)
            {
                return this;
            }

            return this.VisualChildren.OfType<FrameworkElement>().Select(child => child.FindName(name)).FirstOrDefault(found => found != null);
        }

        internal void OnLoaded()
        {
            this.Loaded?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>
        /// The layout pass: raises SizeChanged when the size differs from the last pass's.
        /// </summary>
        internal void UpdateSize()
        {
            var previous = this.LaidOutSize;
            this.LaidOutSize = this.ActualSize;
            if (!previous.Equals(this.LaidOutSize))
            {
                this.SizeChanged?.Invoke(this, new SizeChangedEventArgs(previous, this.LaidOutSize));
            }
        }
    }
}
