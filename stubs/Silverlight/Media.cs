// Stand-in for Silverlight's System.Windows.Media (colours, brushes, transforms, the per-frame
// Rendering event), Media.Imaging's BitmapImage and Shapes' Ellipse. Transforms are kept, not
// applied: nothing is drawn.
namespace System.Windows.Media
{
    using System.Collections.Generic;

    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", this.A, this.R, this.G, this.B);
        }
    }

    public static class Colors
    {
        public static Color Black { get { return new Color { A = 255 }; } }

        public static Color White { get { return new Color { A = 255, R = 255, G = 255, B = 255 }; } }

        public static Color Red { get { return new Color { A = 255, R = 255 }; } }

        public static Color Green { get { return new Color { A = 255, G = 128 }; } }

        public static Color Transparent { get { return new Color { R = 255, G = 255, B = 255 }; } }
    }

    public class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            this.Color = color;
        }

        public Color Color { get; set; }
    }

    public class ImageSource : DependencyObject
    {
    }

    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public class Transform : DependencyObject
    {
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }

        public double CenterX { get; set; }

        public double CenterY { get; set; }
    }

    public class ScaleTransform : Transform
    {
        public double ScaleX { get; set; } = 1;

        public double ScaleY { get; set; } = 1;
    }

    public class TransformGroup : Transform
    {
        public List<Transform> Children { get; } = new List<Transform>();
    }

    public static class CompositionTarget
    {
        /// <summary>
        /// Raised by the plug-in once a frame.
        /// </summary>
        public static event EventHandler Rendering;

        internal static void OnRendering()
        {
            Rendering?.Invoke(null, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    using System.IO;

    public class BitmapImage : ImageSource
    {
        /// <summary>
        /// A relative URI resolves against the program's folder, as the plug-in resolved it inside
        /// the app package. A missing file leaves the image 0 by 0, as a failed image was.
        /// </summary>
        public BitmapImage(Uri uriSource)
        {
            this.UriSource = uriSource;
            var path = Path.Combine(AppContext.BaseDirectory, uriSource.OriginalString);
            if (File.Exists(path))
            {
                // A PNG's IHDR chunk holds its width and height, big-endian, from byte 16.
                var header = new byte[24];
                using (var file = File.OpenRead(path))
                {
                    file.ReadExactly(header);
                }

                this.PixelWidth = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
                this.PixelHeight = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            }
        }

        public Uri UriSource { get; private set; }

        public int PixelWidth { get; private set; }

        public int PixelHeight { get; private set; }
    }
}

namespace System.Windows.Shapes
{
    using System.Windows.Media;

    public class Ellipse : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}
