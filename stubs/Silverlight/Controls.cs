// Stand-in for Silverlight's System.Windows.Controls: the elements that SpaceGame and its XAML
// use, with the members that they set or read. Nothing is drawn or laid out.
namespace System.Windows.Controls
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// The children of an element; adding one makes the element its parent.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement Owner;

        internal UIElementCollection(UIElement owner)
        {
            this.Owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            // Silverlight throws when an element that already has a parent is added to another
            // element's children. This stub just sets the new parent and leaves the element in its
            // old parent's children as well.
            item.Parent = this.Owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.Parent = null;
            }

            base.ClearItems();
        }

        /// <summary>
        /// The one child of a Border, Viewbox or UserControl.
        /// </summary>
        internal UIElement Single
        {
            get { return this.FirstOrDefault(); }
            set
            {
                this.Clear();
                if (value != null)
                {
                    this.Add(value);
                }
            }
        }
    }

    public class Panel : FrameworkElement
    {
        public UIElementCollection Children { get { return this.VisualChildren; } }

        public Brush Background { get; set; }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Canvas : Panel
    {
        public static double GetLeft(UIElement element) { return element.CanvasLeft; }

        public static void SetLeft(UIElement element, double length) { element.CanvasLeft = length; }

        public static double GetTop(UIElement element) { return element.CanvasTop; }

        public static void SetTop(UIElement element, double length) { element.CanvasTop = length; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }

        public Brush Foreground { get; set; }
    }

    public class Control : FrameworkElement
    {
        public Brush Foreground { get; set; }
    }

    public class UserControl : Control
    {
        public UIElement Content { get { return this.VisualChildren.Single; } set { this.VisualChildren.Single = value; } }
    }

    public class ProgressBar : Control
    {
        public double Value { get; set; }

        public double Maximum { get; set; } = 100;
    }

    public class Button : Control
    {
        public object Content { get; set; }

        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            this.Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class Border : FrameworkElement
    {
        public Brush Background { get; set; }

        public UIElement Child { get { return this.VisualChildren.Single; } set { this.VisualChildren.Single = value; } }
    }

    public class Viewbox : FrameworkElement
    {
        public UIElement Child { get { return this.VisualChildren.Single; } set { this.VisualChildren.Single = value; } }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }

        public Stretch Stretch { get; set; }

        // An image takes its source's pixel size.
        internal override Size ContentSize
        {
            get
            {
                var bitmap = this.Source as BitmapImage;
                return bitmap == null ? new Size() : new Size(bitmap.PixelWidth, bitmap.PixelHeight);
            }
        }
    }
}
