// Stand-in for the Silverlight namespaces that SpaceGame names only in using lines. A namespace
// exists in an assembly only through a type, so each holds one empty internal class.
namespace System.Windows.Documents { internal static class NamespaceMarker { } }

namespace System.Windows.Ink { internal static class NamespaceMarker { } }

namespace System.Windows.Media.Animation { internal static class NamespaceMarker { } }

namespace System.Windows.Resources { internal static class NamespaceMarker { } }

namespace System.Windows.Controls.Primitives { internal static class NamespaceMarker { } }
