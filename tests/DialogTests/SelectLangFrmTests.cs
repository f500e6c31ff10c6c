/*
 * Tests SelectLangFrm against a stub application object whose LanguageIsValid accepts five culture
 * codes. The constructor swaps the stub into the shared ilLIB.ApplicationGlobalObject, and Dispose
 * puts the previous one back, so each test sees only these languages. The tests check that the
 * combo lists display names sorted, and that the current code is preselected ignoring case, with
 * the first entry used when the code is not listed. They also check that OK hands back the chosen
 * code.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EvroLia;
using Xunit;

namespace DialogTests
{
    [Collection("ui")]
    public class SelectLangFrmTests : IDisposable
    {
        /// <summary>
        /// Only LanguageIsValid has behavior; every other member is empty or returns null.
        /// </summary>
        class Host : IApplicationGlobalObject
        {
            public bool LanguageIsValid(string lang) { return new[] { "en-US", "de-DE", "el-GR", "it-IT", "fr-FR" }.Contains(lang); }
            public void DisableSplitDrawings() { }
            public void PassDataFromLayerToMeasurement(object dsSpec) { }
            public void AdjustSheetFigures_SymeLor(EvroLia.Datastores.Datastore datastore) { }
            public void SendNotification(string code) { }
            public void SaveSetting(string settingCode, object value) { }
            public object ReadSetting(string settingCode) { return null; }
            public void DeleteKeyTree(string subkey) { }
            public void SetDrawingsTypes(object dsSpec) { }
            public DataTable UnitAliases() { return null; }
            public void ClearMem() { }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the previous global is captured
        /// before the stub replaces it.
        /// </summary>
        readonly IApplicationGlobalObject keep = ilLIB.ApplicationGlobalObject;
        public SelectLangFrmTests() { ilLIB.ApplicationGlobalObject = new Host(); }
        public void Dispose() { ilLIB.ApplicationGlobalObject = keep; }

        [Fact]
        public void ListsValidLanguagesSortedAndReturnsTheChosenCode()
        {
            using (SelectLangFrm frm = new SelectLangFrm(Guid.Empty, "de-DE"))
            {
                ComboBoxEdit ce = Ui.Get<ComboBoxEdit>(frm, "ceLang");
                string[] shown = null;
                string preselected = null;
                DialogResult dr = DialogResult.None;
                Ui.Drive<SelectLangFrm>(() => dr = frm.ShowDialog(), f =>
                {
                    // The items are read as strings from the ComboBox inside the DevExpress edit.
                    shown = ce.Controls.OfType<ComboBox>().Single().Items.Cast<object>().Select(o => o.ToString()).ToArray();
                    preselected = frm.LangSelected;
                    // In the sorted list English, French, German, Greek, Italian, index 3 is
                    // Greek, so "el-GR" is expected after OK.
                    ce.SelectedIndex = 3;
                    Ui.Get<SimpleButton>(f, "btnOk").PerformClick();
                });
                Assert.Equal(new[] { "English", "French", "German", "Greek", "Italian" }, shown);
                // Five rows match the five languages, so the whole list shows without scrolling.
                Assert.Equal(5, ce.Properties.DropDownRows);
                Assert.Equal("de-DE", preselected);
                Assert.Equal(DialogResult.OK, dr);
                Assert.Equal("el-GR", frm.LangSelected);
            }
        }

        [Fact]
        public void CurrentLanguageMatchesAnyCaseElseFirstIsSelected()
        {
            // "FR-fr" matches "fr-FR" ignoring case; "tr-TR" is not accepted by Host and "xx" is
            // no culture here, so both fall back to "en-US", the code of the first sorted entry.
            using (SelectLangFrm frm = new SelectLangFrm(Guid.Empty, "FR-fr"))
                Assert.Equal("fr-FR", frm.LangSelected);
            using (SelectLangFrm frm = new SelectLangFrm(Guid.Empty, "tr-TR"))
                Assert.Equal("en-US", frm.LangSelected);
            using (SelectLangFrm frm = new SelectLangFrm(Guid.Empty, "xx"))
                Assert.Equal("en-US", frm.LangSelected);
        }
    }
}
