using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Renrivan.Tests {
  /// <summary>
  /// Answers the modal form that the next call opens: a timer on this thread's message loop finds
  /// it, hands it to look, and clicks the button with the given text; with null it closes the form
  /// as its close box does, with Cancel.
  /// </summary>
  static class Ui {
    internal static Timer Answer(string button, Action<Form> look = null) {
      var t = new Timer { Interval = 200 };
      t.Tick += (a, b) => {
        Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal);
        if (f == null) return;
        t.Stop();
        look?.Invoke(f);
        if (button == null) f.DialogResult = DialogResult.Cancel;
        else Find<Button>(f, button).PerformClick();
      };
      t.Start();
      return t;
    }

    /// <summary>Runs this thread's message loop until done, for ten seconds at most.</summary>
    internal static void Run(Func<bool> done) {
      var watch = System.Diagnostics.Stopwatch.StartNew();
      while (!done() && watch.ElapsedMilliseconds < 10000) {
        Application.DoEvents();
        System.Threading.Thread.Sleep(20);
      }
    }

    internal static T Find<T>(Control c, string text) where T : Control {
      foreach (Control x in c.Controls) {
        if (x is T && x.Text.Replace("&", "") == text) return (T) x;
        T inner = Find<T>(x, text);
        if (inner != null) return inner;
      }
      return null;
    }
  }
}
