/*
 * Checks helper extensions for WinForms controls without showing a form. One test indexes a
 * TreeView in pre-order and reads check states. One stores control values and compares them again,
 * including a control nested in a container. One counts grid rows without the new-row placeholder.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Renrivan.Tests {
  public class FormTests {
    static TreeView Tree() {
      // Pre-order: A0 B1 E2 F3 C4 D5.
      var t = new TreeView();
      // B is a child of A, so a pre-order walk visits A's whole subtree (B, E, F, C) before the
      // second root D.
      TreeNode a = t.Nodes.Add("A"), b = a.Nodes.Add("B");
      b.Nodes.Add("E");
      // Only F is checked, so only index 3 reads as checked.
      b.Nodes.Add("F").Checked = true;
      a.Nodes.Add("C");
      t.Nodes.Add("D");
      return t;
    }

    [Fact]
    public void TreeIndexWalksPreOrderAndReadsCheckState() {
      TreeView t = Tree();
      Assert.Equal(new[] { "A", "B", "E", "F", "C", "D" }, new[] { 0, 1, 2, 3, 4, 5 }.Select(i => t.Index(i).Text));
      // CIndex gives the check state as the text "1" or "0", not a bool.
      Assert.Equal("1", t.CIndex(3));
      Assert.Equal("0", t.CIndex(2));
      // Six nodes give indexes 0 to 5, so 6 is one past the end.
      Assert.Throws<System.IndexOutOfRangeException>(() => t.Index(6));
    }

    [Fact]
    public void CheckValuesSeesChangesInsideGroupBoxes() {
      var form = new Form();
      var text = new TextBox { Text = "a" };
      var group = new GroupBox();
      var check = new CheckBox();
      group.Controls.Add(check);
      form.Controls.Add(text);
      form.Controls.Add(group);
      // StoreValues takes a snapshot, and CheckValues reports whether any control now differs from
      // it. That includes the CheckBox inside the GroupBox.
      form.Controls.StoreValues();
      Assert.False(form.Controls.CheckValues());
      check.Checked = true;
      Assert.True(form.Controls.CheckValues());
      // A new snapshot is taken before the text changes, so the next true result comes from the
      // TextBox alone.
      form.Controls.StoreValues();
      text.SetAndRefresh("b");
      Assert.Equal("b", text.Text);
      Assert.True(form.Controls.CheckValues());
    }

    [Fact]
    public void TrueRowCountLeavesOutTheNewRow() {
      var form = new Form();
      var grid = new DataGridView();
      form.Controls.Add(grid);
      grid.Columns.Add("c", "c");
      grid.Rows.Add("x");
      grid.Rows.Add("y");
      Assert.Equal(2, grid.TrueRowCount());
      grid.AllowUserToAddRows = false;
      Assert.Equal(2, grid.TrueRowCount());
    }
  }
}
