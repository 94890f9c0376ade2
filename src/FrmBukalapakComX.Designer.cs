using System.Drawing;
using System.Windows.Forms;

namespace Obsalin
{
    partial class FrmBukalapakComX
    {
        internal TextBox Keyword = new TextBox { Width = 160 };
        internal ComboBox Category = new ComboBox { Width = 140 }, SaveToList = new ComboBox { Width = 140 };
        internal NumericUpDown LimitResults = new NumericUpDown { Minimum = 1, Maximum = 100000, Value = 10, Width = 70 };
        internal Button BtnProses = new Button(), BtnContinue = new Button { Visible = false }, BtnExportToExcel = new Button { Text = "Export", Visible = false },
            BtnOtherOptions = new Button { Text = "Options" }, BtnActions = new Button { Text = "Actions" }, BtnAddList = new Button { Text = "Add list" }, BtnRefreshList = new Button { Text = "Refresh" };
        internal ProgressBar Progres = new ProgressBar { Visible = false };
        internal Label Waiting = new Label { Text = "Loading...", AutoSize = true, Visible = false };
        internal Timer TimerWaiting = new Timer { Interval = 30000 }, timerSaveSetting = new Timer { Interval = 10000 }, timerSaveToDb = new Timer { Interval = 30000 };
        internal Browser Browser = new Browser { Dock = DockStyle.Bottom, Height = 150 };
        internal ResultGrid Result = new ResultGrid { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

        void InitializeComponent()
        {
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.AddRange(new Control[] { new Label { Text = "Keyword", AutoSize = true }, Keyword, new Label { Text = "Category", AutoSize = true }, Category, new Label { Text = "Limit", AutoSize = true }, LimitResults, BtnProses, BtnContinue, new Label { Text = "List", AutoSize = true }, SaveToList, BtnAddList, BtnRefreshList, BtnExportToExcel, BtnOtherOptions, BtnActions, Progres, Waiting });
            BtnProses.Click += BtnProses_Click;
            BtnAddList.Click += BtnAddList_Click;
            BtnRefreshList.Click += (s, e) => LoadLists();
            BtnExportToExcel.Click += BtnExportToExcel_Click;
            BtnOtherOptions.Click += BtnOtherOptions_Click;
            TimerWaiting.Tick += (s, e) => Browser.EndLoading(false);
            timerSaveSetting.Tick += (s, e) => SaveSession(true);
            timerSaveToDb.Tick += (s, e) => SaveToDb();
            Load += FrmBukalapakComX_Load;
            FormClosing += (s, e) =>
            {
                if (Session.IsProcessing)
                    SaveSession(true);
            };
            Controls.AddRange(new Control[] { Result, Browser, bar });
            ClientSize = new Size(1000, 600);
            Name = "FrmBukalapakComX";
            Text = "Bukalapak.com";
        }
    }
}
