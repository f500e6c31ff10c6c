/*
 * Describes where existing bar items go on DevExpress bars, sub-menus and popup menus, as a tree
 * of links that each hold an item id, a group-start flag and optional child links. Placement looks
 * each id up in the manager's Items; an id that is not found places nothing, children included.
 * Children are placed only under an item that is a BarSubItem, recursing with that sub-item as the
 * new parent.
 */
using System.Collections.Generic;
using DevExpress.XtraBars;

namespace EvroLia
{
    public class ButtonLink
    {
        public int ButtonId { get; set; }
        public bool BeginGroup { get; set; }
        public ButtonLink[] Items { get; set; }

        public BarItem BarItem { get; set; }

        #region "Static methods"

        /// <summary>
        /// Each top-level link is placed on the bar itself, or in bsi when one is given.
        /// </summary>
        public static void AddToBar(Bar br, List<ButtonLink> btnsLink, BarSubItem bsi = null)
        {
            foreach (ButtonLink bl in btnsLink)
                bl.AddToBar(br.Manager, br, bsi);
        }

        public static void AddToPopup(PopupMenu pm, List<ButtonLink> btnsLink)
        {
            foreach (ButtonLink bl in btnsLink)
                bl.AddToPopup(pm.Manager, pm, null);
        }

        #endregion

        #region Constructors

        public ButtonLink()
        {
            BeginGroup = false; Items = null;
        }

        public ButtonLink(int btnId, bool beginGroup = false)
        {
            ButtonId = btnId; BeginGroup = beginGroup;
        }

        /// <summary>
        /// Stores BarItem and takes ButtonId from it, since placement looks the item up by ButtonId.
        /// </summary>
        public ButtonLink(BarItem bi, bool beginGroup = false)
        {
            BarItem = bi; ButtonId = bi.Id; BeginGroup = beginGroup;
        }
        #endregion

        private void AddToBar(BarManager bm, Bar br, BarSubItem bsi)
        {
            BarItem bi = GetItem(bm, ButtonId);
            if (bi != null)
            {
                if (bsi != null)
                    bsi.AddItem(bi).BeginGroup = BeginGroup;
                else
                    br.AddItem(bi).BeginGroup = BeginGroup;
                if (Items != null && bi is BarSubItem)
                {
                    foreach (ButtonLink bl in Items)
                        bl.AddToBar(bm, null, bi as BarSubItem);
                }
            }
        }

        public void AddToPopup(BarManager bm, PopupMenu pm, BarSubItem bsi)
        {
            BarItem bi = GetItem(bm, ButtonId);
            if (bi != null)
            {
                if (pm != null)
                    pm.AddItem(bi).BeginGroup = BeginGroup;
                else if (!ItemLinkExists(bsi))
                    bsi.AddItem(bi).BeginGroup = BeginGroup;

                if (Items != null && bi is BarSubItem)
                {
                    foreach (ButtonLink bl in Items)
                        bl.AddToPopup(bm, null, bi as BarSubItem);
                }
            }
        }

        /// <summary>
        /// Compares ButtonId with the Id of each linked item.
        /// </summary>
        public bool ItemLinkExists(BarSubItem bsi)
        {
            foreach (BarItemLink bil in bsi.ItemLinks)
                if (bil.Item.Id == ButtonId) return true; 

            return false;
        }

        /// <summary>
        /// Linear search that returns the first item with the id, or null.
        /// </summary>
        private BarItem GetItem(BarManager bm, int id)
        {
            foreach (BarItem bi in bm.Items)
                if (bi.Id == id) return bi;
            return null;
        }
    }
}
