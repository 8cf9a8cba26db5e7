/*
 * Runs a shortlist manager window whose HTML page reaches this object as "shotlistManager",
 * letting page script call ConfirmDelete and Edit. Each time a frame finishes loading, the page's
 * "shortlist" list is filled from the subkeys of HKEY_CURRENT_USER\SOFTWARE\Propped\Shortlists,
 * sorted with OptionComparer. Edit hands the chosen id to ShortlistEditor and closes this window;
 * the editor's callback opens a fresh manager with that id selected. ToolStripItemComparer
 * separately orders menu items by their text.
 */
using CefSharp.MinimalExample.WinForms.Controls;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using static System.Windows.Forms.MessageBoxIcon;

namespace CefSharp.MinimalExample.WinForms
{

    // Windows register: 
    // HKEY_CURRENT_USER\SOFTWARE\Propped\Shortlists
    public class ShortlistManager : WebForm
    {
        public ShortlistManager() : base("ShotlistManager.html")
        {
            Width = 500;
            Height = 192;
            browser.JavascriptObjectRepository.Register("shotlistManager", this, true, BindingOptions.DefaultBinder);
        }
        protected override void OnBrowserFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            InitialiseShortlistNameComboBoxValues();
        }
        public bool ConfirmDelete(dynamic eventArgs)
        {
            DialogResult result = MessageBox.Show(
                "Do you really want to delete this shortlist?", "",
                MessageBoxButtons.YesNo,
                Question);
            if (DialogResult.Yes == result)
            {
                // The option is taken out of the page before the registry key is deleted, so the
                // list matches the stored shortlists once Delete returns.
                browser.ExecuteScriptAsync("$('#shortlist option:selected').remove();");
                Delete(eventArgs.id);
                return true;
            }
            return false;
        }
        private void Delete(string id)
        {
            // DeleteSubKey throws if this shortlist key is missing or has subkeys of its own.
            Registry.CurrentUser.DeleteSubKey(
                @"SOFTWARE\Propped\Shortlists\" + id);
        }
        public void Edit(dynamic eventArgs) { 
            // Calls from page script arrive off the UI thread, and opening forms must happen on
            // it.
            this.InvokeOnUiThreadIfRequired(() => {
                ShortlistEditor.Open(
                    (string)eventArgs.id, () => {
                        ShortlistManager shortlistManagerForm = new ShortlistManager();
                        shortlistManagerForm.ShowCentreOnScreen();
                        // The handler runs on every frame load. Quotes in the id are escaped so
                        // the id stays inside the script's string literal.
                        shortlistManagerForm.browser.FrameLoadEnd += (object sender, FrameLoadEndEventArgs e) => {
                            shortlistManagerForm.browser.ExecuteScriptAsync(
                                "$('#shortlist').val('" + ((string)eventArgs.id).Replace("'", "\\'") + "');"
                            );
                        };
                    }
                );
                // This window closes right after the editor opens. The callback builds a new
                // manager rather than reusing this one.
                Close();
            });
        }
        private void InitialiseShortlistNameComboBoxValues()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(
                @"SOFTWARE\Propped\Shortlists"
            );
            // With no Shortlists key the list stays empty and ensureButtonStateCorrect is not run.
            if (key == null) return;
            var keyValuePairs = new Dictionary<string, string>();
            foreach (string subkeyName in key.GetSubKeyNames())
            {
                using (RegistryKey subKey = key.OpenSubKey(subkeyName))
                {
                    // Each subkey needs a Name value, because GetValue returns null without one.
                    string name = subKey.GetValue("Name").ToString();
                    keyValuePairs.Add(subkeyName, name);
                }
            }
            key.Close();
            ReSortComboBoxItemCollection(keyValuePairs);
            SetInputOptions("shortlist", keyValuePairs);
            browser.ExecuteScriptAsync("ensureButtonStateCorrect();");
        }
        private void ReSortComboBoxItemCollection(Dictionary<string, string> options)
        {
            // The pairs are sorted in an ArrayList, then put back into the same dictionary in
            // sorted order for SetInputOptions.
            ArrayList arrayList = new ArrayList(options);
            arrayList.Sort(new OptionComparer());
            options.Clear();
            foreach (KeyValuePair<string, string> pair in arrayList)
            {
                options.Add(pair.Key, pair.Value);
            }
        }
    }

    /**
     * Compares by the Text property. Sorts alphabetically, but has special
     * handling to sort sequentially for numbers.
     * 
     * For example: "A, B, X, 1, 2, 3, 11"
     */
    public class ToolStripItemComparer : IComparer
    {
        /// <summary>
        /// StrCmpLogicalW compares runs of digits as numbers, so "Item 2" comes before "Item 11".
        /// </summary>
        [System.Runtime.InteropServices.DllImport("shlwapi.dll",
            CharSet = System.Runtime.InteropServices.CharSet.Unicode,
            ExactSpelling = true)]
        private static extern int StrCmpLogicalW(String x, String y);
        public int Compare(object x, object y)
        {
            ToolStripItem toolStripItemX = (ToolStripItem)x;
            ToolStripItem toolStripItemY = (ToolStripItem)y;
            return StrCmpLogicalW(toolStripItemX.Text, toolStripItemY.Text);
        }
    }
}
