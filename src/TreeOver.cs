/*
 * Finds a tree node by its position in a depth-first, pre-order count of every node, roots and
 * children alike, and reports its checked state as "1" or "0".
 */
using System;
using System.Windows.Forms;

namespace Renrivan {
  public static class TreeOver {
    public static TreeNode Index(this TreeView t, int want) {
      // Positions run from 0 to the total node count minus 1; any other value, negative ones
      // included, ends in the exception.
      if (t.GetNodeCount(true) > want) {
        TreeNode output;
        for (int i = 0, j = 0; (i < t.Nodes.Count); i++) {
          if (j == want) return t.Nodes[i];
          j++;
          if (t.Nodes[i].Nodes.Count > 0) {
            output = IndexIsInChild(t.Nodes[i], ref j, want);
            if (output != null) return output;
          }
        }
      }
      throw new IndexOutOfRangeException($"Index not found.");
    }

    private static TreeNode IndexIsInChild(this TreeNode t, ref int inc, int want) {
      // Skips a whole subtree by adding its size when the wanted position lies past it. With roots
      // A (children A1, A2) and B, asking for 3 walks A1 and A2, returns null, and the caller then
      // matches B.
      if (inc + t.GetNodeCount(true) < want) {
        inc += t.GetNodeCount(true);
        return null;
      }
      TreeNode output;
      for (int i = 0; (i < t.Nodes.Count); i++) {
        if (inc == want) return t.Nodes[i];
        inc++;
        if (t.Nodes[i].Nodes.Count > 0) {
          output = IndexIsInChild(t.Nodes[i], ref inc, want);
          if (output != null) return output;
        }
      }
      return null;
    }

    public static string CIndex(this TreeView t, int want) {
      return Index(t, want).Checked ? "1" : "0";
    }
  }
}
