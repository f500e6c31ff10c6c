/*
 * Collects the chosen parent tree nodes, plus every node that follows each one at a deeper level,
 * as the tree operation visits nodes in order. m_Level holds the level of the subtree being
 * gathered, and -1 means no subtree is open.
 */
using System.Collections.Generic;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList;
namespace EvroLia {
    public class GetNodes : TreeListOperation {
        List<TreeListNode> m_ParentNodes;
        public List<TreeListNode> Nodes { get; set; }
        int m_Level = -1;
        public GetNodes(TreeList tl, List<TreeListNode> parentNodes) { m_ParentNodes = parentNodes; Nodes = new List<TreeListNode>(); }
        public override void Execute(TreeListNode node) {
            if (m_Level == -1) {
                foreach (TreeListNode n in m_ParentNodes) {
                    if (node == n) {
                        m_Level = node.Level;
                        Nodes.Add(node);
                        break;
                    }
                }
            } else {
                if (node.Level > m_Level)
                    Nodes.Add(node);
                else {
                    m_Level = -1;
                    Execute(node);
                }
            }
        }
    }
}
