// Stand-in for eReader's background program, which cannot be had. Windows only: it owns the
// window that eReader looks for (class and title TRResident) and resets its counter on each
// WM_RESETCOUNTER that a CustomSlider posts.

using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace TRResident
{
    class Program
    {
        public const string USER32 = "user32.dll";
        public const string RES_CLASS = "TRResident";
        public const int WM_APP = 0x8000;
        /// <summary>
        /// The same value that CustomSlider posts.
        /// </summary>
        public const int WM_RESETCOUNTER = WM_APP + 0x470;

        delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct WNDCLASS
        {
            public int style;
            public WndProc lpfnWndProc;
            public int cbClsExtra;
            public int cbWndExtra;
            public IntPtr hInstance;
            public IntPtr hIcon;
            public IntPtr hCursor;
            public IntPtr hbrBackground;
            public string lpszMenuName;
            public string lpszClassName;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            public int x;
            public int y;
        }

        [DllImport(USER32, CharSet = CharSet.Auto)]
        static extern ushort RegisterClass(ref WNDCLASS lpWndClass);

        [DllImport(USER32, CharSet = CharSet.Auto)]
        static extern IntPtr CreateWindowEx(int dwExStyle, string lpClassName, string lpWindowName, int dwStyle,
            int x, int y, int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        [DllImport(USER32, CharSet = CharSet.Auto)]
        static extern IntPtr DefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport(USER32, CharSet = CharSet.Auto)]
        static extern int GetMessage(out MSG lpMsg, IntPtr hWnd, int wMsgFilterMin, int wMsgFilterMax);

        [DllImport(USER32, CharSet = CharSet.Auto)]
        static extern IntPtr DispatchMessage(ref MSG lpMsg);

        /// <summary>
        /// Static, so the delegate that the window class points at lives as long as the window.
        /// </summary>
        static readonly WndProc wndProc = WindowProc;

        /// <summary>
        /// The counter: time since the start or the last WM_RESETCOUNTER.
        /// </summary>
        static readonly Stopwatch counter = Stopwatch.StartNew();

        static IntPtr WindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == WM_RESETCOUNTER)
            {
                Console.WriteLine("Counter reset after {0:F1} s", counter.Elapsed.TotalSeconds);
                counter.Restart();
                return IntPtr.Zero;
            }
            return DefWindowProc(hWnd, msg, wParam, lParam);
        }

        static void Main()
        {
            IntPtr hInstance = Marshal.GetHINSTANCE(typeof(Program).Module);
            WNDCLASS wc = new WNDCLASS { lpfnWndProc = wndProc, hInstance = hInstance, lpszClassName = RES_CLASS };
            RegisterClass(ref wc);
            // A hidden top-level window: FindWindow does not see message-only windows.
            CreateWindowEx(0, RES_CLASS, RES_CLASS, 0, 0, 0, 0, 0, IntPtr.Zero, IntPtr.Zero, hInstance, IntPtr.Zero);

            MSG msg;
            while (GetMessage(out msg, IntPtr.Zero, 0, 0) > 0)
            {
                DispatchMessage(ref msg);
            }
        }
    }
}
