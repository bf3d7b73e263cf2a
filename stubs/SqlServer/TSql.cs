// STAND-IN for SQL Server (see Program.cs): runs T-SQL batches on SQLite. Plain statements go to
// SQLite as they are; these are run here: CREATE PROCEDURE (kept in the table _procs), EXEC, USE,
// BEGIN/COMMIT/ROLLBACK TRAN, BEGIN TRY ... END TRY BEGIN CATCH ... END CATCH, DECLARE @v type = expr
// (ERROR_MESSAGE() included) and RAISERROR. Each of these stands on a line of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn {
  class Session {
    /// <summary>A failed statement, or a RAISERROR, with what the client is told.</summary>
    class SqlError : Exception {
      internal readonly byte severity, state;
      internal SqlError(string message, byte severity, byte state) : base(message) { this.severity = severity; this.state = state; }
    }

    static readonly object gate = new object();
    const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    const string Control = @"^(BEGIN\s+(TRAN|TRY|CATCH)|END\s+(TRY|CATCH)|COMMIT|ROLLBACK|DECLARE|RAISERROR|EXEC|EXECUTE|USE)\b";
    readonly Tds tds;
    SqliteConnection db;

    internal Session(Tds tds) { this.tds = tds; }

    internal void Use(string catalog) {
      Close();
      db = new SqliteConnection("Data Source=" + Path.Combine(Program.folder, catalog + ".db") + ";Version=3");
      db.Open();
    }

    internal void Close() { db?.Dispose(); }

    /// <summary>Runs a batch from the client, ending its reply with DONE, or an error and DONE.</summary>
    internal void Batch(string sql) {
      lock (gate) {
        try {
          Run(sql, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
          tds.Done(0, 0, 0);
        } catch (Exception e) {
          var err = e as SqlError ?? new SqlError(e.Message, 16, 1);
          tds.Error(err.Message, err.severity, err.state);
          tds.Done(2, 0, 0);
        }
      }
    }

    internal void Run(string sql, Dictionary<string, object> vars) {
      Match m = Regex.Match(sql, @"^\s*CREATE\s+PROC(?:EDURE)?\s+(?:dbo\.)?(\w+)(.*?)\bAS\b(.*)$", Options);
      if (m.Success) {
        Query("CREATE TABLE IF NOT EXISTS _procs (name TEXT PRIMARY KEY, params TEXT, body TEXT)", vars);
        Query("INSERT OR REPLACE INTO _procs VALUES (@_name, @_params, @_body)", new Dictionary<string, object> {
          ["@_name"] = m.Groups[1].Value.ToUpperInvariant(), ["@_params"] = m.Groups[2].Value, ["@_body"] = m.Groups[3].Value });
        return;
      }
      List<string> steps = Steps(sql);
      bool inTry = false;
      for (int i = 0; i < steps.Count; i++) {
        string s = steps[i];
        try {
          if (Is(s, @"^BEGIN\s+TRY")) inTry = true;
          else if (Is(s, @"^END\s+TRY")) { inTry = false; i = steps.FindIndex(i, x => Is(x, @"^END\s+CATCH")); }
          else if (Is(s, @"^(BEGIN|END)\s+CATCH")) continue;
          else if (Is(s, @"^BEGIN\s+TRAN")) Query("BEGIN", vars);
          else if (Is(s, @"^COMMIT")) Query("COMMIT", vars);
          else if (Is(s, @"^ROLLBACK")) Query("ROLLBACK", vars);
          else if ((m = Regex.Match(s, @"^USE\s+\[?(\w+)\]?", Options)).Success) Use(m.Groups[1].Value);
          else if ((m = Regex.Match(s, @"^DECLARE\s+(@\w+)\s+\w+(\s*\([^)]*\))?\s*(=\s*(.*))?$", Options)).Success)
            vars[m.Groups[1].Value] = m.Groups[4].Success ? Scalar("SELECT " + Regex.Replace(m.Groups[4].Value, @"ERROR_MESSAGE\(\s*\)", "@_error", Options), vars) : null;
          else if ((m = Regex.Match(s, @"^RAISERROR\s*\((.*)\)$", Options)).Success) {
            object[] a = Args(m.Groups[1].Value, vars);
            int n = 3;
            string message = Regex.Replace((string) a[0], "%[sd]", x => Convert.ToString(a.Length > n ? a[n++] : null));
            throw new SqlError(message, Convert.ToByte(a[1]), Convert.ToByte(a[2]));
          } else if ((m = Regex.Match(s, @"^EXEC(?:UTE)?\s+(?:dbo\.)?(\w+)\s*(.*)$", Options)).Success) Exec(m.Groups[1].Value, Args(m.Groups[2].Value, vars));
          else Send(s, vars);
        } catch (Exception e) when (inTry) {
          inTry = false;
          vars["@_error"] = e.Message;
          i = steps.FindIndex(i, x => Is(x, @"^BEGIN\s+CATCH"));
        }
      }
    }

    static bool Is(string step, string pattern) { return Regex.IsMatch(step, pattern, Options); }

    /// <summary>Each control statement is a step of its own; the lines between them go to SQLite together.</summary>
    static List<string> Steps(string sql) {
      var steps = new List<string>();
      string chunk = "";
      foreach (string raw in sql.Split('\n')) {
        string line = raw.Trim();
        if (!Is(line, Control)) { chunk += raw + "\n"; continue; }
        if (chunk.Trim().Length > 0) steps.Add(chunk);
        chunk = "";
        steps.Add(line.TrimEnd(';'));
      }
      if (chunk.Trim().Length > 0) steps.Add(chunk);
      return steps;
    }

    /// <summary>Literals ('text', numbers, NULL) and @variables, as EXEC and RAISERROR list them.</summary>
    static object[] Args(string list, Dictionary<string, object> vars) {
      return Regex.Matches(list, @"N?'((?:[^']|'')*)'|(-?\d+\.\d+)|(-?\d+)|(NULL)|(@\w+)", Options).Cast<Match>().Select(a =>
        a.Groups[1].Success ? a.Groups[1].Value.Replace("''", "'") :
        a.Groups[2].Success ? double.Parse(a.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture) :
        a.Groups[3].Success ? long.Parse(a.Groups[3].Value) :
        a.Groups[4].Success ? null : vars[a.Groups[5].Value]).ToArray();
    }

    /// <summary>Runs a stored procedure's body with its parameters bound to the arguments.</summary>
    void Exec(string name, object[] args) {
      object found = null;
      try { found = Scalar("SELECT params || '|' || body FROM _procs WHERE name = @_name", new Dictionary<string, object> { ["@_name"] = name.ToUpperInvariant() }); } catch (SqliteException) { }
      if (found == null || found is DBNull) throw new SqlError("Could not find stored procedure '" + name + "'.", 16, 62);
      string text = (string) found;
      int bar = text.IndexOf('|');
      var vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
      MatchCollection names = Regex.Matches(text.Substring(0, bar), @"@\w+");
      for (int i = 0; i < names.Count; i++) vars[names[i].Value] = i < args.Length ? args[i] : null;
      Run(text.Substring(bar + 1), vars);
    }

    SqliteCommand Command(string sql, Dictionary<string, object> vars) {
      var cmd = new SqliteCommand(sql, db);
      foreach (var v in vars)
        if (Regex.IsMatch(sql, Regex.Escape(v.Key) + @"\b", RegexOptions.IgnoreCase)) cmd.Parameters.Add(new SqliteParameter(v.Key, v.Value ?? DBNull.Value));
      return cmd;
    }

    object Scalar(string sql, Dictionary<string, object> vars) {
      using (SqliteCommand cmd = Command(sql, vars)) return cmd.ExecuteScalar();
    }

    void Query(string sql, Dictionary<string, object> vars) {
      using (SqliteCommand cmd = Command(sql, vars)) cmd.ExecuteNonQuery();
    }

    /// <summary>Runs statements and sends their result sets, then the count of rows they changed.</summary>
    void Send(string sql, Dictionary<string, object> vars) {
      using (SqliteCommand cmd = Command(sql, vars))
      using (SqliteDataReader r = cmd.ExecuteReader()) {
        do {
          if (r.FieldCount == 0) continue;
          var rows = new List<object[]>();
          while (r.Read()) {
            var row = new object[r.FieldCount];
            r.GetValues(row);
            rows.Add(row);
          }
          var names = new string[r.FieldCount];
          var kinds = new char[r.FieldCount];
          for (int i = 0; i < r.FieldCount; i++) {
            names[i] = r.GetName(i);
            // A declared column keeps its type; an expression is typed from its values.
            Type t = r.GetDataTypeName(i).Length > 0 ? r.GetFieldType(i) : rows.Select(x => x[i]).FirstOrDefault(x => !(x is DBNull))?.GetType() ?? typeof(int);
            kinds[i] = t == typeof(bool) ? 'b' : t == typeof(int) || t == typeof(short) || t == typeof(byte) ? 'i'
              : t == typeof(long) ? (r.GetDataTypeName(i).Length == 0 && rows.All(x => !(x[i] is long v) || v == (int) v) ? 'i' : 'l')
              : t == typeof(double) || t == typeof(float) || t == typeof(decimal) ? 'f' : t == typeof(DateTime) ? 'd' : 's';
          }
          tds?.Rows(names, kinds, rows);
        } while (r.NextResult());
        if (r.RecordsAffected > 0) tds?.Done(0x11, 0, r.RecordsAffected);
      }
    }
  }
}
