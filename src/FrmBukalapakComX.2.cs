using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmBukalapakComX : FrmWithCallBack
    {
        void RestoreRunningState()
        {
            BtnContinue.Visible = false;

            // Resumes a run only when the saved last process matches the detail step; otherwise
            // the form stays idle with the continue button hidden.
            if (Session.LastProcess == Module1.SERT("↫↉↘↨↉↘\u218Dↅↀ", 862527980))
            {
                // Controls are locked before the detail fetch starts so settings cannot change
                // mid-run; ResetToIdleState re-enables them.
                Category.Enabled = LimitResults.Enabled = SaveToList.Enabled = BtnOtherOptions.Enabled = BtnActions.Enabled = false;
                Progres.Visible = true;
                BtnExportToExcel.Visible = false;
                Session.IsProcessing = true;
                Session.IsStopScroll = true;
                BtnProses.Text = BaseConfig<CT>.Current.Stop;
                BtnProses.Enabled = true;

                // Periodic setting and database saves run only while processing, so an interrupted
                // run can be resumed.
                timerSaveSetting.Enabled = timerSaveToDb.Enabled = true;

                GetDetail();
            }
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
                // An empty or missing filter list skips browser filtering entirely.
                string[] url_filters = Session.Settings.FilterUrls.Split(Module1.SERT("螡", 1811974109), System.StringSplitOptions.None);
                Browser.InitFilterUrl(url_filters, CoreWebView2WebResourceContext.All);
            }
        }

        void ResetToIdleState()
        {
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
            // Export is offered only when the run produced at least one result.
            BtnExportToExcel.Visible = (Result.Datas.Count > 0);

            timerSaveSetting.Enabled = timerSaveToDb.Enabled = false;

            // The session is stamped and saved on every return to idle.
            Session.LastUpdate = DateTime.Now;
            SaveSession(false);
        }

        void AdvanceProgress()
        {
            Progres.Value = Progres.Value + 1;
        }
    }
}
