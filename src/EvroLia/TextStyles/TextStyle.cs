/*
 * Finds or adds a text style in a VectorDraw document whose font and flags match this object, and
 * returns its name. Names are probed in order, so equal settings reuse one style and new settings
 * take the next free number.
 */
using System;

namespace EvroLia.TextStyles
{
    [Serializable()]
    public class TextStyle
    {
        public string FontName { get; set; }
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
        public bool IsUnderline { get; set; }
        public bool IsStrikeOut { get; set; }
        public bool IsOverline { get; set; }

        private static string StyleNameProthema = "alc";
        public string GetVdTextStyle(VectorDraw.Professional.vdObjects.vdDocument doc, string styleType)
        {
            int index = 0;
            string name;
            VectorDraw.Professional.vdPrimaries.vdTextstyle style;
            // Tries "alc"+styleType+"_1", then "_2" and so on: with styleType "T", if alcT_1 uses
            // another font and alcT_2 is missing, it stops at alcT_2.
            while (true)
            {
                index++;
                name = StyleNameProthema + styleType + string.Format("_{0}", index);
                style = doc.TextStyles.FindName(name);
                if (style == null)
                {
                    break;
                }
                // Font names compare ignoring case, while every flag must match exactly.
                if (String.Compare(style.FontFile, FontName, true) == 0 &&
                   style.Extra.Bold == IsBold &&
                   style.Extra.IsItalic == IsItalic &&
                   style.Extra.IsOverLine == IsOverline &&
                   style.Extra.IsStrikeOut == IsStrikeOut &&
                   style.Extra.IsUnderLine == IsUnderline)
                {
                    break;
                }
            }
            // A null style means the probe reached an unused name, which is created here.
            if (style == null)
            {
                style = doc.TextStyles.Add(name);
                style.FontFile = FontName;
                style.Extra.Bold = IsBold;
                style.Extra.IsItalic = IsItalic;
                style.Extra.IsOverLine = IsOverline;
                style.Extra.IsStrikeOut = IsStrikeOut;
                style.Extra.IsUnderLine = IsUnderline;
            }
            return name;
        }

    }
}
