// Stand-in for the marketplace site, which can't be reached here: search and listing pages computed from
// listings.json beside it. Start: mono Site.exe PORT (it listens on 127.0.0.1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace Site
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(int port)
        {
            List<Dictionary<string, string>> listings = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "listings.json")));
            HttpListener http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            new Thread(() =>
            {
                while (true)
                    Answer(http.GetContext(), listings);
            }) { IsBackground = true }.Start();
        }

        static void Answer(HttpListenerContext context, List<Dictionary<string, string>> listings)
        {
            string path = context.Request.Url.AbsolutePath, title = "Search", body;
            if (path.StartsWith("/p/"))
            {
                Dictionary<string, string> listing = listings.FirstOrDefault(l => "/p/" + l["Id"] == path);
                context.Response.StatusCode = listing == null ? 404 : 200;
                title = WebUtility.HtmlEncode(listing?["Title"]);
                body = listing == null ? "" : "<h1>" + title + "</h1><p>Seller: " + WebUtility.HtmlEncode(listing["Seller"]) + "</p><p>" + WebUtility.HtmlEncode(listing["Description"]) + "</p>";
            }
            else
            {
                string keyword = context.Request.QueryString["search[keywords]"] ?? "";
                int page;
                int.TryParse(context.Request.QueryString["page"], out page);
                body = string.Concat(listings.Where(l => l["Title"].IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0).Skip((Math.Max(page, 1) - 1) * 2).Take(2)
                    .Select(l => "<p><a href=\"/p/" + l["Id"] + "\">" + WebUtility.HtmlEncode(l["Title"]) + "</a></p>"));
            }
            byte[] html = Encoding.UTF8.GetBytes("<html><head><title>" + title + "</title></head><body>" + body + "</body></html>");
            context.Response.ContentType = "text/html; charset=utf-8";
            context.Response.OutputStream.Write(html, 0, html.Length);
            context.Response.Close();
        }
    }
}
