/*
 * Checks that the MsgBox helpers title each dialog by its kind and return the clicked button. Each
 * dialog is modal and blocks, so Ui.Answer queues the click before the call that opens it.
 */
using System.Windows.Forms;
using Xunit;

namespace Renrivan.Tests {
  public class MsgBoxTests {
    [Fact]
    public void BoxesAreTitledByKindAndReturnTheAnswer() {
      string title = null;
      Ui.Answer("Yes", f => title = f.Text);
      Assert.True(MsgBox.Warning("Go on?"));
      Assert.EndsWith(" - Warning", title);
      Ui.Answer("No");
      Assert.False(MsgBox.Warning("Go on?"));
      Ui.Answer("Cancel");
      // Warning3 returns the DialogResult itself, so Cancel stays distinct from No.
      Assert.Equal(DialogResult.Cancel, MsgBox.Warning3("Save?"));
      Ui.Answer("No", f => title = f.Text);
      Assert.False(MsgBox.Question("Sure?"));
      Assert.EndsWith(" - Information", title);
      Ui.Answer("OK", f => title = f.Text);
      MsgBox.Error("Broken");
      Assert.EndsWith(" - Error", title);
    }

    [Fact]
    public void WarningPShowsCancelOnlyWhenAsked() {
      bool hasCancel = true;
      // The look callback runs before the click, so it sees the buttons as shown.
      Ui.Answer("Yes", f => hasCancel = Ui.Find<Button>(f, "Cancel") != null);
      Assert.Equal(DialogResult.Yes, MsgBox.WarningP(false, "Go on?"));
      Assert.False(hasCancel);
      Ui.Answer("Cancel");
      Assert.Equal(DialogResult.Cancel, MsgBox.WarningP(true, "Go on?"));
    }
  }
}
