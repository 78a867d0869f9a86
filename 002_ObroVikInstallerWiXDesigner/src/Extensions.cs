/*
 * Adds extension methods that move a tree node one place up or down among its siblings. A node
 * with a parent moves within its parent's Nodes; a top-level node moves within the TreeView's own
 * Nodes. Each move removes the node and inserts it again one index away. Redrawing is suspended
 * around the change, and the moved node is selected again afterwards.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace ObroVik.Installer.WiXDesigner
{
  [ComVisible(false)]
  internal static class Extensions
  {
    internal static void MoveUp(this TreeNode node)
    {
      var parentNode = node.Parent;
      var treeView = node.TreeView;
      treeView.BeginUpdate();
      try
      {
        if (parentNode != null)
        {
          var idx = parentNode.Nodes.IndexOf(node);
          // At index 0 the node is already first, so nothing moves; for example, index 2 of four
          // siblings goes to index 1.
          if (idx > 0)
          {
            parentNode.Nodes.RemoveAt(idx);
            parentNode.Nodes.Insert(idx - 1, node);
          }
        }
        else
        {
          if (node.TreeView.Nodes.Contains(node))
          {
            var idx = treeView.Nodes.IndexOf(node);
            if (idx > 0)
            {
              treeView.Nodes.RemoveAt(idx);
              treeView.Nodes.Insert(idx - 1, node);
            }
          }
        }
        // The node is selected again after being removed and reinserted, so it stays highlighted
        // at its new place.
        node.TreeView.SelectedNode = node;
      }
      finally 
      {
        // EndUpdate is in finally so that redrawing resumes even if a step above throws.
        treeView.EndUpdate();
      }
    }

    internal static void MoveDown(this TreeNode node)
    {
      var parentNode = node.Parent;
      var treeView = node.TreeView;
      treeView.BeginUpdate();
      try
      {
        if (parentNode != null)
        {
          var idx = parentNode.Nodes.IndexOf(node);
          // The last sibling, for example index 3 of four, stays where it is; index 1 moves to
          // index 2.
          if (idx < parentNode.Nodes.Count - 1)
          {
            parentNode.Nodes.RemoveAt(idx);
            parentNode.Nodes.Insert(idx + 1, node);
          }
        }
        else
        {
          if ((treeView != null) && (treeView.Nodes.Contains(node)))
          {
            var idx = treeView.Nodes.IndexOf(node);
            if (idx < treeView.Nodes.Count - 1)
            {
              treeView.Nodes.RemoveAt(idx);
              treeView.Nodes.Insert(idx + 1, node);
            }
          }
        }
        node.TreeView.SelectedNode = node;
      }
      finally
      {
        treeView.EndUpdate();
      }
    }
  }
}
