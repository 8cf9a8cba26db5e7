// Stand-in for CefSharp, the embedded Chromium browser, which can't run here. It holds only what
// the program calls: no rendering and no script engine. A page's load finishing is the
// FrameLoadEnd event, raised once after the control's handle is created, and a script sent to a
// page is printed as one line on standard output.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CefSharp
{
    public interface IBrowserProcessHandler { }
    public interface IWebBrowser { }
    public interface IBrowser { }
    public interface IFrame { }
    public interface IRequestCallback { }

    public interface IRequest
    {
        string Url { get; }
    }

    public enum CefReturnValue { Cancel, Continue }

    public interface IRequestHandler
    {
        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect);
        IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling);
    }

    public interface IResourceRequestHandler
    {
        CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback);
    }

    public class FrameLoadEndEventArgs : EventArgs { }

    public class BindingOptions
    {
        public static BindingOptions DefaultBinder { get; } = new BindingOptions();
    }

    public static class Cef
    {
        public static void EnableHighDPISupport() { }

        /// <summary>
        /// Here Initialize ignores its arguments and always returns true; CefSharp starts the
        /// browser process with the settings and returns whether it succeeded.
        /// </summary>
        public static bool Initialize(WinForms.CefSettings settings, bool shutdownOnProcessExit, IBrowserProcessHandler browserProcessHandler)
        {
            return true;
        }
    }

    public static class WebBrowserExtensions
    {
        public static void ExecuteScriptAsync(this IWebBrowser browser, string script)
        {
            // No page runs the script here; CefSharp runs it in the browser's main frame without
            // waiting for a result.
            Console.WriteLine(script.Replace("\r", " ").Replace("\n", " "));
        }
    }
}

namespace CefSharp.Handler
{
    public class RequestHandler : IRequestHandler
    {
        bool IRequestHandler.OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            return OnBeforeBrowse(chromiumWebBrowser, browser, frame, request, userGesture, isRedirect);
        }

        IResourceRequestHandler IRequestHandler.GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return GetResourceRequestHandler(chromiumWebBrowser, browser, frame, request, isNavigation, isDownload, requestInitiator, ref disableDefaultHandling);
        }

        protected virtual bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            return false;
        }

        protected virtual IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return null;
        }
    }

    public class ResourceRequestHandler : IResourceRequestHandler
    {
        CefReturnValue IResourceRequestHandler.OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            return OnBeforeResourceLoad(chromiumWebBrowser, browser, frame, request, callback);
        }

        protected virtual CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            return CefReturnValue.Continue;
        }
    }
}

namespace CefSharp.WinForms
{
    public class CefSettings
    {
        public string CachePath { get; set; }
    }

    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private bool loaded;

        public ChromiumWebBrowser(string address)
        {
            Address = address;
        }

        public string Address { get; private set; }
        public IRequestHandler RequestHandler { get; set; }
        public Internals.JavascriptObjectRepository JavascriptObjectRepository { get; } = new Internals.JavascriptObjectRepository();

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (loaded)
                return;
            loaded = true;
            // Raised here only on the control's own thread with empty arguments, whereas CefSharp
            // raises FrameLoadEnd on one of its own threads, with the frame, URL and status code,
            // each time a frame finishes loading.
            BeginInvoke((Action)(() => FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs())));
        }
    }
}

namespace CefSharp.WinForms.Internals
{
    /// <summary>
    /// The objects that pages may call, by the name that they are bound under.
    /// </summary>
    public class JavascriptObjectRepository
    {
        public Dictionary<string, object> Objects { get; } = new Dictionary<string, object>();

        public void Register(string name, object objectToBind, bool isAsync, BindingOptions options)
        {
            // isAsync and options are ignored and nothing is exposed to pages; CefSharp makes the
            // object callable from page script under the name.
            Objects.Add(name, objectToBind);
        }
    }
}
