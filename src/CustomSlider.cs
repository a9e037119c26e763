/*
 * A Slider that posts WM_RESETCOUNTER to the resident window whenever the user changes its value.
 * It does this for thumb drags, small and large steps, and jumps to the minimum or maximum. The
 * window handle is looked up in the constructor and kept in a static field shared by every
 * instance. If that window was not found, the value still changes but no message is sent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Runtime.InteropServices;

namespace eReader
{
    class CustomSlider : Slider
    {
        /// <summary>
        /// WM_APP is the start of the Win32 range for application-defined messages, so the resident
        /// window must recognize the same WM_RESETCOUNTER value.
        /// </summary>
        public const int WM_APP = 0x8000;
        public const int WM_RESETCOUNTER = WM_APP + 0x470;

        public const string RES_CLASS = "TRResident";

        public const string USER32 = "user32.dll";

        public static IntPtr hResident;

        [DllImport(USER32, CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport(USER32, CharSet = CharSet.Auto)]
        public static extern int PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        public CustomSlider()
        {
            // The lookup happens only at construction and overwrites the shared handle. A resident
            // window started later is not seen until another slider is created.
            hResident = FindWindow(RES_CLASS, RES_CLASS);
        }

        protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
        {
            base.OnThumbDragCompleted(e);
            ResetCounter();
        }
        protected override void OnDecreaseLarge()
        {
            base.OnDecreaseLarge();
            ResetCounter();
        }
        protected override void OnIncreaseLarge()
        {
            base.OnIncreaseLarge();
            ResetCounter();
        }
        protected override void OnDecreaseSmall()
        {
            base.OnDecreaseSmall();
            ResetCounter();
        }
        protected override void OnIncreaseSmall()
        {
            base.OnIncreaseSmall();
            ResetCounter();
        }
        protected override void OnMaximizeValue()
        {
            base.OnMaximizeValue();
            ResetCounter();
        }
        protected override void OnMinimizeValue()
        {
            base.OnMinimizeValue();
            ResetCounter();
        }
        protected override void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            // This override runs on every movement step of a drag, so a drag posts many messages,
            // plus one more from OnThumbDragCompleted.
            base.OnThumbDragDelta(e);
            ResetCounter();
        }


        /// <summary>
        /// PostMessage queues the message without waiting for the receiver. The returned bool shows
        /// only whether a handle was known, and the callers ignore it.
        /// </summary>
        private bool ResetCounter()
        {
            if (!hResident.Equals(IntPtr.Zero))
            {
                PostMessage(hResident, WM_RESETCOUNTER, IntPtr.Zero, IntPtr.Zero);
                return true;
            }
            else
                return false;
        }
    }
}
