using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace CefSharp.MinimalExample.WinForms.Tests
{
    /// <summary>
    /// Starts each test with no Propped registry key, reads what the program tells its pages
    /// from standard output, and answers message boxes from a timer as a person would.
    /// </summary>
    public abstract class Harness : IDisposable
    {
        protected readonly StringWriter output = new StringWriter();
        protected readonly List<string> boxes = new List<string>();
        protected string answer = "OK";
        private readonly TextWriter standardOutput = Console.Out;
        private readonly System.Windows.Forms.Timer person = new System.Windows.Forms.Timer { Interval = 100 };

        protected Harness()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Propped", false);
            Console.SetOut(output);
            person.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    boxes.Add(box.Text);
                    AllControls(box).OfType<Button>().First(b => b.Text.Replace("&", "") == answer).PerformClick();
                }
            };
            person.Start();
        }

        public void Dispose()
        {
            person.Dispose();
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
            Console.SetOut(standardOutput);
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Propped", false);
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
        }

        /// <summary>
        /// Lets the forms run what they have posted, as the program's message loop would.
        /// </summary>
        protected static void Pump()
        {
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// An object as a page sends it, which is what the binder hands to a dynamic parameter.
        /// </summary>
        protected static dynamic PageArgs(string name, string value)
        {
            IDictionary<string, object> args = new ExpandoObject();
            args[name] = value;
            return args;
        }

        protected static void AddShortlist(string id, string name)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Propped\Shortlists\" + id))
                key.SetValue("Name", name);
        }

        protected static string[] ShortlistIds()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Propped\Shortlists"))
                return key == null ? new string[0] : key.GetSubKeyNames();
        }
    }
}
