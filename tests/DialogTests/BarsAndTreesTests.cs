/*
 * Checks EvroLia helpers built on DevExpress controls. BarButton descriptions are turned into bar
 * items, and ButtonLink lists place those items on bars, popups and sub menus. Field names on
 * grids, tree lists and lookup editors are renamed to the spelling the data table uses. The
 * GetNodes operation collects whole subtrees of a tree list.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using EvroLia;
using Xunit;

namespace DialogTests
{
    /// <summary>
    /// The xUnit collection keeps these tests from running in parallel with other tests in the same
    /// collection.
    /// </summary>
    [Collection("ui")]
    public class BarsAndTreesTests
    {
        [Fact]
        public void BarButtonsAndLinksBuildClickableItems()
        {
            using (Form form = new Form())
            using (BarManager bm = new BarManager { Form = form })
            {
                Bar bar = new Bar { BarName = "tools" };
                bm.Bars.Add(bar);
                PopupMenu pm = new PopupMenu { Manager = bm };
                List<BarItem> clicked = new List<BarItem>();
                // Items get the given ids in order, and a sub-item type becomes a BarSubItem. Each
                // category is created once, in the order first seen, and glyph paint style maps to
                // CaptionInMenu. The handler is attached to every item.
                BarButton.AddToBarManager(bm, new[] {
                    new BarButton { Id = 1, Name = "bbOpen", Caption = "Open", Hint = "Opens", Category = "File" },
                    new BarButton { Id = 2, Name = "bsExport", Caption = "Export", Type = bbType.bbtSubItem, Category = "File" },
                    new BarButton { Id = 3, Name = "bbXlsx", Caption = "Xlsx", Category = "Export", PaintStyle = bbPaintStyle.bbpsGlyph, Tag = "x" } },
                    (s, e) => clicked.Add(e.Item));
                Assert.Equal(new[] { 1, 2, 3 }, bm.Items.Select(i => i.Id));
                Assert.IsType<BarSubItem>(bm.Items[1]);
                Assert.Equal(new[] { "File", "Export" }, bm.Categories.Select(c => c.Name));
                Assert.Equal(new[] { "File", "File", "Export" }, bm.Items.Select(i => i.Category.Name));
                Assert.Equal(BarItemPaintStyle.CaptionInMenu, bm.Items[2].PaintStyle);
                Assert.Equal("x", bm.Items[2].Tag);

                // Unknown ids are skipped, a link made from an item places that item; a sub item's links already there are not added again from the popup.
                List<ButtonLink> links = new List<ButtonLink> {
                    new ButtonLink(1), new ButtonLink(2, true) { Items = new[] { new ButtonLink(3), new ButtonLink(99) } }, new ButtonLink(42), new ButtonLink(bm.Items[2]) };
                // Ids 99 and 42 match no item and are skipped. The true passed to ButtonLink(2)
                // sets BeginGroup, and the link made from bm.Items[2] places item 3. Item 3 is
                // also placed inside the sub item through the nested list.
                ButtonLink.AddToBar(bar, links);
                ButtonLink.AddToPopup(pm, links);
                BarSubItem sub = (BarSubItem)bm.Items[1];
                Assert.Equal(new[] { 1, 2, 3 }, bar.ItemLinks.Select(l => l.Item.Id));
                Assert.Equal(new[] { false, true, false }, bar.ItemLinks.Select(l => l.BeginGroup));
                Assert.Equal(new[] { 1, 2, 3 }, pm.ItemLinks.Select(l => l.Item.Id));
                Assert.Equal(new[] { 3 }, sub.ItemLinks.Select(l => l.Item.Id));

                // Clicking the sub item does not reach the handler, so only the two plain buttons
                // are recorded.
                foreach (BarItem bi in bm.Items) bi.PerformClick();
                Assert.Equal(new[] { "bbOpen", "bbXlsx" }, clicked.Select(i => i.Name));
            }
        }

        static DataTable Tree()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Id", typeof(int));
            dt.Columns.Add("ParentId", typeof(int));
            dt.Columns.Add("Name");
            // The tree has three roots: A, with A1 (which holds A1a) and A2; B, with B1; and C,
            // with no children.
            foreach (object[] r in new[] { new object[] { 1, null, "A" }, new object[] { 2, 1, "A1" }, new object[] { 3, 2, "A1a" },
                new object[] { 4, 1, "A2" }, new object[] { 5, null, "B" }, new object[] { 6, 5, "B1" }, new object[] { 7, null, "C" } })
                dt.Rows.Add(r);
            return dt;
        }

        [Fact]
        public void AssignDataSourceTakesTheTablesFieldNameCase()
        {
            DataTable dt = Tree();
            GridControl gc = new GridControl();
            GridView gv = new GridView();
            gc.MainView = gv;
            gv.Columns.AddRange(new[] { new GridColumn { FieldName = "NAME", VisibleIndex = 0 }, new GridColumn { FieldName = "Missing", VisibleIndex = 1 } });
            // A second view of another kind (a card view, say) is renamed too.
            DevExpress.XtraGrid.Views.Base.ColumnView cv = new DevExpress.XtraGrid.Views.Base.ColumnView();
            cv.Columns.Add(new GridColumn { FieldName = "parentID" });
            gc.ViewCollection.Add(cv);
            // Names are matched regardless of case, so NAME becomes Name in the grid view and
            // parentID becomes ParentId in the second view. Missing has no table column and stays
            // as it is.
            gc.AssignDataSource(new DataView(dt));
            Assert.Equal(new[] { "Name", "Missing" }, gv.Columns.Select(c => c.FieldName));
            Assert.Equal("ParentId", cv.Columns[0].FieldName);
            // Row 1 of the table is A1.
            Assert.Equal("A1", gv.GetRowCellValue(1, gv.Columns[0]));

            TreeList tl = new TreeList { KeyFieldName = "ID", ParentFieldName = "parentid" };
            tl.Columns.Add(new TreeListColumn { FieldName = "name", VisibleIndex = 0 });
            tl.AssignDataSource(dt);
            // The key, parent and column names of the tree list are renamed the same way.
            Assert.Equal(new[] { "Id", "ParentId", "Name" }, new[] { tl.KeyFieldName, tl.ParentFieldName, tl.Columns[0].FieldName });
            // Only rows with no parent become root nodes, so there are three.
            Assert.Equal(3, tl.Nodes.Count);

            RepositoryItemLookUpEdit ri = new RepositoryItemLookUpEdit { ValueMember = "id", DisplayMember = "NAME" };
            ri.Columns.Add(new LookUpColumnInfo("name"));
            ri.AssignDataSource(dt);
            Assert.Equal(new[] { "Id", "Name", "Name" }, new[] { ri.ValueMember, ri.DisplayMember, ri.Columns[0].FieldName });
            // Looking up value 4 shows its Name, A2.
            Assert.Equal("A2", ri.GetDisplayText(4));
        }

        [Fact]
        public void GetNodesCollectsEachListedNodesSubtree()
        {
            TreeList tl = new TreeList { KeyFieldName = "Id", ParentFieldName = "ParentId" };
            tl.DataSource = Tree();
            TreeListNode a = tl.Nodes[0], b = tl.Nodes[1], c = tl.Nodes[2];
            // Runs GetNodes over every node of the tree and joins the names it collected, in the
            // order it collected them.
            System.Func<TreeListNode[], string> names = parents =>
            {
                GetNodes op = new GetNodes(tl, parents.ToList());
                tl.NodesIterator.DoOperation(op);
                return string.Join(",", op.Nodes.Select(n => n.GetValue("Name")));
            };
            // Listing A1 collects A1 and its child A1a, but not A1's parent or siblings.
            Assert.Equal("A1,A1a", names(new[] { a.Nodes[0] }));
            Assert.Equal("A,A1,A1a,A2", names(new[] { a }));
            Assert.Equal("A,A1,A1a,A2,C", names(new[] { a, c }));
            // Nodes come out in tree order, not in the order the parents are listed, so B and A
            // give A's subtree first.
            Assert.Equal("A,A1,A1a,A2,B,B1", names(new[] { b, a }));
        }
    }
}
