/*
 * Allows only one running instance and refuses to start unless a separate resident window is
 * present. At startup a named mutex shows whether another instance already holds it, and the
 * localized "Title" string is loaded, switching the UI culture to en-US if that lookup throws. A
 * second instance finds the first one's window by that title, brings it forward and exits.
 * Otherwise a window whose class and name are both RES_CLASS must exist, or the "Restart" message
 * is shown and the process exits. Command-line arguments are stored only once both checks pass.
 */
using System;
using System.Data;
using System.Threading;
using System.Windows;
using System.Resources;
using System.Runtime.InteropServices;

namespace eReader
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        public const string MUTEX_NAME = "eReaderMutex";
        public const string USER32 = "user32.dll";
        public const string RES_CLASS = "TRResident";

        public const int SW_MINIMIZE = 6;
        public const int SW_RESTORE = 9;
        [DllImport(USER32, CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport(USER32, CharSet = CharSet.Auto)]
        static extern IntPtr SetActiveWindow(IntPtr hWnd);

        [DllImport(USER32, CharSet = CharSet.Auto)]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);


        public static string[] args;

        public static Mutex handle;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            

            bool bMutex;
            // bMutex is true only if this call created the mutex. The static field keeps the mutex
            // object reachable for the life of the process.
            handle = new Mutex(true, MUTEX_NAME, out bMutex);


            string title;
            IntPtr hw;
            ResourceManager rm = new ResourceManager("eReader.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());
            try
            {
                title = rm.GetString("Title");
            }
            catch
            {
                // Retries with en-US resources when reading the title in the current UI culture
                // throws. Later strings, such as "Restart", then come from this same manager.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                rm = new ResourceManager("eReader.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());
                title = rm.GetString("Title");
            }

            if (!bMutex)
            {
                // With a null class, FindWindow matches on the caption alone, so the first
                // instance's window title must equal this resource string.
                hw = FindWindow(null, title);
                if (!hw.Equals(IntPtr.Zero))
                {
                    // Minimizing and then restoring brings the window back from a minimized state
                    // before it is activated.
                    ShowWindow(hw, SW_MINIMIZE);
                    ShowWindow(hw, SW_RESTORE);
                    SetActiveWindow(hw);
                }
                

                Environment.Exit(0);
            }


           

            // Both class and window name must be RES_CLASS. CustomSlider repeats this lookup to
            // find where it sends its messages.
            hw = FindWindow(RES_CLASS, RES_CLASS);

            if (hw.Equals(IntPtr.Zero))
            {
                MessageBox.Show(rm.GetString("Restart"), title, MessageBoxButton.OK, MessageBoxImage.Error);
                
                Environment.Exit(0);
            }


            // Only instances that pass both checks reach this line, so args is left unset whenever
            // the process exits early.
            args = e.Args;


        }

    }
}
