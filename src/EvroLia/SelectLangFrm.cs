/*
 * Lets the user pick a language: the combo lists display names of valid languages, and the current
 * language is preselected. LangSelected turns the chosen display name back into a language name
 * via the ilStandardLIB tables.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ILStandardLIB;

namespace EvroLia
{
    public partial class SelectLangFrm : ilFormDialog
    {
        public SelectLangFrm(Guid operationId, string CurrentLanguage) : base(operationId)
        {
            InitializeComponent();
            PrepareControls();

            init(CurrentLanguage);
        }

        private void init(string CurrentLanguage)
        {
            ceLang.Properties.Items.Clear();

            // Reads the first 13 table slots, skipping empty display names and languages that
            // LanguageIsValid rejects.
            for (int i = 0; i < 13; i++)
            {
                if (ILStandardLIB.ilStandardLIB.Languages[i] != "" &&
                    ilLIB.ApplicationGlobalObject.LanguageIsValid(ILStandardLIB.ilStandardLIB.LanguagesName[i]))
                {
                    ceLang.Properties.Items.Add(string.Format("{0}", ILStandardLIB.ilStandardLIB.Languages[i]));
                }
            }
            // One row per item shows every language without scrolling, and sorting orders them by
            // display name.
            ceLang.Properties.DropDownRows = ceLang.Properties.Items.Count;
            ceLang.Properties.Sorted = true;
            ceLang.SelectedIndex = 0;

            int CurrentLangIndex = ILStandardLIB.ilStandardLIB.LangIndex(CurrentLanguage, CurrentLanguage);

            if (CurrentLangIndex >= 0)
            {
                for (int i = 0; i < ceLang.Properties.Items.Count; i++)
                {
                    // Matched by text because sorting breaks the link between item position and
                    // table index; with no match, the first sorted item stays selected.
                    if (ILStandardLIB.ilStandardLIB.Languages[CurrentLangIndex] == ceLang.Properties.Items[i].ToString())
                    {
                        ceLang.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public string LangSelected
        {
            get
            {
                if (ceLang.SelectedIndex < 0) return "";
                return ILStandardLIB.ilStandardLIB.LanguagesName[ILStandardLIB.ilStandardLIB.LangIndexByDisplayName(ceLang.Properties.Items[ceLang.SelectedIndex].ToString())];
            }
        }
    }
}
