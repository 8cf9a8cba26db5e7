using System;
using System.Windows.Forms;

namespace CefSharp.MinimalExample.WinForms.Controls
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Runs the action on the control's UI thread: posted there when called from another
        /// thread, else run at once.
        /// </summary>
        public static void InvokeOnUiThreadIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired)
                control.BeginInvoke(action);
            else
                action();
        }
    }
}
