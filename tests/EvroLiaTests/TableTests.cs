/*
 * Exercises the EvroLia extension methods that renumber a column, take its maximum, delete rows
 * and detect changes on DataTable and DataSet. Table builds a table with an int Pos column and a
 * Name column and accepts it, so every row starts Unchanged. Each test's edits therefore show up
 * as the only Added, Modified or Deleted states.
 */
using System.Data;
using System.Linq;
using EvroLia;
using Xunit;

namespace EvroLiaTests
{
    public class TableTests
    {
        static DataTable Table(params int[] pos)
        {
            var dt = new DataTable("T");
            dt.Columns.Add("Pos", typeof(int));
            dt.Columns.Add("Name", typeof(string));
            foreach (int p in pos) dt.Rows.Add(p, "n" + p);
            dt.AcceptChanges();
            return dt;
        }

        [Fact]
        public void Renumber_CurrentRowsInOrder_UnchangedRowsStay()
        {
            // Rows hold Pos 1, 7 and 4 once the fourth row is deleted. They become 1, 3 and 2, so
            // numbering follows ascending Pos rather than row position, and the deleted row is
            // skipped. Row 0 keeps its value 1, so it stays Unchanged.
            var dt = Table(1, 7, 4, 9);
            dt.Rows[3].Delete();
            dt.Renumber("Pos");
            Assert.Equal(new object[] { 1, 3, 2 }, new[] { dt.Rows[0], dt.Rows[1], dt.Rows[2] }.Select(r => r["Pos"]));
            Assert.Equal(DataRowState.Unchanged, dt.Rows[0].RowState);
            // A start of 10 is added to the rank, so the smallest Pos becomes 11.
            dt.Renumber("Pos", 10);
            Assert.Equal(11, dt.Rows[0]["Pos"]);
        }

        [Fact]
        public void GetMax_IgnoresDeleted_ZeroWhenEmpty()
        {
            var dt = Table(3, 12, 5);
            dt.Rows[1].Delete();
            // The 12 is deleted, so the maximum over current rows is 5. A table with no rows gives
            // 0.
            Assert.Equal(5, dt.GetMax("Pos"));
            Assert.Equal(0, Table().GetMax("Pos"));
        }

        [Fact]
        public void DeleteRows_MarksStoredRows_DropsAddedOnes()
        {
            var dt = Table(1, 2);
            dt.Rows.Add(3, "new");
            // The two accepted rows become Deleted. The row added after AcceptChanges is Added, so
            // it is removed outright, which leaves a count of 2.
            dt.DeleteRows();
            Assert.Equal(2, dt.Rows.Count);
            Assert.All(dt.Rows.Cast<DataRow>(), r => Assert.Equal(DataRowState.Deleted, r.RowState));
        }

        [Fact]
        public void GetChangedColumns_And_IsModified()
        {
            var dt = Table(1, 2);
            Assert.False(dt.IsModified());
            dt.Rows[1]["Name"] = "x";
            Assert.True(dt.IsModified());
            Assert.Equal(new[] { "Name" }, dt.GetChangedColumns().Select(c => c.ColumnName));
        }

        [Fact]
        public void DataSet_IsModified_IgnoresListedTables()
        {
            var ds = new DataSet();
            ds.Tables.Add(Table(1));
            var other = Table(1);
            other.TableName = "U";
            ds.Tables.Add(other);
            Assert.False(ds.IsModified());
            other.Rows.Add(2, "new");
            Assert.True(ds.IsModified());
            // The ignore list is split on semicolons and matched with case: "X;U" excludes table
            // U, but "u" does not.
            Assert.False(ds.IsModified("X;U"));
            Assert.True(ds.IsModified("u"));
        }
    }
}
