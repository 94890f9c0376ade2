/*
 * Wraps the WebView2 control so a page load can be awaited. Open starts a navigation and returns a
 * task, and the NavigationCompleted handler set up in the constructor ends that task through
 * EndLoading with the success flag. EndLoading can also be called from outside to end a stalled
 * load with false. InitFilterUrl answers requests that match the given patterns with a 403
 * response, and GetHtml reads the loaded page's markup. CoreWebView2 must already exist before
 * these methods run.
 */
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

namespace Obsalin
{
    public class Browser : WebView2
    {
        /// <summary>
        /// Each Open replaces this task source, so a task from an earlier Open that has not ended
        /// is never completed.
        /// </summary>
        TaskCompletionSource<bool> loading;

        public Browser()
        {
            NavigationCompleted += (s, e) => EndLoading(e.IsSuccess);
        }

        public void InitFilterUrl(string[] urls, CoreWebView2WebResourceContext context)
        {
            foreach (string url in urls)
                CoreWebView2.AddWebResourceRequestedFilter(url, context);
            // Removing the handler before adding it keeps Block subscribed only once when
            // InitFilterUrl is called more than once.
            CoreWebView2.WebResourceRequested -= Block;
            CoreWebView2.WebResourceRequested += Block;
        }

        void Block(object sender, CoreWebView2WebResourceRequestedEventArgs e)
        {
            e.Response = CoreWebView2.Environment.CreateWebResourceResponse(null, 403, "Blocked", "");
        }

        public Task<bool> Open(string url)
        {
            loading = new TaskCompletionSource<bool>();
            CoreWebView2.Navigate(url);
            return loading.Task;
        }

        public void EndLoading(bool success)
        {
            // TrySetResult lets only the first ending count, so a later call (say from a timeout
            // after the navigation has finished) is ignored. The null check covers a call made
            // before any Open.
            loading?.TrySetResult(success);
        }

        public async Task<string> GetHtml()
        {
            // ExecuteScriptAsync returns the script's value as JSON, so the HTML arrives as a
            // quoted JSON string and deserializing it gives back the raw markup.
            return JsonConvert.DeserializeObject<string>(await CoreWebView2.ExecuteScriptAsync("document.documentElement.outerHTML"));
        }
    }
}
