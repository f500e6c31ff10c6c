/*
 * Drives the translation editor LocalizeFrm on a temp copy of LocalizedStrings.xml with the
 * language set to it-IT. The tests edit and save a text, switch between the caller's rows and all
 * rows, and export through real save dialogs. They also copy a row in developer mode. Ui.Drive
 * runs the steps while the form is modal and returns the messages shown, which the tests expect to
 * be none or a single save prompt. The constructor and Dispose save and restore the shared
 * language and DevMode values.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using DialogTests;
using EvroLia;
using Xunit;

namespace GridFormTests
{
    [Collection("ui")]
    public class LocalizeFrmTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "localize-" + Guid.NewGuid().ToString("N"));
        readonly string file;
        /// <summary>
        /// These field initializers run before the constructor body changes Lang, so Dispose
        /// restores the earlier value.
        /// </summary>
        readonly string keepLang = ilAppSettings.AppSettings.Lang;
        readonly bool keepDev = ilLIB.DevMode;

        public LocalizeFrmTests()
        {
            Directory.CreateDirectory(dir);
            file = Path.Combine(dir, "LocalizedStrings.xml");
            // The test saves edits into the file, so it works on a copy and leaves the shipped
            // resource file unchanged.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "LocalizedStrings.xml"), file);
            ilAppSettings.AppSettings.Lang = "it-IT";
        }

        public void Dispose()
        {
            ilAppSettings.AppSettings.Lang = keepLang;
            ilLIB.DevMode = keepDev;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Its Name equals the Categ of the row edited below. The editor starts with 7 rows for
        /// this caller.
        /// </summary>
        class Caller : ilForm { public Caller() { Name = "SelectLangFrm"; Controls.Add(new ilUserControl { Name = "InputValueFrm" }); } }

        static void Click(Form f, string item) { Ui.Get<BarItem>(f, item).PerformClick(); }

        // Answers the next file dialog with path while click runs.
        static void SaveAs(string path, Action click)
        {
            // h is declared before it is assigned so the lambda can unhook itself.
            EventHandler h = null;
            h = (s, e) =>
            {
                // On each idle tick, it looks for a visible form whose type is named DialogForm
                // and returns if none is up yet. Once found, it unhooks and fills the name through
                // the dialog's private owner field.
                Form dlg = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && x.GetType().Name == "DialogForm");
                if (dlg == null) return;
                Application.Idle -= h;
                FileDialog fd = (FileDialog)dlg.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dlg);
                Ui.Get<ComboBox>(fd, "fileNameComboBox").Text = path;
                Ui.Get<Button>(fd, "openSaveButton").PerformClick();
            };
            Application.Idle += h;
            // Unhooking in finally keeps a dialog that never opened from leaving the handler
            // attached for later tests.
            try { click(); } finally { Application.Idle -= h; }
        }

        [Fact]
        public void EditsSavesShowsAllAndExports()
        {
            using (Caller caller = new Caller())
            using (LocalizeFrm frm = new LocalizeFrm(caller, file))
            {
                GridView gv = Ui.Get<GridView>(frm, "xgvUser");
                int shown = 0, all = 0, again = 0;
                var msgs = Ui.Drive<LocalizeFrm>(() => frm.ShowDialog(), f =>
                {
                    shown = gv.DataRowCount;
                    // Finds the row whose Name is labelControl1.Text, sets its Datait text and
                    // saves it to the file.
                    int r = gv.LocateByValue(0, gv.Columns["Name"], "labelControl1.Text");
                    gv.FocusedRowHandle = r;
                    gv.SetRowCellValue(r, gv.Columns["Datait"], "Scegli una lingua");
                    Click(f, "bbiSave");
                    // The button toggles: the first press shows all 33 rows and the second returns
                    // to the caller's 7.
                    Click(f, "bbiShowAll");
                    all = gv.DataRowCount;
                    SaveAs(Path.Combine(dir, "t.xlsx"), () => Click(f, "bbiExort2Excel"));
                    SaveAs(Path.Combine(dir, "t.docx"), () => Click(f, "bbiExportToWord"));
                    Click(f, "bbiShowAll");
                    again = gv.DataRowCount;
                    f.Close();
                });
                // No prompt appears on close, because the edit was saved first.
                Assert.Empty(msgs);
                Assert.Equal(7, shown);
                Assert.Equal(33, all);
                Assert.Equal(7, again);
            }
            DataSet ds = new DataSet();
            ds.ReadXml(file);
            // Reading the file back shows the saved text on disk under Categ SelectLangFrm.
            Assert.Equal("Scegli una lingua", ds.Tables[0].Select("Categ = 'SelectLangFrm' AND Name = 'labelControl1.Text'")[0]["Datait"]);
        }

        [Fact]
        public void ClosingUntouchedAsksNothingAndDevModeCopiesARowsTexts()
        {
            using (Caller caller = new Caller())
            using (LocalizeFrm frm = new LocalizeFrm(caller, file))
                Assert.Empty(Ui.Drive<LocalizeFrm>(() => frm.ShowDialog(), f => f.Close()));

            // The test expects Id as the first shown column with DevMode on.
            ilLIB.DevMode = true;
            using (Caller caller = new Caller())
            using (LocalizeFrm frm = new LocalizeFrm(caller, file))
            {
                GridView gv = Ui.Get<GridView>(frm, "xgvUser");
                object[] src = null, dst = null;
                string first = null;
                var msgs = Ui.Drive<LocalizeFrm>(() => frm.ShowDialog(), f =>
                {
                    first = FormTests.Shown(gv)[0];
                    gv.FocusedRowHandle = 0;
                    Click(f, "bbiCopyRow");
                    gv.FocusedRowHandle = 2;
                    Click(f, "bbiPasteRow");
                    src = gv.GetDataRow(0).ItemArray;
                    dst = gv.GetDataRow(2).ItemArray;
                    f.Close();
                });
                // The paste changed row 2, so closing asks whether to save.
                Assert.Equal(new[] { "There are changes. Save?" }, msgs);
                Assert.Equal("Id", first);
                // The values at positions 2 and 3 are copied across, while position 1 keeps its
                // own value.
                Assert.Equal(src.Skip(2).Take(2), dst.Skip(2).Take(2));
                Assert.NotEqual(src[1], dst[1]);
            }
        }
    }
}
