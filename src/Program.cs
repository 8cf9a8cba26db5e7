/*
 * Hosts a CefSharp WinForms browser and supplies small helpers used around it. Main initializes
 * CEF with a local cache folder, creates the data directory and runs the browser form.
 * ProppedRequestHandler gives each resource request a new ProppedResourceRequestHandler, whose
 * shared static Crawling flag widens the set of blocked URLs. Postcode splits postcodes into
 * outward and inward halves for matching, and LoadUrlNeeded tracks whether a navigation target
 * changed. The guide form records in the registry that it has been seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using CefSharp;
using CefSharp.Handler;
using CefSharp.WinForms;
using CefSharp.WinForms.Internals;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace CefSharp.MinimalExample.WinForms
{
	/// <summary>
	/// Combo box item: the list shows Text through ToString, while Value carries the payload.
	/// </summary>
	public class ComboBoxItem
	{
		public string Text { get; set; }
		public Object Value { get; set; }

		public override string ToString()
		{
			return Text;
		}
	}
  public class OptionComparer : System.Collections.IComparer
  {
    [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
    private static extern int StrCmpLogicalW(String x, String y);

    /// <summary>
    /// Both items are cast to KeyValuePair&lt;string, string&gt;, so any other item type throws
    /// InvalidCastException. Values are compared with runs of digits read as numbers, so "Page 2"
    /// sorts before "Page 10".
    /// </summary>
    public int Compare(object x, object y)
    {
      KeyValuePair<string, string> listItemX = (KeyValuePair<string, string>)x;
      KeyValuePair<string, string> listItemY = (KeyValuePair<string, string>)y;

      return StrCmpLogicalW(listItemX.Value, listItemY.Value);
    }
  }

  public class CustomToolStripMenuRenderer : ToolStripProfessionalRenderer
  {
    /// <summary>
    /// The base background is drawn only for enabled items, so disabled items get no hover
    /// highlight.
    /// </summary>
    protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
    {
      if (e.Item.Enabled)
        base.OnRenderMenuItemBackground(e);
    }

    protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
    {
      if (e.Item.Enabled)
        base.OnRenderButtonBackground(e);
    }
  }

  public class FailedUnitTestException : Exception
  {
  }

	/// <summary>
	/// Holds the current URL and an optional replacement, and reports whether navigating to the
	/// replacement is needed.
	/// </summary>
	public class LoadUrlNeeded
	{
		private readonly string _existingUrl;
		private string _newUrl;

		public LoadUrlNeeded (string existingUrl)
		{
			_existingUrl = existingUrl;
		}

		public string ExistingUrl
		{
			get
			{
				return _existingUrl;
			}
		}

		public string NewUrl
		{
			get
			{
				return (!string.IsNullOrEmpty(_newUrl) ? _newUrl : _existingUrl);
			}

			// Null or empty values are ignored, so a replacement once set can be changed but never
			// cleared.
			set
			{
			  if (!string.IsNullOrEmpty(value))
					_newUrl = value;
			}
		}

		/// <summary>
		/// True only when a non-empty URL different from the existing one was set. Assigning the
		/// existing URL again gives false.
		/// </summary>
		public bool IsNeeded()
		{
			return NewUrl != _existingUrl;	
		}
	}

	public class Postcode
	{
	  public string FirstPart { get; private set; }
	  public string LastPart { get; private set; }

	  public static Postcode Parse(string postcode)
	  {
	    // Parse a postcode string into two part format e.g. HA4 7ZH -> (HA4, 7ZH)

	    // Strip spaces and trim whitespace
	    postcode = postcode.Trim().Replace(" ", "");

	    // Check against valid postcode format and length
	    if (postcode.Length < 2 || postcode.Length > 7) throw new ArgumentException("Postcode is not valid");

      var parsedPostcode = new Postcode();

	    // A two-character input is kept whole as the outward part.
	    if (postcode.Length == 2)
	    {
        parsedPostcode.FirstPart = postcode;

        return parsedPostcode;
      }

      // The last three characters form the inward part, so "SW1A1AA" gives "SW1A" and "1AA". If
      // fewer than two characters remain, as with "AB12" leaving "A", the whole string becomes
      // FirstPart and LastPart stays null.
      parsedPostcode.FirstPart = postcode.Substring(0, postcode.Length - 3);

      if (parsedPostcode.FirstPart.Length < 2)
	    {
        parsedPostcode.FirstPart = postcode;
	    }
	    else
	    {
	      parsedPostcode.LastPart = postcode.Substring(parsedPostcode.FirstPart.Length);
	    }

	    if (parsedPostcode.LastPart != null && parsedPostcode.LastPart.Length != 3)
	      throw new ArgumentException("Postcode is not valid");

	    return parsedPostcode;
	  }

	  public bool IsCompleteMatch(Postcode postcode)
	  {
	    // Comparison ignores case. The null-conditional calls let two outward-only postcodes
	    // match, since null equals null, while an outward-only postcode never matches a full one.
	    if (postcode.FirstPart.ToLower() == FirstPart.ToLower() && postcode.LastPart?.ToLower() == LastPart?.ToLower())
	      return true;

      return false;
	  }

	  /// <summary>
	  /// Only the outward parts are compared, so "AB1 2CD" partially matches "ab1".
	  /// </summary>
	  public bool IsPartialMatch(Postcode postcode)
	  {
	    if (postcode.FirstPart.ToLower() == FirstPart.ToLower())
	      return true;

      return false;
	  }

	  public override string ToString()
	  {
	    // Outward-only postcodes render with a trailing space.
	    return FirstPart + " " + LastPart;
	  }
  }

	public class Program
  {
    /// <summary>
    /// WinForms needs its UI thread in a single-threaded apartment.
    /// </summary>
    [STAThread]
    public static int Main(string[] args)
	  {
	    // Once the current time passes a fixed cutoff, the app shows an update notice and exits
	    // with 0 before CEF starts.
	    if (DateTime.Now > DateTime.Parse("Jun 30, 2020"))
	    {
	      MessageBox.Show("An update is available, please download it from the Propped website: http://www.download-site.example", "Update available", MessageBoxButtons.OK, MessageBoxIcon.Information);
	      return 0;
      }

			Cef.EnableHighDPISupport();

      var settings = new CefSettings { CachePath = System.IO.Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CefSharp\\Cache") };

      // shutdownOnProcessExit makes CefSharp shut CEF down when the process ends, so Main never
      // calls Cef.Shutdown itself.
      Cef.Initialize(settings, shutdownOnProcessExit: true, browserProcessHandler: null);

      // Does nothing if the folder exists, and runs before any form can write into it.
      Directory.CreateDirectory(OptionsForm.DataDirectory);

	    Application.Run(new BrowserForm());

      return 0;
    }
  }

  public class GettingStartedGuide : WebForm
  {
    public GettingStartedGuide() : base("GettingStartedGuide.html")
    {
      FormClosing += GettingStartedGuide_FormClosing;
    }

    private void GettingStartedGuide_FormClosing(object sender, FormClosingEventArgs e)
    {
      // The key is opened writable because the flag may be set below. A missing key gives null and
      // is created in the else branch.
      RegistryKey settings = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Propped", true);

      if (settings != null)
      {
        // Convert.ToBoolean(null) is false, so a missing value counts as not shown. The string
        // that SetValue stores for a bool converts back to true.
        bool shownGettingStartGuide = Convert.ToBoolean(settings.GetValue("GettingStartedGuideShown"));
        if (shownGettingStartGuide)
        {
          settings.Close();
          return;
        }
      }
      else
      {
        settings = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Propped");
      }

      // Reached only on the first close, so the notice below appears once per user.
      settings.SetValue("GettingStartedGuideShown", true);
      settings.Close();
      MessageBox.Show("The Getting Started guide won't be shown again when you run Propped, however it can still be accessed from the Help menu.",
        "How to access the Getting Started Guide in the future",
        MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
  }

  public class ProppedRequestHandler : RequestHandler
	{
		/// <summary>
		/// A new handler is returned for each request, and the crawl switch it reads is static, so
		/// no per-request state is lost.
		/// </summary>
		protected override IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
		{
			return new ProppedResourceRequestHandler();
		}

	  /// <summary>
	  /// Returning true cancels the navigation. This match is case-sensitive, unlike the lowercased
	  /// checks in the resource handler.
	  /// </summary>
	  protected override bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
		{

			if (request.Url.Contains("googlesyndication"))
			{
				return true;
			}

			return false;
		}


  }


  public class ProppedResourceRequestHandler : ResourceRequestHandler
  {
    /// <summary>
    /// Static and shared by every handler instance, so setting it changes filtering for all later
    /// requests.
    /// </summary>
    public static bool Crawling = false;
    protected override CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
    {
      // Lowercased once, so every check below ignores case.
      string uri = request.Url.ToLower();

      if (uri.Contains("googlesyndication"))
      {
        return CefReturnValue.Cancel;
      }

      if (uri.Contains("googletagmanager"))
        return CefReturnValue.Cancel;

      if (uri.Contains("doubleclick"))
        return CefReturnValue.Cancel;

      if (uri.Contains("newrelic"))
        return CefReturnValue.Cancel;

      //Contains analytics or analytic?
      if (uri.Contains("analytic"))
        return CefReturnValue.Cancel;

      // When not crawling, only the tracker and ad hosts above are blocked and everything else
      // loads.
      if (!Crawling)
        return base.OnBeforeResourceLoad(chromiumWebBrowser, browser, frame, request, callback);

      // Suffix checks match only when the extension ends the URL, so "logo.png?v=2" still loads.
      if (uri.EndsWith(".jpg"))
        return CefReturnValue.Cancel;

      if (uri.EndsWith(".png"))
        return CefReturnValue.Cancel;

      if (uri.EndsWith(".woff")) //Icon fonts
        return CefReturnValue.Cancel;

      if (uri.EndsWith(".woff2")) //Icon fonts
        return CefReturnValue.Cancel;

      if (uri.Contains("vimeo"))
        return CefReturnValue.Cancel;

      if (uri.Contains("ampproject"))
        return CefReturnValue.Cancel;

      if (uri.Contains("audioagent"))
        return CefReturnValue.Cancel;


      return base.OnBeforeResourceLoad(chromiumWebBrowser, browser, frame, request, callback);
    }
	}
}
