/*
 * Drives the real form against the local stub site. The Site field starts the server once on a
 * free loopback port. Run points BaseUrl at that server, removes leftover lead databases and the
 * form's session file, optionally writes a saved session, and then runs the form with a message
 * loop. The test body starts from the Shown event, and any failure is rethrown after the form
 * closes. Until polls a condition, and Search starts a run and waits for it to finish.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using MiniExcelLibs;
using Newtonsoft.Json;
using Obsalin;
using Sunny.UI;
using Xunit;

namespace Tests
{
    public class FormTests
    {
        /// <summary>
        /// The static initializer runs StartSite once, before the first test uses Site.
        /// </summary>
        static readonly string Site = "http://127.0.0.1:" + StartSite();

        static int StartSite()
        {
            // Binding to port 0 lets the system pick a free port. The listener is stopped again so
            // the server can bind that same port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            global::Site.Server.Start(port);
            return port;
        }

        static AppSession NewSession(int detailInterval = 0)
        {
            // All list and page intervals are zero so runs do not wait. detailInterval lets a test
            // slow only the detail step, as StopLeavesWhatWasFound does with 1.
            return new AppSession("FrmBukalapakComX", "", new AppSettings { IntervalListMin = 0, IntervalListMax = 0, IntervalNextPageMin = 0, IntervalNextPageMax = 0, IntervalDetailMin = detailInterval, IntervalDetailMax = detailInterval });
        }

        static void Run(AppSession saved, Func<FrmBukalapakComX, Task> use)
        {
            BaseConfig<CT>.Current.BaseUrl = Site;
            // Removes files matching Leads*.db so no leads stored by an earlier test remain.
            foreach (string db in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Leads*.db"))
                File.Delete(db);
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FrmBukalapakComX.json");
            // File.Delete does not throw when the file is missing. When saved is null, the form
            // therefore starts with no session file.
            File.Delete(file);
            if (saved != null)
                File.WriteAllText(file, JsonConvert.SerializeObject(saved));
            FrmBukalapakComX form = new FrmBukalapakComX();
            Exception error = null;
            // Running the body from Shown gives it a live message loop. Exceptions are caught
            // because this is an async void handler. The form closes either way so that
            // Application.Run returns.
            form.Shown += async (s, e) =>
            {
                try
                {
                    await use(form);
                }
                catch (Exception x)
                {
                    error = x;
                }
                form.Close();
            };
            Application.Run(form);
            // Capture keeps the original stack trace when the error is rethrown on the test
            // thread.
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        static async Task Until(Func<bool> done)
        {
            // Polls at most 200 times, 50 ms apart, which is about ten seconds. done is checked
            // once more by the assertion, so a condition met during the last delay still passes.
            for (int i = 0; i < 200 && !done(); i++)
                await Task.Delay(50);
            Assert.True(done());
        }

        static Task Search(FrmBukalapakComX form, string keyword)
        {
            form.Keyword.Text = keyword;
            // The stub site serves two matches per page, so a limit of 3 needs its second page.
            form.LimitResults.Value = 3;
            form.BtnProses.PerformClick();
            // The click returns while the run keeps going, so the wait is on IsProcessing.
            return Until(() => !form.Session.IsProcessing);
        }

        [Fact]
        public void OpensIdle()
        {
            Run(null, form =>
            {
                Assert.Equal(BaseConfig<CT>.Current.Start, form.BtnProses.Text);
                Assert.False(form.BtnContinue.Visible || form.BtnExportToExcel.Visible || form.Session.IsProcessing);
                return Task.FromResult(0);
            });
        }

        [Fact]
        public void RunSavesItsLeadsToTheListAndExportsThem()
        {
            Run(NewSession(), async form =>
            {
                form.SaveToList.Text = "Shoes";
                form.BtnAddList.PerformClick();
                await Search(form, "sepatu");
                // The first search must keep all three leads in site order, including one with an
                // empty phone.
                Assert.Equal(new[] { "081234567890", "+6285711223344", "" }, form.Result.Datas.Select(l => l.Phone));
                form.Session.Settings.IsSaveOnlyHasPhone = true;
                await Search(form, "sepatu");
                form.Session.Settings.FilterPhoneInitial = "08";
                await Search(form, "sepatu");
                // Across the three searches, the later two with the phone-only and "08"-prefix
                // settings on, the counts must each come to three.
                Assert.Equal(new[] { 3, 3, 3 }, new[] { form.Session.JmlInsert, form.Session.JmlUpdate, form.Session.JmlIgnored });
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "leads.xlsx");
                form.ExportToExcel(file);
                // Rows read back from the workbook must carry the grid's names in the same order.
                Assert.Equal(form.Result.Datas.Select(l => l.Name), MiniExcel.Query<Lead>(file).Select(l => l.Name));
            });
        }

        [Fact]
        public void StopLeavesWhatWasFound()
        {
            Run(NewSession(1), async form =>
            {
                // Starts a run with an empty keyword. After the first lead appears, the second
                // click must stop it. After 1.5 s the button must read Start again, only that one
                // lead must remain, and LastProcess must be empty.
                form.BtnProses.PerformClick();
                await Until(() => form.Result.Datas.Count == 1);
                form.BtnProses.PerformClick();
                await Task.Delay(1500);
                Assert.Equal(BaseConfig<CT>.Current.Start, form.BtnProses.Text);
                Assert.Single(form.Result.Datas);
                Assert.Equal("", form.Session.LastProcess);
            });
        }

        [Fact]
        public void ResumesTheDetailStep()
        {
            AppSession saved = NewSession();
            // The session is saved with two targets and a lead already held for the first one. The
            // resumed run must end with that kept lead followed by the phone found for the second
            // target, so the first target adds no lead of its own.
            saved.LastProcess = Module1.SERT("↫↉↘↨↉↘\u218Dↅↀ", 862527980);
            foreach (string id in new[] { "/p/sepatu-lari-a1", "/p/sandal-gunung-d4" })
                saved.Targets.Add(new LeadTarget { Id = id, Url = Site + id });
            saved.Results.Add(new Lead { Phone = "kept", Url = Site + "/p/sepatu-lari-a1" });
            // No button is clicked here, so the saved session alone has to make the run start
            // after the form loads.
            Run(saved, form => Until(() => !form.Session.IsProcessing && form.Result.Datas.Select(l => l.Phone).SequenceEqual(new[] { "kept", "6281398765432" })));
        }

        [Fact]
        public void BlockedListingGetsNoLead()
        {
            AppSession saved = NewSession();
            // Two URL patterns are saved. The search must then return only the other two sepatu
            // listings, and a log message must name sepatu-sekolah.
            saved.Settings.FilterUrls = string.Join(Module1.SERT("螡", 1811974109), "*/none", "*/p/sepatu-sekolah*");
            Run(saved, async form =>
            {
                await Search(form, "sepatu");
                Assert.Equal(new[] { "Sepatu Lari", "Sepatu Futsal" }, form.Result.Datas.Select(l => l.Name));
                Assert.Contains(form.Session.Logs, l => l.Message.Contains("sepatu-sekolah"));
            });
        }

        [Fact]
        public void AddListRefusesAnEmptyOrRepeatedName()
        {
            Run(null, form =>
            {
                int messages = 0;
                Timer closer = new Timer { Interval = 200, Enabled = true };
                // Closes every open form other than the main one every 200 ms and counts each as a
                // message. The three clicks must produce exactly one such form and leave one
                // "Shoes" item.
                closer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f != form).ToList().ForEach(f => { f.Close(); messages++; });
                form.BtnAddList.PerformClick();
                form.SaveToList.Text = "Shoes";
                form.BtnAddList.PerformClick();
                form.SaveToList.Text = "Shoes";
                form.BtnAddList.PerformClick();
                closer.Dispose();
                Assert.Equal(1, messages);
                Assert.Equal(new object[] { "Shoes" }, form.SaveToList.Items.Cast<object>());
                return Task.FromResult(0);
            });
        }
    }
}
