// Stand-in for Silverlight's System.Windows.Input: the keys, and the key and mouse event data that
// the plug-in hands to the page.
namespace System.Windows.Input
{
    public enum Key { A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key)
        {
            this.Key = key;
        }

        public Key Key { get; private set; }
    }

    public class MouseEventArgs : RoutedEventArgs
    {
        // Where the pointer is, in the plug-in's coordinates.
        private readonly Point Position;

        internal MouseEventArgs(Point position)
        {
            this.Position = position;
        }

        public Point GetPosition(UIElement relativeTo)
        {
            var offset = relativeTo == null ? new Point() : relativeTo.Offset();
            return new Point(this.Position.X - offset.X, this.Position.Y - offset.Y);
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        internal MouseButtonEventArgs(Point position)
            : base(position)
        {
        }

        /// <summary>
        /// Stops the event bubbling on to the element's parents.
        /// </summary>
        public bool Handled { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}
