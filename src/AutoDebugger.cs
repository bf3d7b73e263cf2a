/*
 * Records application events in an in-memory queue, turns an error into a crash response, and
 * writes the queue to a log file under the common application data folder. Setup creates one
 * shared instance in me and hooks the domain's exception events. Every Event, whether built
 * directly or through Error and Warning, passes itself to Register, which numbers it, filters it
 * by priority and may break into a debugger. An error-level event marks the run as failed, deletes
 * the previous log, then may exit, restart or show a crash dialog on a worker. A timer created
 * with the class's static fields checks about two seconds later that Setup ran, reads the deployed
 * version and asks the database for settings and a session, which Dispose closes before saving the
 * log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using Renrivan.Properties;
using System.IO;
using System.Deployment.Application;

namespace Renrivan {
  public class AutoDebugger : IDisposable {
    /// <summary>
    /// Lower values are more severe; an event is kept only when its value is at most downTo, so
    /// BootExit (0) is kept at every level and All (4) keeps everything.
    /// </summary>
    public enum Priority {
      BootExit = 0,
      ErrorsOnly = 1,
      CodeWarningsAndErrors = 2,
      FirstChanceExc = 3,
      All = 4
    }

    /// <summary>
    /// Worker that shows the crash dialog; once it is set, later errors skip the whole crash
    /// response in Register.
    /// </summary>
    internal static BackgroundWorker itCrashed;
    /// <summary>
    /// The single live instance; both Setup overloads return it unchanged once it exists, ignoring
    /// any new arguments.
    /// </summary>
    internal static AutoDebugger me;
    /// <summary>
    /// Filled in by the startup timer and sent with the settings and session queries; null until
    /// then.
    /// </summary>
    internal string version;
    internal readonly string developer;
    internal readonly Priority downTo;
    internal readonly string appName;
    /// <summary>
    /// Cap on queued events; 0 means no cap.
    /// </summary>
    internal readonly uint? overwriteAt;
    /// <summary>
    /// Null until StartSession gets an id back; Dispose calls StopSession only when it is set.
    /// </summary>
    internal int? sessionID;

    #region MINOR
    /// <summary>
    /// Events arrive from any thread, so Register and SaveLog dequeue under a lock on this queue.
    /// </summary>
    private Queue<Event> log;
    private uint curIndex;
    private bool unhandledExcOccured;
    /// <summary>
    /// Set after a save so a second SaveLog call writes nothing; Register clears it on each error
    /// so that error gets saved again.
    /// </summary>
    internal bool savedLogsWrote;
    #endregion

    #region SETUP
    public static AutoDebugger Setup() {
      if (me != null) return me;
      Settings sett = Settings.Default;
      // The stored values exist only after the parameterized overload has saved them once on this
      // machine.
      if (!sett.WasSetup) {
        throw new Exception($"{nameof(AutoDebugger)}.{nameof(Setup)}() without parameters cannot be called unless it has been called with parameters on this machine after the program was first ran.");
      }
      return me = Setup(sett.Developer, (Priority) sett.LogMinLevel, sett.Reserve, sett.OverwriteAt);
    }

    public static AutoDebugger Setup(string developer, Priority logMinLevel, uint reserve, uint overwriteAt) {
      if (me != null) return me;
      Settings sett = Settings.Default;
      sett.Developer = developer;
      sett.LogMinLevel = (int) logMinLevel;
      sett.Reserve = reserve;
      sett.OverwriteAt = overwriteAt;
      // Every parameterized setup turns silent restart on, so after an error Register restarts the
      // application unless this setting is changed later.
      sett.SilentReboot = true;
      sett.WasSetup = true;
      sett.Save();
      return me = new AutoDebugger(developer, logMinLevel, reserve, overwriteAt);
    }

    private AutoDebugger(string developer, Priority downTo, uint reserve, uint overwriteAt) {
      // me must be set, and log created, before the boot event below, because Register reaches
      // both through me.
      me = this;
      this.developer = developer;
      appName = Application.ProductName;
      this.downTo = downTo;
      this.overwriteAt = overwriteAt;

      AppDomain.CurrentDomain.UnhandledException += UnhandledExc;
      // First-chance exceptions are hooked only at levels that would keep them; at lower levels
      // Register would drop them anyway.
      if (downTo >= Priority.FirstChanceExc) AppDomain.CurrentDomain.FirstChanceException += FirstChanceExc;
      // reserve only presizes the queue; it does not limit it.
      log = new Queue<Event>((int) reserve);
      new Event($"Bootup of {nameof(AutoDebugger)}. Priority {downTo.ToString()}, {reserve} events reserved in queue. Overwrite set to {(overwriteAt == 0 ? "infinite" : overwriteAt.ToString())}.", Priority.BootExit);
    }
    #endregion

    #region HANDLERS
    /// <summary>
    /// Logged at error level, so Register runs the crash response for any unhandled exception.
    /// </summary>
    private void UnhandledExc(object sender, UnhandledExceptionEventArgs e) {
      new Event((Exception) e.ExceptionObject, Priority.ErrorsOnly);
    }

    private void FirstChanceExc(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e) {
      if (e.Exception.Message.Contains(nameof(AutoDebugger))) return; // Avoid recursion.
      new Event(e.Exception, Priority.FirstChanceExc);
    }
    #endregion

    #region METHODS
    public void Dispose() {
      // Only the shared instance stops the session and saves; any other instance does nothing.
      if (this != me) return;
      if (sessionID != null) StopSession();
      // Without an error the log is kept only when the StoreNonErrors setting, loaded from the
      // database, asks for it.
      if (unhandledExcOccured || Settings.Default.StoreNonErrors)
        SaveLog();
    }

    private void StopSession() {
      if (sessionID == null) return;
      var SQL = MakeSQL();
      SQL.LaunchQuery("EXEC SP_StopSession " + sessionID.Value, false);
    }

    /// <summary>
    /// Writes a header and every event queued at the start, emptying the queue as it goes, and
    /// reports progress text to the optional worker with 0 as the percentage.
    /// </summary>
    internal void SaveLog(BackgroundWorker writeTo = null) {
      if (savedLogsWrote) return;
      // Same path that ClearOldLogs deletes, so the file holds only the latest save.
      string path = Application.CommonAppDataPath + "\\lastLog_" + appName + ".log";
      string msg;
      StringBuilder SB = new StringBuilder(4000);
      string HR = new string('#', 50) + "\n";

      if (writeTo != null) writeTo.ReportProgress(0, "Writing header...");
      SB.Append(HR);
      SB.AppendFormat("Debugging data for application \"{0}\":\n", appName);
      SB.AppendFormat($"{nameof(AutoDebugger)} priority {{0}}. Overwrite set to {{1}}. Number of logged events: {{2}}.\n", downTo.ToString(), overwriteAt == 0 ? "infinite" : overwriteAt.ToString(), log.Count);
      SB.AppendFormat("Saving log due to {0}.\n", unhandledExcOccured ? "AD encountering an Error event" : Settings.Default.StoreNonErrors ? "AD's Store Non Errors setting" : "a manual request");
      SB.Append(HR);

      msg = $"Writing event {{0}}/{log.Count}...";
      // The count is taken once, so events registered during the write stay queued for a later
      // save.
      for (int i = 0, j = 1, iC = log.Count; i < iC; i++, j++) {
        if (writeTo != null) writeTo.ReportProgress(0, string.Format(msg, j));
        Event a;
        lock (log) a = log.Dequeue();
        // Each line reads priority | index | 12-hour time | message | stack; the stack is written
        // only for warnings, with its CRLFs turned into tabs so an event stays on one line.
        SB.AppendFormat("{0} | {1} | {2} | {3} | {4}\n", a.myPriority.ToString(), a.globalIndex, a.time.ToString("hh:mm:ss tt"), a.Message, a.myPriority == Priority.CodeWarningsAndErrors ? a.callStack.ToString().Replace("\r\n", "\t") : "");
      }
      if (writeTo != null) writeTo.ReportProgress(0, "Writing log to application data...");
      File.WriteAllText(path, SB.ToString(), Encoding.UTF8);
      savedLogsWrote = true;
    }

    internal static void Register(Event p) {
      // The index is assigned before filtering, so gaps in the written indices count the dropped
      // events. The queue is locked since events come from any thread.
      lock (me.log) {
        p.globalIndex = me.curIndex++;
        if (me.downTo < p.myPriority) return;
        me.log.Enqueue(p);
        // With overwriteAt 100, the 101st kept event pushes out the oldest, so the queue holds the
        // latest 100.
        if (me.overwriteAt > 0 && me.log.Count > me.overwriteAt) me.log.Dequeue();
      }

      // Only warning- and error-level events can stop in a debugger: OnRequest breaks only when
      // one is attached, Always launches one and spins until it attaches.
      switch (ItCrashed.CreateOptional(Settings.Default.DebuggerBreak)) {
      case ItCrashed.Optional.OnRequest:
        if (p.myPriority == Priority.CodeWarningsAndErrors || p.myPriority == Priority.ErrorsOnly) {
          if (Debugger.IsAttached) Debugger.Break();
        }
        break;
      case ItCrashed.Optional.Always:
        if (p.myPriority == Priority.CodeWarningsAndErrors || p.myPriority == Priority.ErrorsOnly) {
          if (!Debugger.IsAttached) Debugger.Launch();
          while (!Debugger.IsAttached) ;
          Debugger.Break();
        }
        break;
      }

      // The rest runs only at error level, which covers every Error object and every unhandled
      // exception.
      if (p.myPriority != Priority.ErrorsOnly) return;
      me.unhandledExcOccured = true;
      me.savedLogsWrote = false;

      // Only the first error runs the crash response; later ones are just logged.
      if (itCrashed != null) return;

      // The previous run's log is deleted first, before the process may exit or restart.
      me.ClearOldLogs();
      if (Settings.Default.SilentClose) {
        CancelEventArgs cea = new CancelEventArgs(false);
        Application.Exit(cea);
        // If any form cancels the exit, the process is killed instead.
        if (cea.Cancel) Process.GetCurrentProcess().Kill();
      }

      if (Settings.Default.SilentReboot)
        Application.Restart();

      // The dialog gets its own worker thread, so ShowDialog blocks that worker rather than the
      // thread that raised the error.
      itCrashed = new BackgroundWorker {
        WorkerReportsProgress = false,
        WorkerSupportsCancellation = false,
      };
      itCrashed.DoWork += (object a, DoWorkEventArgs b) => {
        ItCrashed crashDialog = new ItCrashed(p.exc);
        crashDialog.ShowDialog();
      };
      itCrashed.RunWorkerAsync();
    }

    private void ClearOldLogs() {
      string path = Application.CommonAppDataPath + "\\lastLog_" + appName + ".log";
      if (File.Exists(path)) File.Delete(path);
    }

    /// <summary>
    /// Reads this developer's, product's and version's settings from the first row of the
    /// procedure's result and saves them; returns null on success, or the exception after showing
    /// it with the query.
    /// </summary>
    internal Exception UpdateDevCommands() {
      string query = "";
      try {
        SQL SQL = MakeSQL();
        query = $"EXEC dbo.SP_GetAppSettings '{Settings.Default.Developer.SQLSafe()}','{Application.ProductName.SQLSafe()}','{version}'";
        CDataTable tbl;
        CDataRow r;
        Settings setts;
        int seconds = 10;
        tbl = SQL.LaunchLongQuery(query, true, seconds);
        r = tbl[0];
        setts = Settings.Default;
        setts.CreateMinidump = ((bool?) r["CreateMinidump"]).ToInt(-1);
        setts.Developer = (string) r["DevName"];
        setts.EnableRemoteAccess = ((bool?) r["EnableRemoteAccess"]).ToInt(-1);
        setts.SendEmail = ((bool?) r["SendEmail"]).ToInt(-1);
        // Unlike the other flags this one is cast to a plain bool, so a null here throws; fields
        // assigned above stay changed in memory but are not saved.
        setts.StoreNonErrors = (bool) r["StoreNonErrors"];
        setts.SupportReq = ((bool?) r["SupportReq"]).ToInt(-1);
        setts.UrgentReq = ((bool?) r["UrgentReq"]).ToInt(-1);
        setts.Save();
        return null;
      } catch (Exception ex) {
        MsgBox.Info("UpdateDevCommands() failure:\n" + query + "\nReturned:\n" + ex.FullDetails());
        return ex;
      }
    }

    /// <summary>
    /// Registers a session for this app, version and domain user; the first column says whether it
    /// was accepted and the second holds the id.
    /// </summary>
    internal void StartSession() {
      try {
        SQL SQL = MakeSQL();
        CDataTable tbl = SQL.LaunchQuery(
          $"EXEC SP_SessionStart '{appName.SQLSafe()}','{version}','{Environment.UserDomainName.SQLSafe()}\\{Environment.UserName.SQLSafe()}'"
          , true
          );
        if ((bool) tbl[0, 0]) sessionID = (int) tbl[0, 1];
      } catch (Exception ex) {
        // Only errors raised by the procedure itself are shown; any other failure leaves sessionID
        // null without a message.
        if (ex.Message.StartsWith("SP_SessionStart"))
          MsgBox.Error("Error with AutoDebugger:\n" + ex.Message);
      }
    }

    /// <summary>
    /// Builds a new SQL object on every call; no connection is shared between callers.
    /// </summary>
    public static SQL MakeSQL() {
      return new SQL("server=localhost;user id='AutoDebugger';Password='YOUR_PASSWORD';Initial Catalog='AutoDebugger';Connect Timeout=5");
    }
    #endregion

    #region SILLY GLUE
    /// <summary>
    /// Created with the class's static fields, so the check runs even when Setup is never called.
    /// </summary>
    internal static AutoDebuggerCheck check = new AutoDebuggerCheck();
    internal class AutoDebuggerCheck {
      internal AutoDebuggerCheck() {
        // A Windows Forms timer ticks on the UI message loop, so the check runs once
        // Application.Run is pumping, about two seconds in.
        Timer t = new Timer {
          Enabled = true,
          Interval = 2000
        };
        t.Tick += (object a, EventArgs b) => {
          // Stopped on the first tick so the check runs once.
          t.Stop();
          if (me == null) {
            MsgBox.Error($"Your application has not set up {nameof(AutoDebugger)}.\nPlease call it from Program.Main().");
            Application.Exit();
            return;
          }
          // Placeholder that remains if reading the version throws.
          me.version = $"Not Readable";
          try {
            ReadVersion();
          } catch {
          }
          // Both calls send version, so it must be set before them.
          me.UpdateDevCommands();
          me.StartSession();
        };
      }

      // Kept apart, and not inlined, so that a runtime without ApplicationDeployment fails inside
      // the try above.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private static void ReadVersion() {
        if (ApplicationDeployment.IsNetworkDeployed) me.version = ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString(4);
        else me.version = $"Not Deployed";
      }
    }
    #endregion
  }

  /// <summary>
  /// One log entry; each constructor fills all fields and calls Register last, so the entry is
  /// numbered and queued only once complete.
  /// </summary>
  public class Event {
    #region ASSOCIATED
    internal Exception exc;
    internal AutoDebugger.Priority myPriority;
    #endregion

    #region MINOR
    private string message;
    internal string Message {
      // For an exception the full details replace the stored message.
      get { return exc != null ? exc.FullDetails() : message; }
    }
    internal DateTime time;
    internal StackTrace callStack;
    internal uint globalIndex;
    #endregion

    public Event(string msg) : this(msg, AutoDebugger.Priority.All) { }
    private Event() { throw new NotSupportedException(); }
    internal Event(string msg, AutoDebugger.Priority pr) {
      message = msg;
      myPriority = pr;
      // Skipping two frames drops this constructor and the wrapper that called it (Error, Warning
      // or the public overload), so the trace starts at their caller.
      callStack = new StackTrace(2, true);
      time = DateTime.Now;

      AutoDebugger.Register(this);
    }

    internal Event(Exception exc, AutoDebugger.Priority pr) {
      this.exc = exc;
      myPriority = pr;
      callStack = new StackTrace(exc, 2, true);
      message = exc.FullMessage();
      time = DateTime.Now;

      AutoDebugger.Register(this);
    }
  }

  /// <summary>
  /// Creating an Error logs at error level, which runs the crash response in Register; the
  /// exception overload is hidden and throws.
  /// </summary>
  public class Error {
    Event even;
    public Error(string msg) {
      even = new Event(msg, AutoDebugger.Priority.ErrorsOnly);
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("First-chance exceptions are logged anyway. Do not use Error with exceptions.")]
    public Error(Exception exc) { throw new NotSupportedException(); }
  }

  /// <summary>
  /// Warnings are the only events saved with their call stack.
  /// </summary>
  public class Warning {
    Event even;
    public Warning(string msg) {
      even = new Event(msg, AutoDebugger.Priority.CodeWarningsAndErrors);
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("First-chance exceptions are logged anyway. Do not use Warning with exceptions.")]
    public Warning(Exception exc) { throw new NotSupportedException(); }
  }
}
