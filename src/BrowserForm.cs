/*
 * Builds the main window: a browser filling the form, opened on the property site with a request
 * handler attached, under a menu strip for shortlists and help. When the form is first shown, the
 * getting started guide opens unless the current user's SOFTWARE\Propped key holds a true
 * GettingStartedGuideShown value.
 */
using System;
using System.Windows.Forms;
using CefSharp.WinForms;
using Microsoft.Win32;

namespace CefSharp.MinimalExample.WinForms
{
    /// <summary>
    /// The main window: the property search site, with the shortlist and help menus.
    /// </summary>
    public class BrowserForm : Form
    {
        public BrowserForm()
        {
            Text = "Propped";
            Width = 1024;
            Height = 768;
            var browser = new ChromiumWebBrowser("https://www.zoopla.co.uk/")
            {
                Dock = DockStyle.Fill,
                RequestHandler = new ProppedRequestHandler()
            };
            var shortlists = new ToolStripMenuItem("Shortlists");
            // A new shortlist gets a fresh GUID as its id, so no registry key exists for it until
            // the editor saves a name; nothing runs when the editor closes.
            shortlists.DropDownItems.Add("New shortlist…", null, (sender, e) => ShortlistEditor.Open(Guid.NewGuid().ToString(), () => { }));
            shortlists.DropDownItems.Add("Manage shortlists…", null, (sender, e) => new ShortlistManager().ShowCentreOnScreen());
            var help = new ToolStripMenuItem("Help");
            help.DropDownItems.Add("Getting Started Guide", null, (sender, e) => new GettingStartedGuide().ShowCentreOnScreen());
            MainMenuStrip = new MenuStrip { Renderer = new CustomToolStripMenuRenderer() };
            MainMenuStrip.Items.AddRange(new ToolStripItem[] { shortlists, help });
            // The browser is added before the menu strip, so the strip, added last, is docked to
            // the top first and the filling browser takes only the space left below it.
            Controls.Add(browser);
            Controls.Add(MainMenuStrip);
            Shown += BrowserForm_Shown;
        }

        private void BrowserForm_Shown(object sender, EventArgs e)
        {
            // The guide opens until closing it has set the flag that it reads.
            using (RegistryKey settings = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Propped"))
            {
                // Convert.ToBoolean turns a missing value (null) into false, so the guide also
                // shows when the key exists without the flag.
                if (settings == null || !Convert.ToBoolean(settings.GetValue("GettingStartedGuideShown")))
                    new GettingStartedGuide().ShowCentreOnScreen();
            }
        }
    }
}
