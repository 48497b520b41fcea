// Stand-in for the XAML parser behind Silverlight's Application.LoadComponent: it builds the
// element tree of a .xaml under its component, sets the values that the files give, names the
// elements for FindName and wires each event attribute to the component's method of that name.
// Attributes that only lay out (Margin, alignments, Orientation, Grid.Row) are skipped.
namespace System.Windows
{
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Media;
    using System.Xml.Linq;

    internal static class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static void Load(object component, Uri resourceLocator)
        {
            // "/Assembly;component/Path": the build step embeds the .xaml under its path.
            var parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            var assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == parts[0]);
            using (var stream = assembly.GetManifestResourceStream(parts[1]))
            {
                if (stream == null)
                {
                    throw new InvalidOperationException("No XAML resource " + resourceLocator);
                }

                Fill(component, XElement.Load(stream), component);
            }
        }

        private static void Fill(object target, XElement element, object component)
        {
            var type = target.GetType();
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name")
                {
                    ((FrameworkElement)target).Name = attribute.Value;
                }
                else if (attribute.Name.Namespace != XNamespace.None || name.Contains('.'))
                {
                    continue;
                }
                else if (type.GetEvent(name) is EventInfo eventInfo)
                {
                    var handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (handler == null)
                    {
                        throw new InvalidOperationException(component.GetType() + " has no method " + attribute.Value + " for " + name);
                    }

                    eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, component, handler));
                }
                else if (type.GetProperty(name) is PropertyInfo property)
                {
                    property.SetValue(target, Convert(attribute.Value, property.PropertyType));
                }
            }

            // Property elements (Grid.RowDefinitions, Application.Resources) only lay out.
            foreach (var child in element.Elements().Where(e => !e.Name.LocalName.Contains('.')))
            {
                var childType = typeof(XamlLoader).Assembly.GetTypes().Single(t => t.Name == child.Name.LocalName && typeof(UIElement).IsAssignableFrom(t));
                var childElement = (UIElement)Activator.CreateInstance(childType);
                Fill(childElement, child, component);
                ((UIElement)target).VisualChildren.Add(childElement);
            }
        }

        private static object Convert(string value, Type type)
        {
            if (type == typeof(Brush))
            {
                return new SolidColorBrush((Color)typeof(Colors).GetProperty(value).GetValue(null));
            }

            return type.IsEnum ? Enum.Parse(type, value)
                : type == typeof(object) ? value
                : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
