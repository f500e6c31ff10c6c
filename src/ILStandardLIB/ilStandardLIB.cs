using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace ILStandardLIB
{
    public static class ilStandardLIB
    {
        // Display names and codes share one index; an empty display name marks an unused slot.
        public static readonly string[] Languages = { "Italian", "English", "German", "French", "Greek", "Hebrew", "Spanish", "Turkish", "Chinese", "", "", "", "" };
        public static readonly string[] LanguagesName = { "it-IT", "en-US", "de-DE", "fr-FR", "el-GR", "he-IL", "es-ES", "tr-TR", "zh-CN", "", "", "", "" };

        public static IilAppSettings ilAppSettings { get; set; }
        public static bool LocalizationMode { get; set; }

        public static string ApplicationName { get { return (Assembly.GetEntryAssembly() ?? typeof(ilStandardLIB).Assembly).GetName().Name; } }
        // Callers append "\..." themselves, so folders come without a trailing separator.
        public static string ApplicationFolder { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'); } }
        public static string ExecutingAssemblyFolder { get { return Path.GetDirectoryName(typeof(ilStandardLIB).Assembly.Location); } }
        public static string AppDataFolder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ApplicationName);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
        public static bool Is64BitMode { get { return Environment.Is64BitProcess; } }
        public static char DecPt4View { get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]; } }
        public static char ListSeparator4View { get { return CultureInfo.CurrentCulture.TextInfo.ListSeparator[0]; } }

        /// <summary>Returns the text before the first token and leaves the rest in s; without a token returns all of s and empties it.</summary>
        public static string StrUpToToken(ref string s, string token)
        {
            string res;
            int i = s.IndexOf(token, StringComparison.Ordinal);
            if (i < 0) { res = s; s = ""; }
            else { res = s.Substring(0, i); s = s.Substring(i + token.Length); }
            return res;
        }

        public static int s2i(string s, int defValue)
        {
            int v;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.CurrentCulture, out v) ? v : defValue;
        }

        // Index of lang in LanguagesName, else of defLang, else -1.
        public static int LangIndex(string lang, string defLang)
        {
            int i = FindLang(lang);
            return i >= 0 ? i : FindLang(defLang);
        }

        static int FindLang(string lang)
        {
            return Array.FindIndex(LanguagesName, n => n != "" && string.Equals(n, lang, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>"zh" for "zh-CN", "en" for none: the suffix of the Data&lt;xx&gt; column of the resource table.</summary>
        public static string LangTwoLetters(string lang)
        {
            return string.IsNullOrEmpty(lang) ? "en" : lang.Split('-')[0].ToLowerInvariant();
        }

        public static int LangIndexByDisplayName(string name)
        {
            return Array.IndexOf(Languages, name);
        }

        public static Uri ValidHttpURL(string s)
        {
            Uri uri;
            return Uri.TryCreate(s, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) ? uri : null;
        }

        /// <summary>Texts of Resources/LocalizedStrings.xml (columns Categ, Name, Dataen, Data&lt;xx&gt;) in the current language, English as fall-back.</summary>
        public static class RsrcMngr
        {
            static DataTable m_Table;
            static ResourceManager m_RsrcManager;

            static DataTable Table
            {
                get
                {
                    if (m_Table == null)
                    {
                        DataSet ds = new DataSet();
                        ds.ReadXml(Path.Combine(ApplicationFolder, "Resources", "LocalizedStrings.xml"));
                        m_Table = ds.Tables[0];
                    }
                    return m_Table;
                }
            }

            // Bar images; the embedded set holds none yet, so GetObject returns null for any name.
            public static ResourceManager RsrcManager
            {
                get { return m_RsrcManager ?? (m_RsrcManager = new ResourceManager("ILStandardLIB.Images", typeof(ilStandardLIB).Assembly)); }
            }

            // "zh-CN" reads column Datazh.
            static string LangColumn { get { return "Data" + LangTwoLetters(ilAppSettings == null ? null : ilAppSettings.Lang); } }

            static string RowText(DataRow dr)
            {
                string col = LangColumn;
                string s = dr.Table.Columns.Contains(col) ? dr[col] as string : null;
                return string.IsNullOrEmpty(s) ? dr["Dataen"] as string : s;
            }

            public static string rsrcGetMessage(string name)
            {
                DataRow dr = Table.Rows.Cast<DataRow>().FirstOrDefault(r => r["Categ"] as string == "Messages" && r["Name"] as string == name);
                return dr == null ? name : RowText(dr);
            }

            public static string GetStrRsrc(string name)
            {
                return rsrcGetMessage(name);
            }

            /// <summary>The text of the first row the DataTable filter selects, or null.</summary>
            public static string rsrcGetFromRow(string filter)
            {
                DataRow[] rows = Table.Select(filter);
                return rows.Length == 0 ? null : RowText(rows[0]);
            }
        }
    }
}
