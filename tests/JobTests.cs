/*
 * Drives the program's windows against the registry and the script text that the browser stub
 * prints. Each test builds or shows forms, calls Pump so that posted work such as the Shown and
 * load handlers runs, and then checks which forms are open, which message boxes the timer
 * answered, what the registry holds and what scripts were sent to pages.
 */
using System.Linq;
using System.Windows.Forms;
using CefSharp.WinForms;
using Microsoft.Win32;
using Xunit;

namespace CefSharp.MinimalExample.WinForms.Tests
{
    public class JobTests : Harness
    {
        [Fact]
        public void StartShowsTheUpdateNoticeAndExits()
        {
            // Main is expected to show one "Update available" box, return 0 and leave no main
            // window open.
            Assert.Equal(0, Program.Main(new string[0]));
            Assert.Equal(new[] { "Update available" }, boxes);
            Assert.Empty(Application.OpenForms.OfType<BrowserForm>());
        }

        [Fact]
        public void MainWindowBlocksAdsAndOpensTheGuide()
        {
            var browserForm = new BrowserForm();
            // The browser is found as the form's only ChromiumWebBrowser control.
            Assert.IsType<ProppedRequestHandler>(browserForm.Controls.OfType<ChromiumWebBrowser>().Single().RequestHandler);
            Assert.IsType<CustomToolStripMenuRenderer>(browserForm.MainMenuStrip.Renderer);
            browserForm.Show();
            // Pump lets the Shown handler run; Harness deleted SOFTWARE\Propped, so the flag is
            // absent and the guide opens.
            Pump();
            Assert.Single(Application.OpenForms.OfType<GettingStartedGuide>());
        }

        [Fact]
        public void GuideIsNotShownAgainOnceClosed()
        {
            // The guide is closed twice, yet only one box is expected, so the first close must set
            // the flag that both the second close and BrowserForm read.
            for (int i = 0; i < 2; i++)
            {
                var guide = new GettingStartedGuide();
                guide.Show();
                guide.Close();
                Pump();
            }
            Assert.Equal(new[] { "How to access the Getting Started Guide in the future" }, boxes);
            new BrowserForm().Show();
            Pump();
            Assert.Empty(Application.OpenForms.OfType<GettingStartedGuide>());
        }

        [Fact]
        public void ManagerListsShortlistsInNaturalOrder()
        {
            new ShortlistManager().Show();
            Pump();
            // With no Shortlists key, the manager is expected to send no script at all.
            Assert.Equal("", output.ToString());
            AddShortlist("a", "Shortlist 10");
            AddShortlist("b", "Shortlist 2");
            AddShortlist("c", "beta");
            new ShortlistManager().Show();
            Pump();
            // Natural order puts "beta" before "Shortlist 2" before "Shortlist 10": 2 and 10
            // compare as numbers, not as text, and the array keeps that order in the script.
            Assert.Contains("[{\"Key\":\"c\",\"Value\":\"beta\"},{\"Key\":\"b\",\"Value\":\"Shortlist 2\"},{\"Key\":\"a\",\"Value\":\"Shortlist 10\"}]", output.ToString());
            Assert.EndsWith("ensureButtonStateCorrect();", output.ToString().Trim());
        }

        [Fact]
        public void ConfirmDeleteRemovesTheShortlistOnlyWhenAnsweredYes()
        {
            AddShortlist("a", "Flats");
            var manager = new ShortlistManager();
            // answer names the button the timer clicks, so "No" keeps the key and "Yes" deletes
            // it.
            answer = "No";
            Assert.False(manager.ConfirmDelete(PageArgs("id", "a")));
            Assert.Equal(new[] { "a" }, ShortlistIds());
            answer = "Yes";
            Assert.True(manager.ConfirmDelete(PageArgs("id", "a")));
            Assert.Empty(ShortlistIds());
            // The output holds just one script, so only the confirmed delete told the page to
            // remove the selected option.
            Assert.Equal("$('#shortlist option:selected').remove();", output.ToString().Trim());
        }

        [Fact]
        public void EditRenamesAndReopensTheManagerOnTheShortlist()
        {
            AddShortlist("a", "Flats");
            var manager = new ShortlistManager();
            manager.Show();
            Pump();
            // Edit is expected to close the manager and open an editor filled with the current
            // name.
            manager.Edit(PageArgs("id", "a"));
            Pump();
            Assert.True(manager.IsDisposed);
            Assert.Contains("$('#name').val(\"Flats\");", output.ToString());
            // Save is called directly, as the page would call it through the binding.
            Application.OpenForms.OfType<ShortlistEditor>().Single().Save(PageArgs("name", "Houses"));
            Pump();
            Assert.Empty(Application.OpenForms.OfType<ShortlistEditor>());
            Assert.Single(Application.OpenForms.OfType<ShortlistManager>());
            Assert.Contains("{\"Key\":\"a\",\"Value\":\"Houses\"}", output.ToString());
            // The new manager lists the new name and selects the edited shortlist last.
            Assert.EndsWith("$('#shortlist').val('a');", output.ToString().Trim());
        }

        [Fact]
        public void NewShortlistIsSavedWhenNamed()
        {
            var shortlists = (ToolStripMenuItem)new BrowserForm().MainMenuStrip.Items[0];
            // Items[0] is the Shortlists menu and DropDownItems[0] is "New shortlist…", the first
            // item added to it.
            shortlists.DropDownItems[0].PerformClick();
            var editor = Application.OpenForms.OfType<ShortlistEditor>().Single();
            // A whitespace name writes no key, and the editor stays open until the next save.
            editor.Save(PageArgs("name", " "));
            Assert.Empty(ShortlistIds());
            editor.Save(PageArgs("name", "Flats"));
            Pump();
            Assert.True(editor.IsDisposed);
            new ShortlistManager().Show();
            Pump();
            // The id is the GUID from the menu, so it is read back from the registry.
            Assert.Contains("{\"Key\":\"" + ShortlistIds().Single() + "\",\"Value\":\"Flats\"}", output.ToString());
        }
    }
}
