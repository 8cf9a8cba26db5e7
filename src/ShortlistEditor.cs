/*
 * Opens a page for one shortlist id, fills its name field from the registry once the page has
 * loaded, and takes the name back when the page calls Save on the object bound as shortlistEditor.
 * A name that is not blank is written to the id's subkey and the window closes, after which Open
 * runs the caller's callback.
 */
using System;
using System.Windows.Forms;
using CefSharp.MinimalExample.WinForms.Controls;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace CefSharp.MinimalExample.WinForms
{
    /// <summary>
    /// Edits the name of one shortlist, stored as the "Name" value of the subkey named by its id.
    /// </summary>
    public class ShortlistEditor : WebForm
    {
        private readonly string id;

        public ShortlistEditor(string id) : base("ShortlistEditor.html")
        {
            this.id = id;
            // Bound in the constructor, before the form is shown and the page loads, so the page
            // can call Save from the start.
            browser.JavascriptObjectRepository.Register("shortlistEditor", this, true, BindingOptions.DefaultBinder);
        }

        public static void Open(string id, Action onClosed)
        {
            var shortlistEditor = new ShortlistEditor(id);
            // Runs on every close, whether after a save or when the user closes the window.
            shortlistEditor.FormClosed += (sender, e) => onClosed();
            shortlistEditor.ShowCentreOnScreen();
        }

        protected override void OnBrowserFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Propped\Shortlists\" + id))
            {
                // A new id has no key, so the field is left as the page has it; SerializeObject
                // turns the stored name into a quoted, escaped script string.
                if (key != null)
                    browser.ExecuteScriptAsync("$('#name').val(" + JsonConvert.SerializeObject(key.GetValue("Name")) + ");");
            }
        }

        public void Save(dynamic eventArgs)
        {
            string name = eventArgs.name;
            // A blank name is not saved and the window stays open.
            if (string.IsNullOrWhiteSpace(name))
                return;
            // CreateSubKey opens the key or creates it, so the first save of a new id makes its
            // subkey.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Propped\Shortlists\" + id))
            {
                key.SetValue("Name", name);
            }
            // Save may arrive off the UI thread, so Close is posted to the form's thread when
            // needed.
            this.InvokeOnUiThreadIfRequired(Close);
        }
    }
}
