/*
 * Gives the program's data directory: a Propped folder under the current user's local application
 * data.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace CefSharp.MinimalExample.WinForms
{
    public class OptionsForm : Form
    {
        public static string DataDirectory
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Propped");
            }
        }
    }
}
