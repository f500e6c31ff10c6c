/*
 * Checks LocalizedDescriptionAttribute for LetterSize: "zh-CN" gets that language's text and
 * "de-DE" falls back to English. The class is named by type or by "ilApp", and the shared
 * ilAppSettings is restored in finally.
 */
using EvroLia;
using ILStandardLIB;
using Xunit;

namespace EvroLiaTests
{
    public class ResourceTests
    {
        [Fact]
        public void LocalizedDescription_FromTable_InCurrentLanguage_ElseEnglish()
        {
            IilAppSettings keep = ilStandardLIB.ilAppSettings;
            try
            {
                ilStandardLIB.ilAppSettings = new ilAppSettings { Lang = "zh-CN" };
                Assert.Equal("文字高度", new LocalizedDescriptionAttribute(typeof(ilAppSettings), "LetterSize").Description);
                ilStandardLIB.ilAppSettings = new ilAppSettings { Lang = "de-DE" };
                Assert.Equal("Text height", new LocalizedDescriptionAttribute("ilApp", "LetterSize").Description);
            }
            finally { ilStandardLIB.ilAppSettings = keep; }
        }
    }
}
