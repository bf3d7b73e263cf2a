using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using ExcelStandIn;
using Xunit;

namespace Renrivan.Tests {
  public class ExcelTests {
    /// <summary>Calls ExcelExt by reflection, since the Range it extends can't be named here.</summary>
    static object Call(string name, params object[] args) {
      // Matches by name and argument count, so two overloads with the same count would make Single
      // throw.
      MethodInfo m = typeof(ExcelExt).GetMethods().Single(x => x.Name == name && x.GetParameters().Length == args.Length);
      try {
        return m.Invoke(null, args);
      } catch (TargetInvocationException e) {
        // Rethrows the inner exception with its own stack, so Assert.Throws sees what ExcelExt
        // raised and not TargetInvocationException; the throw below is never reached.
        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        throw;
      }
    }

    static void Set(object sheet, int x, int y, string text) { Call("Set", sheet, x, y, text, false); }
    static string Cell(object sheet, int x, int y) { return (string) Call("Cell", sheet, x, y); }

    [Fact]
    public void SetKeepsTypedTextAndCellReadsItBack() {
      object sheet = new SheetRange().Range;
      // "0012" has to come back with its leading zeros, as typed text rather than a number.
      Set(sheet, 2, 3, "0012");
      Set(sheet, 1, 1, "plain text");
      Assert.Equal("0012", Cell(sheet, 2, 3));
      Assert.Equal("plain text", Cell(sheet, 1, 1));
      // A cell never set reads as the empty string.
      Assert.Equal("", Cell(sheet, 5, 5));
      Set(sheet, 1, 2, "-5");
      Assert.Equal("-5", Cell(sheet, 1, 2));
    }

    [Fact]
    public void ZeroAndNegativePositionsAreRefused() {
      object sheet = new SheetRange().Range;
      // Positions are 1-based: 0 and negative rows or columns throw, on Set and on Cell alike.
      Assert.Throws<Exception>(() => Set(sheet, 0, 1, "x"));
      Assert.Throws<Exception>(() => Set(sheet, 1, -1, "x"));
      Assert.Throws<Exception>(() => Cell(sheet, 0, 1));
      Assert.Throws<Exception>(() => Cell(sheet, 1, -2));
    }

    [Fact]
    public void RewrittenValueAsksAndTheAnswerDecides() {
      object sheet = new SheetRange().Range;
      string text = null;
      // The first control's text is the prompt, which has to quote the value as it was typed.
      Ui.Answer("Yes", f => text = f.Controls[0].Text);
      Set(sheet, 1, 1, "1,000");
      Assert.Contains("\"1,000\"", text);
      // Yes accepts Excel's rewrite, so the cell holds 1000.
      Assert.Equal("1000", Cell(sheet, 1, 1));

      Ui.Answer("No");
      // No refuses the rewrite with this message; closing the box, as with null below, refuses it
      // too.
      Assert.Equal("Error setting cell to [2,000].\nExcel changed it.", Assert.Throws<Exception>(() => Set(sheet, 1, 1, "2,000")).Message);
      Ui.Answer(null);
      Assert.Throws<Exception>(() => Set(sheet, 1, 1, "2,000"));

      bool noEnabled = true;
      Ui.Answer("Yes", f => {
        // Ticking the box disables No, leaving Yes as the only way on.
        Ui.Find<CheckBox>(f, "Disable this message in future").Checked = true;
        noEnabled = Ui.Find<Button>(f, "No").Enabled;
      });
      Set(sheet, 1, 1, "3,000");
      Assert.False(noEnabled);
      // Once the box has been ticked no prompt appears: the No timer is disposed unused and the
      // rewrite is kept.
      using (Ui.Answer("No")) Set(sheet, 1, 1, "4,000");
      Assert.Equal("4000", Cell(sheet, 1, 1));
    }
  }
}
