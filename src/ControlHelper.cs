/*
 * Extension methods that pause and resume a control's painting by sending the Win32 WM_SETREDRAW
 * message to its window handle, so many changes can be made without repainting after each one.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CitrusFunctionality
{
    public static class ControlHelper
    {
        private const int WM_SETREDRAW = 0x000B;

        [DllImport("user32.dll", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private extern static int SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        public static void SuspendDrawing(this Control target)
        {
            SendMessage(target.Handle, WM_SETREDRAW, 0, 0);
        }

        public static void ResumeDrawing(this Control target)
        {
            ResumeDrawing(target, true);
        }

        public static void ResumeDrawing(this Control target,bool redraw)
        {
            // Passing 1 turns painting back on, and Refresh then repaints the control so changes
            // made while painting was off appear at once.
            SendMessage(target.Handle, WM_SETREDRAW, 1, 0);

            if (redraw)
            {
                target.Refresh();
            }
        }
    }
}
