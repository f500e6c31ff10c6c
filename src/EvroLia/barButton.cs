/*
 * Creates DevExpress bar items from BarButton descriptions and registers them with a BarManager.
 * AddToBarManager adds a whole array inside one BeginUpdate/EndUpdate pair. Each Add builds a
 * button or sub-menu item, copies the caption, hint, name, id and tag, assigns a category and
 * hooks the click handler.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using System;

namespace EvroLia
{
    public class BarButton
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bbType Type { get; set; }
        public object Tag { get; set; }
        public string Category { get; set; }

        public string Caption { get; set; }
        public string Hint { get; set; }
        public bbPaintStyle PaintStyle { get; set; }
        public int PopupPos { get; set; }

        public static void AddToBarManager(BarManager bm, BarButton[] btns, ItemClickEventHandler icEventHandler)
        {
            bm.ForceInitialize();
            bm.BeginUpdate();
           foreach (BarButton btn in btns)
                btn.Add(bm, icEventHandler, null);
           bm.EndUpdate();
        }

        public BarButton()
        {
            Type = bbType.bbtItem;
            Category = ""; Tag = null;
            PaintStyle = bbPaintStyle.bbpsNormal;
            PopupPos = 0; Caption = ""; Hint = "";
        }

        public int Add(BarManager bm, ItemClickEventHandler icEventHandler, BarSubItem bsi)
        {
            BarItem bi = null;

            switch (Type)
            {
                case bbType.bbtItem: bi = new BarButtonItem(); break;
                case bbType.bbtSubItem: bi = new BarSubItem(); break;
            }

            bi.Caption = Caption; bi.Hint = Hint; bi.Name = Name;
            // Only the glyph style changes the item; other values leave its paint style as it is.
            if (PaintStyle == bbPaintStyle.bbpsGlyph) bi.PaintStyle = BarItemPaintStyle.CaptionInMenu;
            bi.Id = Id; bi.Tag = Tag;

            // The returned value is the item's index in the manager's Items; SetCateg reads
            // bi.Manager, so it runs after this add.
            int ret = bm.Items.Add(bi);
            // Set Category
            SetCateg(bi);

            // Only items that are not sub-menus get the click handler.
            if (!(bi is BarSubItem))
                bi.ItemClick += icEventHandler;

            if (bsi != null)
                bsi.AddItem(bi);

            return ret;
        }

        private void SetCateg(BarItem bi)
        {
            // An empty category leaves the item without a category.
            if (string.IsNullOrEmpty(Category)) return;

            // Categories are matched by exact name, and the first match supplies the guid.
            foreach (BarManagerCategory bmc in bi.Manager.Categories)
                if (bmc.Name == Category)
                {
                    bi.CategoryGuid = new Guid(bmc.Guid.ToString());
                    return;
                }

            // Se non lo trova lo crea
            BarManagerCategory bmc1 = new BarManagerCategory(Category, Guid.NewGuid());
            bi.Manager.Categories.Add(bmc1);
            bi.CategoryGuid = new Guid(bmc1.Guid.ToString());
        }
    }
}
