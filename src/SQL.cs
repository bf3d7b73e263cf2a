using Renrivan;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Renrivan {
   /// <summary>Class which wraps a connection to a database, for making querying easier.</summary>
   public class SQL : IDisposable {
      /// <summary>
      /// Close errors are swallowed so Dispose can still release the connection; the finalizer also
      /// calls this.
      /// </summary>
      public void Dispose() { try { con.Close(); } catch { } con.Dispose(); }
      /// <summary>Wrapped connection object.</summary>
      public SqlConnection con;
      /// <summary>True while a ConOpen holds the connection open.</summary>
      protected bool conOpenActive;
      /// <summary>When true, the connection is left open after each query.</summary>
      public bool multiQuery;
      /// <summary>When true, each query is followed by a 100 ms pause before the connection is released.</summary>
      public bool safetyPause;

      #region Ctor & Dtor
      /// <summary>Prepare a blank connection (slow, sets up logging for debug).</summary>
      public SQL() {
         this.con = new SqlConnection();
         // Only this parameterless constructor sets up the shared debugger check, and only once
         // per process.
         if(Renrivan.AutoDebugger.check == null) Renrivan.AutoDebugger.check = new Renrivan.AutoDebugger.AutoDebuggerCheck();
         this.conOpenActive = false;
         this.multiQuery = false;
         this.safetyPause = true;
      }

      /// <summary>Constructor requiring a connection string arg.</summary>
      /// <param name="connectionString">ConnectionString to communicate with SQL Server.</param>
      public SQL(string connectString) {
         this.con = new SqlConnection(connectString);
         this.conOpenActive = false;
         this.multiQuery = false;
         this.safetyPause = true;
      }

      ~SQL() { Dispose(); }
      #endregion

      /// <summary>Query the database, returning a table of values, or empty output if no result.</summary>
      public CDataTable LaunchQuery(String cmd, bool ret = true) { return InternalLaunchQuery(cmd, ret, null); }

      /// <summary>
      /// Query the database that will take a while to return results, abandoning the query's execution on timeout.
      /// </summary>
      public CDataTable LaunchLongQuery(String cmd, bool ret = true, int timeout = 0) { return InternalLaunchQuery(cmd, ret, timeout); }

      private CDataTable InternalLaunchQuery(string cmd, bool ret, int? longQ) {
         // The check is case-sensitive and looks for "WHERE" anywhere, so lowercase statements or
         // leading whitespace are not caught.
         if(cmd.StartsWith("UPDATE") || cmd.StartsWith("DELETE")) {
            if(!cmd.Contains("WHERE")) {
               throw new Exception("Error: no WHERE clause in a DELETE/UPDATE query.");
            }
         }

         CDataTable res = null;
         var sqlComm = new SqlCommand(cmd, this.con);

         // A timeout of 0 makes SqlCommand wait without limit, which is the LaunchLongQuery
         // default.
         if(longQ.HasValue) sqlComm.CommandTimeout = longQ.Value;

         // Check for deletes or updates without where clauses.
         if(cmd.StartsWith("UPDATE") || cmd.StartsWith("DELETE")) {
            if(!cmd.Contains("WHERE")) {
               throw new Exception("Error: no WHERE clause in a DELETE/UPDATE query.");
            }
         }

         try {
            // Opens only if closed, so a connection held open by ConOpen or multiQuery is reused.
            if(this.con.State == ConnectionState.Closed) con.Open();
            // With ret false the statement runs as a non-query and null is returned, not an empty
            // table.
            if(ret) {
               var dt = new System.Data.DataTable();
               var adapt = new SqlDataAdapter(sqlComm);
               adapt.Fill(dt);
               adapt.Dispose();
               res = new CDataTable(dt, cmd);
            } else sqlComm.ExecuteNonQuery();

            /* See explanation in safetyPause field. */
            if(this.safetyPause) System.Threading.Thread.Sleep(100);
         } finally {
            sqlComm.Dispose();
            // Runs even when the query throws, so the connection is closed after every query
            // unless multiQuery keeps it open.
            if(!multiQuery) con.Close();
         }
         return res;
      }

      const string begin = "BEGIN TRAN {0}\nBEGIN TRY\n";
      /// <summary>
      /// On any error the transaction is rolled back and the message is re-raised at severity 16,
      /// so the caller still gets a SqlException.
      /// </summary>
      const string end = "\nCOMMIT TRAN {0}\nEND TRY\nBEGIN CATCH\n\tROLLBACK TRAN {0}\n\tDECLARE @errZap VARCHAR(400)=ERROR_MESSAGE()\n\tRAISERROR('%s', 16, 0, @errZap)\nEND CATCH";
      public static string CreateTran(string pref, string query) {
         // A random suffix gives each transaction its own bracketed name, e.g. pref "Upd" gives
         // "[Upd12345]".
         string name = "[" + pref + new Random().Next() + "]";
         return string.Format(begin, name) + query + string.Format(end, name);
      }

      /// <summary>A cleanup oject with Dispose that will close the owner's connection automatically.</summary>
      public class ConOpen : IDisposable {
         private SQL sql;
         private bool resetClaimOnClose;
         private bool resetMultiQuery;

         /// <summary>Open the referenced SQL connection if it's not currently being used for another ConOpen.</summary>
         /// <param name="sql">Referenced SQL class.</param>
         public ConOpen(ref SQL sql) {
            this.sql = sql;
            // Only the first ConOpen on an SQL instance claims it; a nested one leaves
            // resetClaimOnClose false and its Dispose does nothing.
            if(!sql.conOpenActive) {
               // Opens only if closed, as queries do, so a connection that multiQuery left open is
               // claimed as it is; a failed Open leaves no claim behind.
               if(sql.con.State == ConnectionState.Closed) sql.con.Open();
               sql.conOpenActive = true;
               this.resetClaimOnClose = true;

               // Remembers whether multiQuery was already off, so Dispose restores only what this
               // claim changed.
               resetMultiQuery = !sql.multiQuery;
               sql.multiQuery = true;
            }
         }

         public void Dispose() {
            if(!resetClaimOnClose) return; // shouldn't happen, but no point in resetting sql to its current states
            // The deadline is set once, so retries stop 5 seconds after the first attempt.
            DateTime exptime = DateTime.Now.AddSeconds(5);
            while(sql.con.State != ConnectionState.Closed) {
               try { sql.con.Close(); } catch(Exception exc) {
                  if(exptime < DateTime.Now) {
                     MsgBox.Error("SQL.ConOpen dispose error - could not close connection after 5 seconds.\n" + exc.Message);

                     break;
                  }
               }
            }

            // Leaves multiQuery false after release when it had been false at claim time.
            if(resetMultiQuery) sql.multiQuery = false;

            sql.conOpenActive = false;
            resetClaimOnClose = false;
         }

         ~ConOpen() {
            Dispose();
         }
      }
   }
}
