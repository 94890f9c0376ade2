/*
 * Drives a WebView2 browser through a marketplace search in two phases. GetList walks result pages
 * and collects product links into Session.Targets until the limit is met or a page adds nothing
 * new. GetDetail then opens each target, takes the page title and the first phone number found,
 * and appends a Lead to Result. Run state lives in Session, which is stored as JSON beside the
 * executable and reloaded on start, so an interrupted detail phase resumes through
 * RestoreRunningState. Leads are kept in a LiteDB file under a user-chosen list and can be
 * exported to Excel, and SetRunningState and ResetToIdleState bracket each run.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using LiteDB;
using Microsoft.Web.WebView2.Core;
using MiniExcelLibs;
using Newtonsoft.Json;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmBukalapakComX : FrmWithCallBack
    {
        /// <summary>
        /// Shared by every handler in the form. On load it is replaced by the saved copy, and
        /// SaveSession serializes it as a whole.
        /// </summary>
        internal AppSession Session;
        /// <summary>
        /// One instance for the form's lifetime, used only by Pause to pick delay lengths.
        /// </summary>
        readonly Random random = new Random();

        public FrmBukalapakComX()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resolves against the application's base directory rather than the working directory, so
        /// the session file and Leads.db are found however the program was started.
        /// </summary>
        static string FileBeside(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        async void FrmBukalapakComX_Load(object sender, EventArgs e)
        {
            // Load reads the file named after the form class, while SaveSession writes
            // Session.Code + ".json". A saved run is picked up again only when those two names
            // agree.
            string file = FileBeside(nameof(FrmBukalapakComX) + ".json");
            Session = File.Exists(file) ? JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(file)) : new AppSession(nameof(FrmBukalapakComX), Text, new AppSettings());
            // A saved session may have been written mid-run. Clearing the flag keeps the run loops
            // inactive until the user or RestoreRunningState starts a run.
            Session.IsProcessing = false;
            // GetDetail checks Result.Datas to skip targets whose URL already has a lead, so
            // restoring saved results here lets a resumed run continue instead of starting over.
            Result.Datas = Session.Results;
            BtnProses.Text = BaseConfig<CT>.Current.Start;
            LoadLists();
            // WebView2 must finish initializing before filters can be registered or pages opened,
            // which is why this await comes before the calls below.
            await Browser.EnsureCoreWebView2Async();
            ApplyFilterUrls();
            // When images are off, image resources get a wildcard filter.
            if (!Session.IsLoadImage)
                Browser.InitFilterUrl(new[] { "*" }, CoreWebView2WebResourceContext.Image);
            // Runs last, so a resumed detail phase starts only after the browser and filters are
            // ready.
            RestoreRunningState();
        }

        async void BtnProses_Click(object sender, EventArgs e)
        {
            // The same button starts and stops. A click during a run ends it, and the loops in
            // GetList and GetDetail see IsProcessing false at their next check.
            if (Session.IsProcessing)
            {
                ResetToIdleState();
                return;
            }
            Session.SearchKeyword = Keyword.Text;
            Session.Category = Category.Text;
            Session.TargetLimit = (int)LimitResults.Value;
            // Targets and seen IDs are cleared for each run. Otherwise links from a previous
            // search would count toward the limit or be skipped as duplicates.
            Session.Targets.Clear();
            Session.ListIds.Clear();
            Result.Datas.Clear();
            Result.Reload();
            SetRunningState();
            // GetList returns normally both on completion and after a Stop click, so IsProcessing
            // decides whether the detail phase starts.
            await GetList();
            if (Session.IsProcessing)
                GetDetail();
        }

        async Task GetList()
        {
            string path = GetCategoryId(Session.Category);
            // Page lives on Session so a saved copy records how far the listing got. The loop also
            // ends once a Stop click clears IsProcessing.
            for (Session.Page = 1; Session.IsProcessing; Session.Page++)
            {
                await Open(BaseConfig<CT>.Current.BaseUrl + "/" + (path == "" ? "products" : path) + "?search[keywords]=" + Uri.EscapeDataString(Session.SearchKeyword) + "&page=" + Session.Page);
                await Pause(Session.Settings.IntervalListMin, Session.Settings.IntervalListMax);
                int found = Session.Targets.Count;
                foreach (Match link in Regex.Matches(await Browser.GetHtml(), "href=\"[^\"]*?(/p/[^\"?#]+)"))
                {
                    string id = link.Groups[1].Value;
                    // ListIds drops duplicates both within a page and across pages. Links beyond
                    // TargetLimit are ignored, but the rest of the page is still scanned.
                    if (Session.Targets.Count < Session.TargetLimit && !Session.ListIds.Contains(id))
                    {
                        Session.ListIds.Add(id);
                        // The URL is BaseUrl plus the captured path, which already begins with a
                        // slash.
                        Session.Targets.Add(new LeadTarget { Id = id, Url = BaseConfig<CT>.Current.BaseUrl + id });
                    }
                }
                // Stops when the limit is met or a page added no new target, which covers an empty
                // last page and a site that repeats its final page. Example: with limit 50 and 48
                // targets after page 3, page 4 adds 2 and the loop returns without the next-page
                // pause.
                if (Session.Targets.Count >= Session.TargetLimit || Session.Targets.Count == found)
                    return;
                await Pause(Session.Settings.IntervalNextPageMin, Session.Settings.IntervalNextPageMax);
            }
        }

        async void GetDetail()
        {
            // Marks the session as being in the detail phase, so a copy saved now is resumed by
            // RestoreRunningState. SaveSession(false) clears the mark.
            Session.LastProcess = Module1.SERT("↫↉↘↨↉↘\u218Dↅↀ", 862527980);
            Progres.Maximum = Session.Targets.Count;
            // On resume the bar starts at the number of leads already held.
            Progres.Value = Result.Datas.Count;
            // Targets whose URL already has a lead are skipped. ToList takes a snapshot first,
            // because Result.Datas grows inside the loop and the filter would otherwise be
            // evaluated lazily against it.
            foreach (LeadTarget target in Session.Targets.Where(t => !Result.Datas.Any(l => l.Url == t.Url)).ToList())
            {
                // Open is skipped once stopped. The check that follows also catches a Stop click
                // that arrived while the page was loading.
                bool loaded = Session.IsProcessing && await Open(target.Url);
                if (!Session.IsProcessing)
                    return;
                if (loaded)
                {
                    string html = await Browser.GetHtml();
                    // Name is the HTML-decoded page title, or empty if there is none. Phone is the
                    // first number FindPhone finds anywhere in the page, or empty.
                    Result.Datas.Add(new Lead { Name = WebUtility.HtmlDecode(Regex.Match(html, "<title>(.*?)</title>").Groups[1].Value), Phone = FindPhone(html), Url = target.Url });
                    Result.Reload();
                }
                // A failed load still advances the bar, so the bar ends at the target count. Such
                // a target gets no lead, only the log entry written by Open.
                AdvanceProgress();
                await Pause(Session.Settings.IntervalDetailMin, Session.Settings.IntervalDetailMax);
            }
            // Skipped after a Stop click, because the click has already reset the form and saved.
            if (Session.IsProcessing)
                ResetToIdleState();
        }

        internal static string FindPhone(string html)
        {
            // Matches Indonesian mobile numbers: an optional +62, 62 or 0, then 8, then 7 to 11
            // more digits. The match may not touch other digits, and may not follow a plus.
            // Example: "Call 081234567890." yields 081234567890, and 6281234567 matches as 62, 8
            // and seven digits.
            Match phone = Regex.Match(html, @"(?<![\d+])(\+?62|0)8\d{7,11}(?!\d)");
            return phone.Success ? phone.Value : "";
        }

        async Task<bool> Open(string url)
        {
            Waiting.Visible = true;
            TimerWaiting.Start();
            bool success = await Browser.Open(url);
            HideWaitingIndicator();
            if (!success)
                Session.Logs.Add(new Log { Time = DateTime.Now, Message = "Failed to load " + url });
            return success;
        }

        Task Pause(int min, int max)
        {
            // Random.Next excludes its upper bound, so max + 1 lets max itself be drawn; min and
            // max are in seconds. Example: 2 and 5 give a delay of 2000 to 5000 ms. Next throws if
            // min exceeds max + 1.
            return Task.Delay(random.Next(min, max + 1) * 1000);
        }

        void SaveSession(bool resumable)
        {
            Session.SetData(Result.Datas, Session.Logs);
            // When the save is not resumable, the detail marker is cleared so the next start does
            // not resume.
            if (!resumable)
                Session.LastProcess = "";
            File.WriteAllText(FileBeside(Session.Code + ".json"), JsonConvert.SerializeObject(Session));
        }

        void RestoreRunningState()
        {
            BtnContinue.Visible = false;

            if (Session.LastProcess == Module1.SERT("↫↉↘↨↉↘\u218Dↅↀ", 862527980))
            {
                SetRunningState();
                GetDetail();
            }
        }

        void SetRunningState()
        {
            // Controls are locked before a run or the detail fetch starts so settings cannot change
            // mid-run; ResetToIdleState re-enables them.
            Category.Enabled = LimitResults.Enabled = SaveToList.Enabled = BtnOtherOptions.Enabled = BtnActions.Enabled = false;
            Progres.Visible = true;
            BtnExportToExcel.Visible = false;
            Session.IsProcessing = true;
            Session.IsStopScroll = true;
            BtnProses.Text = BaseConfig<CT>.Current.Stop;
            BtnProses.Enabled = true;

            // The periodic save timers run only during a run; ResetToIdleState turns them off.
            timerSaveSetting.Enabled = timerSaveToDb.Enabled = true;
        }

        void HideWaitingIndicator()
        {
            TimerWaiting.Stop();
            Waiting.Visible = false;
        }

        void ApplyFilterUrls()
        {
            if (!string.IsNullOrEmpty(Session.Settings.FilterUrls))
            {
                // Empty entries are kept by StringSplitOptions.None and passed to the browser
                // along with the rest.
                string[] url_filters = Session.Settings.FilterUrls.Split(Module1.SERT("螡", 1811974109), System.StringSplitOptions.None);
                Browser.InitFilterUrl(url_filters, CoreWebView2WebResourceContext.All);
            }
        }

        void ResetToIdleState()
        {
            // IsProcessing is cleared before the saves, so loops still awaiting a page or pause
            // stop at their next check.
            Session.IsStopScroll = true;
            Session.IsProcessing = false;

            Category.Enabled = true;
            LimitResults.Enabled = true;
            SaveToList.Enabled = true;
            BtnAddList.Enabled = true;
            BtnRefreshList.Enabled = true;
            BtnOtherOptions.Enabled = true;
            BtnActions.Enabled = true;
            BtnProses.Text = BaseConfig<CT>.Current.Start;
            BtnProses.Enabled = true;
            Progres.Visible = false;
            BtnExportToExcel.Visible = (Result.Datas.Count > 0);

            timerSaveSetting.Enabled = timerSaveToDb.Enabled = false;

            Session.LastUpdate = DateTime.UtcNow;
            // Leads are written to the database before the session file is written.
            SaveToDb();
            SaveSession(false);
        }

        void AdvanceProgress()
        {
            Progres.Value = Progres.Value + 1;
        }

        static LiteDatabase OpenDb()
        {
            return new LiteDatabase(FileBeside("Leads.db"));
        }

        void LoadLists()
        {
            using (LiteDatabase db = OpenDb())
            {
                SaveToList.Items.Clear();
                // Each list is a document whose _id is its name, and the box shows those names.
                SaveToList.Items.AddRange(db.GetCollection("lists").FindAll().Select(list => (object)list["_id"].AsString).ToArray());
            }
        }

        void BtnAddList_Click(object sender, EventArgs e)
        {
            string name = SaveToList.Text.Trim();
            if (name == "")
            {
                MessageBox.Show(this, "Type the name of the new list.", Text);
                return;
            }
            using (LiteDatabase db = OpenDb())
                db.GetCollection("lists").Upsert(new BsonDocument { ["_id"] = name });
            LoadLists();
            // LoadLists runs first so that the new name is already among the items when it is
            // selected.
            SaveToList.SelectedItem = name;
        }

        void SaveToDb()
        {
            string list = SaveToList.SelectedItem as string;
            // With no list selected nothing is written and no lead is marked saved, so a later
            // save can still store them.
            if (list == null)
            {
                Session.Logs.Add(new Log { Time = DateTime.Now, Message = "No list chosen: leads are not saved" });
                return;
            }
            using (LiteDatabase db = OpenDb())
            {
                ILiteCollection<BsonDocument> leads = db.GetCollection("leads");
                foreach (Lead lead in Result.Datas.Where(l => !l.IsSaved))
                {
                    // Marked before the filter, so ignored leads are not counted again on the next
                    // save.
                    lead.IsSaved = true;
                    // Ignores a lead with no phone when only phone leads are wanted, and any phone
                    // not beginning with the configured prefix. An empty prefix lets every phone
                    // pass, but a non-empty prefix also rejects leads with no phone.
                    if ((lead.Phone == "" && Session.Settings.IsSaveOnlyHasPhone) || !lead.Phone.StartsWith(Session.Settings.FilterPhoneInitial))
                    {
                        Session.JmlIgnored++;
                        continue;
                    }
                    // The key is the list name, a newline, then the phone, or the URL when there
                    // is no phone. The same number is stored once per list, while other lists keep
                    // their own copy. Upsert returns true on insert and false when it replaced a
                    // document.
                    if (leads.Upsert(new BsonDocument { ["_id"] = list + "\n" + (lead.Phone == "" ? lead.Url : lead.Phone), ["List"] = list, ["Name"] = lead.Name, ["Phone"] = lead.Phone, ["Url"] = lead.Url }))
                        Session.JmlInsert++;
                    else
                        Session.JmlUpdate++;
                }
            }
        }

        void BtnExportToExcel_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Excel|*.xlsx" })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    ExportToExcel(dialog.FileName);
        }

        internal void ExportToExcel(string file)
        {
            // Only Name, Phone and Url are written, and an existing file is overwritten.
            MiniExcel.SaveAs(file, Result.Datas.Select(lead => new { lead.Name, lead.Phone, lead.Url }), overwriteFile: true);
        }

        void BtnOtherOptions_Click(object sender, EventArgs e)
        {
            using (Form dialog = new Form { Text = BtnOtherOptions.Text })
            {
                // The grid edits Session.Settings in place, so changes apply as soon as they are
                // made.
                dialog.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = Session.Settings });
                dialog.ShowDialog(this);
            }
            // Saved as not resumable. This button is disabled during a run, so there is no detail
            // phase to preserve.
            SaveSession(false);
        }
    }
}
