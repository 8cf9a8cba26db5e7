using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CefSharp.WinForms;
using Newtonsoft.Json;

namespace CefSharp.MinimalExample.WinForms
{
    /// <summary>
    /// A window showing one page from the program's folder.
    /// </summary>
    public class WebForm : Form
    {
        protected ChromiumWebBrowser browser;

        public WebForm(string htmlFile)
        {
            browser = new ChromiumWebBrowser(new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, htmlFile)).AbsoluteUri)
            {
                Dock = DockStyle.Fill
            };
            // Subscribed first, so a subclass's page is filled before handlers added later run.
            browser.FrameLoadEnd += OnBrowserFrameLoadEnd;
            Controls.Add(browser);
        }

        protected virtual void OnBrowserFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
        }

        public void ShowCentreOnScreen()
        {
            StartPosition = FormStartPosition.CenterScreen;
            Show();
        }

        /// <summary>
        /// Replaces the options of the page's select with one per entry, in the dictionary's
        /// order. The pairs go as a JSON array, since a script object reorders integer-like keys.
        /// </summary>
        protected void SetInputOptions(string id, Dictionary<string, string> options)
        {
            browser.ExecuteScriptAsync(
                "var select = $('#" + id + "').empty(); $.each(" + JsonConvert.SerializeObject(options.ToArray()) +
                ", function (i, option) { select.append($('<option>').val(option.Key).text(option.Value)); });");
        }
    }
}
