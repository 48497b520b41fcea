// Stand-in for the browser that held the Silverlight plug-in: it starts SpaceGame.App through the
// plug-in (stubs/Silverlight/PlugIn.cs), keeps the frames running in real time and takes typed
// commands, one a line, from standard input; `show` prints the screen as text. The README lists
// the commands.
namespace Host
{
    using System;
    using System.Collections.Concurrent;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Silverlight;

    public static class Program
    {
        private static PlugIn PlugIn;

        // Frames run without taking commands until then ("wait").
        private static DateTime WaitUntil;

        public static void Main()
        {
            PlugIn = PlugIn.Start(() => new SpaceGame.App());

            // A reader thread hands the lines over; only the frame loop touches the page.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (string read; (read = Console.ReadLine()) != null;)
                {
                    lines.Add(read);
                }

                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (true)
            {
                PlugIn.Frame();
                string line;
                if (DateTime.Now < WaitUntil)
                {
                    Thread.Sleep(15);
                }
                else if (lines.TryTake(out line, 15))
                {
                    if (!Execute(line))
                    {
                        break;
                    }
                }
                else if (lines.IsCompleted)
                {
                    break;
                }
            }

            PlugIn.Stop();
        }

        #region Commands

        // False once the game is to end.
        private static bool Execute(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words.FirstOrDefault())
                {
                    case null:
                        break;
                    case "move":
                    case "down":
                    case "up":
                    case "right":
                        Expect(words, 4);
                        // A browser sent pointer events to whatever element lay under the pointer,
                        // found by hit testing. Here the command names the element, and x and y
                        // only become the event's position in plug-in coordinates, so they need
                        // not fall inside that element.
                        var element = Element(words[1]);
                        double x = Number(words[2]), y = Number(words[3]);
                        if (words[0] == "move") PlugIn.MouseMove(element, x, y);
                        if (words[0] == "down") PlugIn.MouseLeftButtonDown(element, x, y);
                        if (words[0] == "up") PlugIn.MouseLeftButtonUp(element, x, y);
                        if (words[0] == "right") PlugIn.MouseRightButtonDown(element, x, y);
                        break;
                    case "click":
                        Expect(words, 2);
                        PlugIn.Click(Element(words[1]));
                        break;
                    case "key":
                        Expect(words, 2);
                        PlugIn.KeyDown(KeyNamed(words[1]));
                        break;
                    case "keyup":
                        Expect(words, 2);
                        PlugIn.KeyUp(KeyNamed(words[1]));
                        break;
                    case "size":
                        Expect(words, 3);
                        PlugIn.Resize(Number(words[1]), Number(words[2]));
                        break;
                    case "wait":
                        Expect(words, 2);
                        WaitUntil = DateTime.Now.AddSeconds(Number(words[1]));
                        break;
                    case "show":
                        Show();
                        break;
                    case "quit":
                        return false;
                    default:
                        throw new FormatException("unknown command: " + line);
                }
            }
            catch (FormatException e)
            {
                Console.WriteLine(e.Message);
            }

            return true;
        }

        private static void Expect(string[] words, int count)
        {
            if (words.Length != count)
            {
                throw new FormatException("malformed command: " + string.Join(" ", words));
            }
        }

        private static FrameworkElement Element(string name)
        {
            var element = PlugIn.Find(name) ?? throw new FormatException("no element named " + name);
            return element.IsHidden() ? throw new FormatException(name + " is hidden: the pointer can't reach it") : element;
        }

        private static double Number(string text)
        {
            double number;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : throw new FormatException("not a number: " + text);
        }

        private static Key KeyNamed(string name)
        {
            Key key;
            return Enum.TryParse(name, true, out key) && Enum.IsDefined(key) ? key : throw new FormatException("no key named " + name);
        }

        #endregion Commands

        #region Screen

        // The plug-in area, each named element, and what each Canvas holds.
        private static void Show()
        {
            var content = PlugIn.Application.Host.Content;
            Console.WriteLine("Plug-in area {0}x{1}, full screen: {2}", content.ActualWidth, content.ActualHeight, content.IsFullScreen ? "yes" : "no");
            foreach (var element in PlugIn.Application.RootVisual.Tree().OfType<FrameworkElement>().Where(e => e.Name != null || e is Canvas))
            {
                var text = string.Format("{0} ({1}): {2}", element.Name, element.GetType().Name, element.Visibility);
                if (element is TextBlock textBlock) text += ", \"" + textBlock.Text + "\"";
                if (element is ProgressBar bar) text += string.Format(", {0} of {1}, {2}", bar.Value, bar.Maximum, ColourOf(bar.Foreground));
                Console.WriteLine(text);

                if (element is Canvas canvas)
                {
                    var counts = canvas.Children.GroupBy(c => c.GetType().Name).Select(g => g.Count() + " " + g.Key);
                    Console.WriteLine("  holds " + (canvas.Children.Count == 0 ? "nothing" : string.Join(", ", counts)));
                    foreach (var image in canvas.Children.OfType<Image>())
                    {
                        Console.WriteLine("  Image at {0:0.#},{1:0.#} size {2}x{3} {4}", Canvas.GetLeft(image), Canvas.GetTop(image), image.ActualWidth, image.ActualHeight, (image.Source as BitmapImage)?.UriSource);
                    }
                }
            }
        }

        private static string ColourOf(Brush brush)
        {
            var color = (brush as SolidColorBrush)?.Color;
            return color == null ? "no colour" : typeof(Colors).GetProperties().FirstOrDefault(p => p.GetValue(null).Equals(color))?.Name ?? color.ToString();
        }

        #endregion Screen
    }
}
