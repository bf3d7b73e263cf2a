using Renrivan;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Renrivan {

   /// <summary>Head class for accessing cell contents with C#-like 2D array syntax.</summary>
   public class CDataTable : DynamicObject {
      /// <summary>
      /// Defaults to "&lt;not set&gt;" from the public constructor; only the internal overload
      /// replaces it, so it is never null.
      /// </summary>
      internal readonly string query;
      internal readonly System.Data.DataTable dt;
      internal readonly CDataColumn[] cols;
      internal readonly CDataRow[] rows;

      /// <summary>Count of rows in this table.</summary>
      public int RowCount { get { return rows.Length; } }
      /// <summary>True if there are any rows in this table.</summary>
      public bool HasRows { get { return RowCount > 0; } }
      /// <summary>Count of columns in this table.</summary>
      public int ColumnCount { get { return cols.Length; } }
      /// <summary>Prepare a new CallariaDataTable located as an extension on a System.Data.DataTable.</summary>
      public CDataTable(System.Data.DataTable dt) {
         if(dt == null)
            throw new ArgumentNullException("Can't pass null DataTable to CallariaDataTable ctor.");

         this.dt = dt;
         this.query = "<not set>";

         // Column and row wrappers hold only this table and their index, so the arrays are sized
         // from the DataTable once; rows added to dt later are not reachable through these arrays.
         this.cols = new CDataColumn[dt.Columns.Count];
         for(int i = 0; i < dt.Columns.Count; i++)
            cols[i] = new CDataColumn(this, i);

         this.rows = new CDataRow[dt.Rows.Count];
         for(int i = 0; i < dt.Rows.Count; i++)
            rows[i] = new CDataRow(this, i);
      }

      /// <summary>Prepare a new CallariaDataTable located as an extension on the System.Data.DataTable with debug information.</summary>
      /// <param name="query">The query used to generate this table, included for reporting and debug.</param>
      internal CDataTable(System.Data.DataTable dt, string query) : this(dt) {
         // Runs after the chained constructor, so a bad query throws only once the row and column
         // wrappers are already built.
         if(string.IsNullOrWhiteSpace(query))
            throw new ArgumentException("Can't pass null, empty or whitespace query.");
         this.query = query;
      }

      /// <summary>Cell at the given row and column.</summary>
      /// <param name="row">Row index, from 0.</param>
      /// <param name="colName">Name of column.</param>
      /// <exception cref="ArgumentOutOfRangeException">If the <paramref name="row" /> is out of range for this column.</exception>
      /// <exception cref="KeyNotFoundException">If the the string name of the column doesn't exist.</exception>
      public CCell this[int row, string colName] {
         get {
            // The upper bound is exclusive; the message prints RowCount as the top of the range,
            // so a 3-row table reports "0-3" though index 3 is rejected.
            if(row < 0 || row >= rows.Length)
               throw new ArgumentOutOfRangeException("The row index " + row + " does not exist in the DataTable (row index range 0-" + rows.Length + ").");
            return rows[row][colName];
         }
      }

      /// <summary>Cell at the given row and column. Column index from 0.</summary>
      /// <param name="row">Row index, from 0.</param>
      /// <param name="col">Column index.</param>
      /// <exception cref="ArgumentOutOfRangeException">If the <paramref name="row" /> is out of range for this column.</exception>
      /// <exception cref="IndexOutOfRangeException">If the <paramref name="col" /> index is out of range.</exception>
      public CCell this[int row, int colIndex] {
         get {
            // Same row check as the named-column indexer; the column index is checked by the row
            // wrapper, not here.
            if(row < 0 || row >= rows.Length)
               throw new ArgumentOutOfRangeException("The row index " + row + " does not exist in the DataTable (row index range 0-" + rows.Length + ").");
            return rows[row][colIndex];
         }
      }

      /// <summary>CallariaRow at given index.</summary>
      /// <param name="row">Row index, from 0.</param>
      /// <exception cref="ArgumentOutOfRangeException">If the row index is out of range.</exception>
      public CDataRow this[int row] {
         get {
            if(row < 0 || row >= rows.Length)
               throw new ArgumentOutOfRangeException("The row index " + row + " does not exist in the DataTable (row index range 0-" + rows.Length + ").");
            return rows[row];
         }
      }

      #region Dynamic Objects
      /// <summary>
      /// Lets dynamic code read a column by name, e.g. table.Price; the match is case-sensitive and
      /// the first column with that name wins.
      /// </summary>
      public override bool TryGetMember(GetMemberBinder binder, out object result) {
         var col = cols.FirstOrDefault(q => q.name == binder.Name);
         // Throws instead of returning false, so a misspelt column surfaces as
         // KeyNotFoundException rather than a binder error.
         if(col == null)
            throw new KeyNotFoundException("Couldn't find column with name \"" + binder.Name + "\".");
         result = col;
         return true;
      }

      /// <summary>
      /// Returning false makes every dynamic assignment fail; the table is read-only through
      /// dynamic access.
      /// </summary>
      public override bool TrySetMember(SetMemberBinder binder, object value) {
         return false;
      }
      #endregion

      /// <summary>Currently set System.Data.DataTable in the CallariaDataTable.</summary>
      public System.Data.DataTable DataTable { get { return dt; } }
      /// <summary>Access the rows in the CallariaDataTable as an enumerable.</summary>
      public System.Collections.Generic.IEnumerable<CDataRow> Rows { get { return rows.AsEnumerable(); } }
   }
}
