using System.IO;
using System.Windows.Forms;
using Renrivan.Properties;

namespace Renrivan.Tests {
  /// <summary>AutoDebugger set up as a program sets it up, with restarts and closes turned off.</summary>
  static class Debug {
    internal static AutoDebugger Ready() {
      AutoDebugger ad = AutoDebugger.Setup("Tests", AutoDebugger.Priority.All, 10, 0);
      Quiet();
      return ad;
    }

    /// <summary>A new instance, as at the start of another run.</summary>
    internal static AutoDebugger Fresh(AutoDebugger.Priority level, uint cap) {
      AutoDebugger.me = null;
      AutoDebugger ad = AutoDebugger.Setup("Tests", level, 10, cap);
      Quiet();
      return ad;
    }

    static void Quiet() {
      Settings.Default.SilentReboot = false;
      Settings.Default.SilentClose = false;
      Settings.Default.DebuggerBreak = -2;
      Settings.Default.StoreNonErrors = false;
    }

    internal static string LogPath => Application.CommonAppDataPath + "/lastLog_" + AutoDebugger.me.appName + ".log";

    /// <summary>Writes out the events kept so far, emptying the log.</summary>
    internal static string Log() {
      AutoDebugger.me.savedLogsWrote = false;
      AutoDebugger.me.SaveLog();
      return File.ReadAllText(LogPath);
    }
  }
}
