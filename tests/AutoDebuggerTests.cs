using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Renrivan.Properties;
using Xunit;
using Priority = Renrivan.AutoDebugger.Priority;

namespace Renrivan.Tests {
  public class AutoDebuggerTests {
    [Fact]
    public void SetupSavesItsSettingsForSetupWithoutParameters() {
      // Clearing the instance and WasSetup makes the next Setup act as the first one of a run.
      AutoDebugger.me = null;
      Settings.Default.WasSetup = false;
      AutoDebugger first = AutoDebugger.Setup("Dev1", Priority.CodeWarningsAndErrors, 5, 3);
      // A second Setup returns the instance already made and ignores its new arguments.
      Assert.Same(first, AutoDebugger.Setup("Other", Priority.All, 1, 1));
      Assert.True(Settings.Default.SilentReboot);
      AutoDebugger.me = null;
      // Reload drops unsaved values held in memory, so the parameterless Setup can only use what
      // the first Setup saved.
      Settings.Default.Reload();
      AutoDebugger again = AutoDebugger.Setup();
      Assert.NotSame(first, again);
      Assert.Equal("Dev1", again.developer);
      Assert.Equal(Priority.CodeWarningsAndErrors, again.downTo);
      // overwriteAt comes from the last argument, 3.
      Assert.Equal(3u, again.overwriteAt);
      AutoDebugger.me = null;
      Settings.Default.WasSetup = false;
      // With WasSetup false there are no saved settings to set up from, so the parameterless Setup
      // throws.
      Assert.Throws<Exception>(() => AutoDebugger.Setup());
      // Leaves a ready instance, with restarts and closes off, for the tests that run after this
      // one.
      Debug.Ready();
    }

    [Fact]
    public void LevelDropsLessSevereEventsAndTheCapDropsTheOldest() {
      // With a cap of 0 no event is dropped for count, so the boot entry stays in the log.
      Debug.Fresh(Priority.CodeWarningsAndErrors, 0);
      // An Event is less severe than CodeWarningsAndErrors and is not kept.
      new Event("too minor");
      new Warning("kept");
      string log = Debug.Log();
      Assert.Contains("BootExit | 0 | ", log);
      Assert.Contains("CodeWarningsAndErrors | 2 | ", log);
      Assert.Contains("kept", log);
      Assert.DoesNotContain("too minor", log);

      // With a cap of 2 the two warnings push out the older Bootup entry.
      Debug.Fresh(Priority.CodeWarningsAndErrors, 2);
      new Warning("one");
      new Warning("two");
      log = Debug.Log();
      Assert.DoesNotContain("Bootup", log);
      Assert.Contains("one", log);
      Assert.Contains("two", log);
    }

    /// <summary>Raises AppDomain.FirstChanceException as the runtime does; Mono never raises it.</summary>
    static void FirstChance(Exception e) {
      // The event's backing field holds the attached handlers; it is null when none are attached,
      // hence the ?. on the call below.
      var handlers = (Delegate) typeof(AppDomain).GetField("FirstChanceException", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
      handlers?.DynamicInvoke(AppDomain.CurrentDomain, new FirstChanceExceptionEventArgs(e));
    }

    [Fact]
    public void FirstChanceExceptionsAreLoggedAtLevelAll() {
      Debug.Fresh(Priority.All, 0);
      FirstChance(new InvalidOperationException("first chance"));
      string log = Debug.Log();
      Assert.Contains("FirstChanceExc | ", log);
      Assert.Contains("first chance", log);
      // At CodeWarningsAndErrors a first-chance exception is below the level and is not logged.
      Debug.Fresh(Priority.CodeWarningsAndErrors, 0);
      FirstChance(new InvalidOperationException("first chance"));
      Assert.DoesNotContain("first chance", Debug.Log());
    }

    [Fact]
    public void DisposeWritesTheLogOnlyAfterAnErrorOrWithStoreNonErrors() {
      AutoDebugger ad = Debug.Fresh(Priority.CodeWarningsAndErrors, 0);
      // Deleted so the File.Exists check below can only see a file written by this Dispose.
      File.Delete(Debug.LogPath);
      new Warning("noted");
      // A warning alone does not make Dispose write the log.
      ad.Dispose();
      Assert.False(File.Exists(Debug.LogPath));
      Settings.Default.StoreNonErrors = true;
      // The same instance is disposed again, now with StoreNonErrors on.
      ad.Dispose();
      string log = File.ReadAllText(Debug.LogPath);
      Assert.Contains("Debugging data for application \"" + ad.appName + "\"", log);
      Assert.Contains("Saving log due to AD's Store Non Errors setting.", log);
      Assert.Contains("noted", log);
      // Settings.Default is shared by every test, so the setting is put back.
      Settings.Default.StoreNonErrors = false;
    }

    [Fact]
    public void AnErrorRemovesTheOldLogAndShowsTheCrashDialog() {
      AutoDebugger ad = Debug.Fresh(Priority.CodeWarningsAndErrors, 0);
      // Reset before the Error so the dialog found below belongs to this test.
      AutoDebugger.itCrashed = null;
      File.WriteAllText(Debug.LogPath, "old");
      new Error("it broke");
      Form crashed = null;
      // The dialog appears on another thread; this polls up to 200 × 50 ms = 10 s for it.
      for (int i = 0; i < 200 && crashed == null; i++) {
        Thread.Sleep(50);
        crashed = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is ItCrashed);
      }
      Assert.NotNull(crashed);
      // The old log is already gone by the time the dialog is showing.
      Assert.False(File.Exists(Debug.LogPath));
      // The form belongs to the thread that made it, so it is read and clicked through Invoke.
      crashed.Invoke((Action) (() => {
        Assert.EndsWith(" - Error", crashed.Text);
        Ui.Find<Button>(crashed, "Close").PerformClick();
      }));
      ad.Dispose();
      string log = File.ReadAllText(Debug.LogPath);
      Assert.Contains("Saving log due to AD encountering an Error event.", log);
      Assert.Contains("ErrorsOnly | ", log);
      Assert.Contains("it broke", log);
      // 1, -1 and -2 map to Always, OnRequest and Never.
      Assert.Equal(ItCrashed.Optional.Always, ItCrashed.CreateOptional(1));
      Assert.Equal(ItCrashed.Optional.OnRequest, ItCrashed.CreateOptional(-1));
      Assert.Equal(ItCrashed.Optional.Never, ItCrashed.CreateOptional(-2));
    }

    [Fact]
    public void CheckLoadsRemoteSettingsAndRunsASession() {
      AutoDebugger ad = Debug.Fresh(Priority.CodeWarningsAndErrors, 0);
      // -2 is set first so the check visibly replaces both values with the remote ones, 1 and -1.
      Settings.Default.SendEmail = -2;
      Settings.Default.EnableRemoteAccess = -2;
      new AutoDebugger.AutoDebuggerCheck();
      // The check completes on this thread's message loop; it is pumped until a session exists,
      // for 10 s at most.
      Ui.Run(() => ad.sessionID != null);
      Assert.Equal("Not Readable", ad.version);
      Assert.Equal(1, Settings.Default.SendEmail);
      Assert.Equal(-1, Settings.Default.EnableRemoteAccess);
      Assert.NotNull(ad.sessionID);
      string stopped = "SELECT Stopped FROM Sessions WHERE SessionID = " + ad.sessionID;
      // A running session has Stopped false, and Dispose sets it to true.
      Assert.False((bool) AutoDebugger.MakeSQL().LaunchQuery(stopped)[0, 0]);
      ad.Dispose();
      Assert.True((bool) AutoDebugger.MakeSQL().LaunchQuery(stopped)[0, 0]);
    }
  }
}
