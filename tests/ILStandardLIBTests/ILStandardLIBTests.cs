using System.Collections.Generic;
using System.Data;
using System.Linq;
using ILStandardLIB;
using Xunit;

namespace ILStandardLIBTests
{
    public class ILStandardLIBTests
    {
        class Settings : IilAppSettings
        {
            public string Lang { get; set; }
        }

        [Fact]
        public void StrUpToToken_LoopsOverList()
        {
            string s = "a;bb;;c";
            var parts = new List<string>();
            while (s != "") parts.Add(ilStandardLIB.StrUpToToken(ref s, ";"));
            Assert.Equal(new[] { "a", "bb", "", "c" }, parts);
        }

        [Fact]
        public void Text_InCurrentLanguage_ElseEnglish()
        {
            ilStandardLIB.ilAppSettings = new Settings { Lang = "zh-CN" };
            Assert.Equal("缺少数据", ilStandardLIB.RsrcMngr.GetStrRsrc("MissingData"));
            ilStandardLIB.ilAppSettings = new Settings { Lang = "de-DE" };
            Assert.Equal("Missing data", ilStandardLIB.RsrcMngr.rsrcGetMessage("MissingData"));
        }

        [Fact]
        public void RsrcManager_MissingImage_IsNull()
        {
            Assert.Null(ilStandardLIB.RsrcMngr.RsrcManager.GetObject("Save_16"));
        }

        [Fact]
        public void GetChangedColumns_ModifiedRow()
        {
            var dt = new DataTable();
            dt.Columns.Add("A", typeof(int));
            dt.Columns.Add("B", typeof(string));
            dt.Columns.Add("C", typeof(string));
            dt.Rows.Add(1, "x", "y");
            dt.AcceptChanges();
            DataRow dr = dt.Rows[0];
            Assert.False(dr.IsModified());

            dr["B"] = "z";
            dr["C"] = "y";
            Assert.True(dr.IsModified());
            Assert.Equal(new[] { "B" }, dt.GetChanges().Rows.Cast<DataRow>().GetChangedColumns().Select(c => c.ColumnName));
        }
    }
}
