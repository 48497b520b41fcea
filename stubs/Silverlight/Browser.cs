// Stand-in for Silverlight's System.Windows.Browser: the browser page around the plug-in. There is
// no page here, so a script that is handed to it is written to standard error, where the browser
// showed the error that the script throws.
namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}
