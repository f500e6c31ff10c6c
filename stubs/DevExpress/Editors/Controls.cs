// Stand-in for DevExpress.XtraEditors.Controls and .Mask (not served by any registry): only what this project calls.
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Combo }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum BorderStyles { Default, NoBorder }
    public enum PictureSizeMode { Clip, Zoom }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; }
        internal string Glyph { get { return Kind == ButtonPredefines.Combo ? "▾" : "…"; } }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        public void AddRange(EditorButton[] buttons) { foreach (EditorButton b in buttons) Add(b); }
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName) { FieldName = fieldName; Caption = fieldName; }
        public string FieldName { get; set; } = "";
        public string Caption { get; set; } = "";
        public bool Visible { get; set; } = true;
    }

    public class LookUpColumnInfoCollection : Collection<LookUpColumnInfo>
    {
    }

    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
        public object Value { get; private set; }
        public string DisplayText { get; set; }
    }
    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, RegEx, Numeric }

    // A text edit accepts a text only when its mask allows it (see Accepts).
    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; } = "";
        public bool UseMaskAsDisplayFormat { get; set; }
        public bool ShowPlaceHolders { get; set; } = true;
        public MaskProperties Clone() { return (MaskProperties)MemberwiseClone(); }

        // Numeric: digits with an optional sign, and a decimal part unless the mask is "d".
        // RegEx: the whole text must match; a partial entry is kept when one more digit or letter would complete it.
        public bool Accepts(string text)
        {
            if (string.IsNullOrEmpty(text)) return true;
            switch (MaskType)
            {
                case MaskType.Numeric:
                    string m = (EditMask ?? "").ToLowerInvariant();
                    bool integer = m.StartsWith("d");
                    return Regex.IsMatch(text, integer ? @"^[-+]?\d*$" : @"^[-+]?\d*([.,]\d*)?$");
                case MaskType.RegEx:
                    if (string.IsNullOrEmpty(EditMask)) return true;
                    Regex r = new Regex("^(?:" + EditMask + ")$");
                    return r.IsMatch(text) || r.IsMatch(text + "0") || r.IsMatch(text + "a");
                default:
                    return true;
            }
        }
    }
}
