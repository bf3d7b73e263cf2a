/*
 * Extension helpers for Windows Forms controls: one sets text and repaints at once, the other two
 * snapshot the values of a control collection into each child's Tag and later report whether any
 * value differs from that snapshot.
 */
using System;
using System.Windows.Forms;

namespace Renrivan {
  public static class ControlExt {
    public static void SetAndRefresh(this Control ctrl, string toSet) {
      ctrl.Text = toSet;
      // Refresh repaints immediately instead of waiting for the message loop, so the new text
      // shows even while the UI thread stays busy.
      ctrl.Refresh();
    }

    public static void StoreValues(this Control.ControlCollection cc) {
      // Only the listed types are stored, and only GroupBox children are descended into; controls
      // inside other containers are not tracked.
      foreach (Control child in cc) {
        if (child is CheckBox) child.Tag = ((CheckBox) child).Checked;
        else if (child is TextBox) child.Tag = child.Text;
        else if (child is ComboBox) child.Tag = ((ComboBox) child).SelectedIndex;
        else if (child is ListBox) child.Tag = ((ListBox) child).SelectedIndex;
        else if (child is DateTimePicker) child.Tag = ((DateTimePicker) child).Value;
        else if (child is CheckedListBox) child.Tag = ((CheckedListBox) child).SelectedIndex;
        else if (child is RichTextBox) child.Tag = ((RichTextBox) child).Rtf;
        else if (child is GroupBox) StoreValues(child.Controls);
      }
    }

    /// <summary>
    /// StoreValues must run first on the same collection, since a checkbox, list or date control
    /// whose Tag is null throws on its unboxing cast; the method returns true at the first
    /// difference.
    /// </summary>
    public static bool CheckValues(this Control.ControlCollection cc) {
      foreach (Control child in cc) {
        if (child is CheckBox && ((CheckBox) child).Checked != (bool) child.Tag) return true;
        else if (child is TextBox && child.Text != (string) child.Tag) return true;
        else if (child is ComboBox && ((ComboBox) child).SelectedIndex != (int) child.Tag) return true;
        else if (child is ListBox && ((ListBox) child).SelectedIndex != (int) child.Tag) return true;
        else if (child is DateTimePicker && ((DateTimePicker) child).Value != (DateTime) child.Tag) return true;
        else if (child is CheckedListBox && ((CheckedListBox) child).SelectedIndex != (int) child.Tag) return true;
        else if (child is RichTextBox && ((RichTextBox) child).Rtf != (string) child.Tag) return true;
        else if (child is GroupBox && CheckValues(child.Controls)) return true;
      }
      return false;
    }
  }
}
