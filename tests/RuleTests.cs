/*
 * Checks rules that need no window: postcode parsing and matching, which requests the request
 * handlers cancel with and without crawling, the natural order of menu items, and when a new URL
 * needs loading. Request is a bare IRequest carrying only the Url that the handlers read.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CefSharp.MinimalExample.WinForms.Tests
{
    public class RuleTests
    {
        private class Request : IRequest
        {
            public string Url { get; set; }
        }

        [Fact]
        public void PostcodeParsesAndMatches()
        {
            var postcode = Postcode.Parse("HA4 7ZH");
            Assert.Equal(new[] { "HA4", "7ZH" }, new[] { postcode.FirstPart, postcode.LastPart });
            // An outward code on its own parses with a null LastPart.
            foreach (string outward in new[] { "HA", "HA4", "SW1A" })
                Assert.Equal(new[] { outward, null }, new[] { Postcode.Parse(outward).FirstPart, Postcode.Parse(outward).LastPart });
            // A single letter and a four-character second part are both expected to throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => Postcode.Parse(" H "));
            Assert.Throws<ArgumentException>(() => Postcode.Parse("SW1A 1AAA"));
            // Case and spacing are ignored: "ha47zh" completely matches "HA4 7ZH", but a complete
            // match needs both parts equal, so an outward-only postcode fails either way round.
            Assert.True(postcode.IsCompleteMatch(Postcode.Parse("ha47zh")));
            Assert.False(postcode.IsCompleteMatch(Postcode.Parse("HA4 7ZJ")));
            Assert.False(postcode.IsCompleteMatch(Postcode.Parse("HA4")));
            Assert.False(Postcode.Parse("HA4").IsCompleteMatch(postcode));
            // A partial match needs only the first part, so 7ZJ still matches.
            Assert.True(postcode.IsPartialMatch(Postcode.Parse("ha4 7zj")));
        }

        [Fact]
        public void RequestHandlersBlockAdsAlwaysAndMediaWhileCrawling()
        {
            IRequestHandler requestHandler = new ProppedRequestHandler();
            bool disableDefaultHandling = false;
            // A true result from OnBeforeBrowse cancels the navigation, so the ad host is blocked
            // and the site is not.
            Assert.True(requestHandler.OnBeforeBrowse(null, null, null, new Request { Url = "https://googlesyndication.com/ad" }, false, false));
            Assert.False(requestHandler.OnBeforeBrowse(null, null, null, new Request { Url = "https://www.zoopla.co.uk/" }, false, false));
            IResourceRequestHandler resourceHandler = requestHandler.GetResourceRequestHandler(null, null, null, new Request(), false, false, null, ref disableDefaultHandling);
            Assert.IsType<ProppedResourceRequestHandler>(resourceHandler);
            Func<string, CefReturnValue> load = url => resourceHandler.OnBeforeResourceLoad(null, null, null, new Request { Url = url }, null);
            // The mixed case in these URLs expects matching that ignores case, for hosts and for
            // the Analytics.js path alike.
            string[] ads = { "https://GoogleSyndication.com", "https://googletagmanager.com", "https://ad.DoubleClick.net", "https://js.newrelic.com", "https://x.com/Analytics.js" };
            string[] media = { "https://x.com/a.JPG", "https://x.com/a.png", "https://x.com/f.woff", "https://x.com/f.woff2", "https://vimeo.com/1", "https://cdn.ampproject.org", "https://audioagent.com" };
            // When not crawling, only the ad URLs are cancelled and media still loads.
            Assert.All(ads.Concat(media), url => Assert.Equal(ads.Contains(url) ? CefReturnValue.Cancel : CefReturnValue.Continue, load(url)));
            try
            {
                // Crawling is static and shared by every handler, so finally clears it for tests
                // that run after this one.
                ProppedResourceRequestHandler.Crawling = true;
                Assert.All(ads.Concat(media), url => Assert.Equal(CefReturnValue.Cancel, load(url)));
                // While crawling, the site's own pages still load.
                Assert.Equal(CefReturnValue.Continue, load("https://www.zoopla.co.uk/"));
            }
            finally
            {
                ProppedResourceRequestHandler.Crawling = false;
            }
        }

        [Fact]
        public void ToolStripItemsSortInNaturalOrder()
        {
            var items = new[] { "Item 11", "item 2", "Item 1" }.Select(text => new ToolStripMenuItem(text)).ToArray();
            // "item 2" is expected between "Item 1" and "Item 11", so case is ignored and numbers
            // compare by value.
            Array.Sort(items, new ToolStripItemComparer());
            Assert.Equal(new[] { "Item 1", "item 2", "Item 11" }, items.Select(item => item.Text));
        }

        [Fact]
        public void LoadUrlIsNeededOnlyForADifferentUrl()
        {
            var loadUrlNeeded = new LoadUrlNeeded("https://a.example/");
            // A new URL is needed only when NewUrl is set and differs from the URL given at
            // construction.
            Assert.False(loadUrlNeeded.IsNeeded());
            loadUrlNeeded.NewUrl = "https://a.example/";
            Assert.False(loadUrlNeeded.IsNeeded());
            loadUrlNeeded.NewUrl = "https://b.example/";
            Assert.True(loadUrlNeeded.IsNeeded());
        }
    }
}
