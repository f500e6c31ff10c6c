/*
 * The library's common helpers: token strings "Name=Value;Name=Value", value tests, the project's
 * exceptions, messages, files and streams, settings and the objects the calling program hands in.
 * The form helpers are in ilLIBForms.cs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ILStandardLIB;
using ObjectSerialization;

namespace EvroLia
{
    /// <summary>Flags the calling program sets: where the settings live and who is logged in.</summary>
    public class ilAppFlags
    {
        public bool AppSettingsInFile { get; set; } = true;
        public string UserGID { get; set; } = Guid.Empty.ToString();
    }

    public static partial class ilLIB
    {
        #region host objects and settings

        public static ilAppFlags AppFlags { get; set; } = new ilAppFlags();
        public static bool DevMode { get; set; } = ConfigAppSetting("DevMode") == "1";
        public static Form MainForm { get; set; }
        public static ilFormInterface MainFrmIntfc { get { return MainForm as ilFormInterface; } }
        public static IApplicationGlobalObject ApplicationGlobalObject { get; set; }
        public static IExtensionServices ExtensionServices { get; set; }

        /// <summary>"zh" for "zh-CN": the suffix of the Data&lt;xx&gt; column of the resource table.</summary>
        public static string LanguageTwoLetters { get { return ilStandardLIB.LangTwoLetters(ilAppSettings.AppSettings.Lang); } }
        public static bool LangIsChinese { get { return LanguageTwoLetters == "zh"; } }

        public static string ConfigAppSetting(string name)
        {
            return ConfigurationManager.AppSettings[name] ?? "";
        }

        public static ExtensionOpResult ExtensionServicesCall(extCall callSpec, object flags)
        {
            return ExtensionServices == null ? new ExtensionOpResult { Res = false } : ExtensionServices.Call(callSpec, flags);
        }

        #endregion

        #region tokens

        /// <summary>The value of token name in "Name=Value;Name=Value" (names ignore case and surrounding spaces), or "".</summary>
        public static string ReadToken(string name, string text, string sep = ";")
        {
            string[] parts;
            int i = FindToken(name, text, sep, out parts);
            return i < 0 ? "" : parts[i].Substring(parts[i].IndexOf('=') + 1).Trim();
        }

        public static bool TokenExists(string name, string text, string sep)
        {
            string[] parts;
            return FindToken(name, text, sep, out parts) >= 0;
        }

        /// <summary>text with token name set to value; a missing token is appended.</summary>
        public static string WriteToken(string name, string text, string value)
        {
            string[] parts;
            int i = FindToken(name, text, ";", out parts);
            if (i < 0) return text + (text.Trim() == "" || text.TrimEnd().EndsWith(";") ? "" : ";") + name + "=" + value;
            parts[i] = parts[i].Substring(0, parts[i].IndexOf('=') + 1) + value;
            return string.Join(";", parts);
        }

        static int FindToken(string name, string text, string sep, out string[] parts)
        {
            parts = (text ?? "").Split(new[] { sep }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
            {
                int eq = parts[i].IndexOf('=');
                if (eq >= 0 && IsEqual(parts[i].Substring(0, eq).Trim(), name.Trim())) return i;
            }
            return -1;
        }

        /// <summary>The spec tokens (FN, NV, RO, LU, ...) a caller put in the column's ExtendedProperties["ColSpec"], or "".</summary>
        public static string ColSpec(DataTable dt, string fieldName)
        {
            DataColumn dc = dt == null ? null : dt.Columns[fieldName];
            return dc == null ? "" : dc.ExtendedProperties["ColSpec"] as string ?? "";
        }

        /// <summary>A column name of a list entry: " [Name] " gives "Name".</summary>
        public static string GetColName(string s)
        {
            return s.Trim().TrimStart('[').TrimEnd(']').Trim();
        }

        #endregion

        #region tests

        public static bool IsNull(object o)
        {
            return o == null || o is DBNull;
        }

        /// <summary>An NV (not visible) token value that is set.</summary>
        public static bool IsNV(string s)
        {
            return s == "1" || IsEqual(s, "true");
        }

        public static bool IsGuid(object o)
        {
            Guid g;
            return o != null && Guid.TryParse(o.ToString(), out g);
        }

        public static bool IsZero(double d)
        {
            return Math.Abs(d) < 1e-10;
        }

        public static bool IsInteger(string s)
        {
            long l;
            return long.TryParse(s, NumberStyles.Integer, CultureInfo.CurrentCulture, out l);
        }

        public static bool IsEqual(string s1, string s2)
        {
            return s1.IsEqual(s2);
        }

        public static int Compare(string s1, string s2)
        {
            return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A number in the user's format; 0 when the text is none.</summary>
        public static double s2d(string s)
        {
            double d;
            return s.ToDoubleEx(out d) ? d : 0d;
        }

        #endregion

        #region exceptions and messages

        public static void ThrowException(string message)
        {
            throw new toException(message, false);
        }

        /// <summary>Should not happen: a fault of the program.</summary>
        public static void ThrowExceptionSNH(string message)
        {
            throw new toException("Should not happen: " + message, true);
        }

        /// <summary>Not implemented yet.</summary>
        public static void ThrowExceptionNIY(string message)
        {
            throw new toException("Not implemented yet: " + message, true);
        }

        public static DialogResult MsgBox(string text)
        {
            return XtraMessageBox.Show(text, ilStandardLIB.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>The message rsrcName of the resource texts; yesNo asks a question.</summary>
        public static DialogResult MsgBoxRsrc(string rsrcName, bool yesNo)
        {
            return XtraMessageBox.Show(ilStandardLIB.RsrcMngr.rsrcGetMessage(rsrcName), ilStandardLIB.ApplicationName,
                yesNo ? MessageBoxButtons.YesNo : MessageBoxButtons.OK, yesNo ? MessageBoxIcon.Question : MessageBoxIcon.Warning);
        }

        #endregion

        #region files and streams

        public static string GetTempFilename()
        {
            return Path.GetTempFileName();
        }

        public static void StreamToFile(MemoryStream ms, string fileName)
        {
            File.WriteAllBytes(fileName, ms.ToArray());
        }

        public static MemoryStream StreamFromFile(string fileName)
        {
            return new MemoryStream(File.ReadAllBytes(fileName));
        }

        /// <summary>obj as the XML of ObjectSerializer (its own namespace's types nested), read back by ObjectDeserializer.</summary>
        public static MemoryStream SerializeObject(object obj)
        {
            MemoryStream ms = new MemoryStream();
            new ObjectSerializer(new List<string> { obj.GetType().Namespace }).Serialize(obj, ms);
            return ms;
        }

        /// <summary>The chosen file, or "" when cancelled.</summary>
        public static string GetFileToOpen(string filter)
        {
            using (OpenFileDialog ofd = new OpenFileDialog { Filter = filter })
                return ofd.ShowDialog() == DialogResult.OK ? ofd.FileName : "";
        }

        #endregion
    }
}
