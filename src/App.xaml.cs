/*
 * Hooks the application's startup, exit and unhandled-exception events, then InitializeComponent
 * loads the markup. At startup a new MainPage becomes the root visual, which the sprite classes
 * later look up. When no debugger is attached, an unhandled exception is marked handled and
 * reported to the hosting browser page as a JavaScript error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using System.Diagnostics;
using System.Windows.Threading;
using System.Windows.Browser;

using System.Windows.Controls.Primitives;

namespace SpaceGame
{
    public partial class App : Application
    {
        
        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit; 
            this.UnhandledException += this.Application_UnhandledException;            
            InitializeComponent();
        }                                    

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Load the main control here
            this.RootVisual = new MainPage();
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }

        #region Error Handling
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (!Debugger.IsAttached)
            {
                e.Handled = true;
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }        

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Double quotes become single quotes and each CRLF becomes the two characters \n,
                // so the text fits inside the double-quoted JavaScript string built below.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", @"\n");                
                // Any failure while building or evaluating the script is swallowed by the empty
                // catch.
                HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
