// Stand-in for the WebView2 browser control, whose runtime is Windows-only: it loads a page's HTML over HTTP,
// lets WebResourceRequested answer the requests that match a filter, and runs no script but reading the HTML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2WebResourceContext { All, Image }

    public class CoreWebView2WebResourceResponse
    {
        internal int StatusCode;
    }

    public class CoreWebView2Environment
    {
        /// <summary>
        /// This stub keeps only the status code and drops the content, reason phrase and headers.
        /// WebView2 builds its response from all of them.
        /// </summary>
        public CoreWebView2WebResourceResponse CreateWebResourceResponse(System.IO.Stream Content, int StatusCode, string ReasonPhrase, string Headers)
        {
            return new CoreWebView2WebResourceResponse { StatusCode = StatusCode };
        }
    }

    public class CoreWebView2WebResourceRequestedEventArgs : EventArgs
    {
        public CoreWebView2WebResourceResponse Response { get; set; }
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; internal set; }
    }

    public class CoreWebView2
    {
        readonly List<Regex> documentFilters = new List<Regex>();
        string html = "";

        public CoreWebView2Environment Environment { get; } = new CoreWebView2Environment();
        public event EventHandler<CoreWebView2WebResourceRequestedEventArgs> WebResourceRequested;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public void AddWebResourceRequestedFilter(string uri, CoreWebView2WebResourceContext ResourceContext)
        {
            // This stub ignores Image-context filters, so image requests are never intercepted.
            // WebView2 raises WebResourceRequested for matching image requests too.
            if (ResourceContext != CoreWebView2WebResourceContext.Image)
                documentFilters.Add(new Regex("^" + Regex.Escape(uri).Replace(@"\*", ".*") + "$"));
        }

        public async void Navigate(string uri)
        {
            CoreWebView2WebResourceRequestedEventArgs request = new CoreWebView2WebResourceRequestedEventArgs();
            if (documentFilters.Any(f => f.IsMatch(uri)))
                WebResourceRequested?.Invoke(this, request);
            bool success = request.Response == null || request.Response.StatusCode / 100 == 2;
            html = "";
            try
            {
                if (request.Response == null)
                    html = await new WebClient { Encoding = Encoding.UTF8 }.DownloadStringTaskAsync(uri);
            }
            catch (WebException)
            {
                success = false;
            }
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs { IsSuccess = success });
        }

        public Task<string> ExecuteScriptAsync(string javaScript)
        {
            // This stub runs no script. Any script other than the outerHTML read gives "null",
            // whereas WebView2 runs the JavaScript in the page.
            return Task.FromResult(javaScript == "document.documentElement.outerHTML" ? JsonConvert.SerializeObject(html) : "null");
        }
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        public CoreWebView2 CoreWebView2 { get; private set; }
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            if (CoreWebView2 == null)
            {
                CoreWebView2 = new CoreWebView2();
                CoreWebView2.NavigationCompleted += (s, e) => NavigationCompleted?.Invoke(this, e);
            }
            return Task.FromResult(0);
        }
    }
}
