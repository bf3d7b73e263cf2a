/*
 * Checks CDataTable, a wrapper around a DataTable. A cell is reached by row plus column index or
 * name, by row then column, or through a dynamic member that returns a CDataColumn. Each cell
 * converts by explicit cast to its column's own type. The last row's null Name covers null cells.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Xunit;

namespace Renrivan.Tests {
  public class TableTests {
    static CDataTable Table() {
      var dt = new DataTable();
      dt.Columns.Add("Id", typeof(int));
      dt.Columns.Add("Name", typeof(string));
      dt.Rows.Add(1, "one");
      dt.Rows.Add(2, "two");
      dt.Rows.Add(3, null);
      return new CDataTable(dt);
    }

    [Fact]
    public void CellsAreReachedByRowAndColumnIndexOrName() {
      CDataTable t = Table();
      Assert.Equal(3, t.RowCount);
      Assert.Equal(2, t.ColumnCount);
      Assert.Equal("two", (string) t[1, "Name"]);
      Assert.Equal(2, (int) t[1, 0]);
      Assert.Equal("two", (string) t[1]["Name"]);
      dynamic d = t;
      CDataColumn name = d.Name;
      Assert.Equal("two", (string) name[1]);
      Assert.Equal(3, (int) ((CDataColumn) d.Id)[2]);
      // A null cell casts to a null string, yet prints as empty and equals null.
      Assert.Null((string) t[2, "Name"]);
      Assert.Equal("", t[2, "Name"].ToString());
      Assert.True(t[2, "Name"].Equals(null));
      // DataTable returns the same instance on each read.
      Assert.Same(t.DataTable, t.DataTable);
    }

    [Fact]
    public void BadRowsColumnsAndNamesThrow() {
      CDataTable t = Table();
      dynamic d = t;
      Assert.Throws<ArgumentOutOfRangeException>(() => t[3, 0]);
      Assert.Throws<ArgumentOutOfRangeException>(() => t[-1]);
      Assert.Throws<ArgumentOutOfRangeException>(() => t[0, 2]);
      // Column names are case-sensitive: "name" does not find "Name".
      Assert.Throws<KeyNotFoundException>(() => t[0, "name"]);
      Assert.Throws<KeyNotFoundException>(() => d.Nope);
      Assert.Throws<ArgumentNullException>(() => new CDataTable(null));
    }

    [Fact]
    public void CastsAreTypedAndNullableMismatchLogsAWarning() {
      Debug.Ready();
      CDataTable t = Table();
      Assert.Equal(1, (int) t[0, 0]);
      Debug.Log();
      // The cast to int? still succeeds, but the mismatch with the non-nullable column is written
      // to the debug log.
      Assert.Equal(1, (int?) t[0, 0]);
      Assert.Contains("CodeWarningsAndErrors | ", Debug.Log());
      // No widening or conversion: an int cell casts neither to long nor to string.
      Assert.Throws<InvalidCastException>(() => (long) t[0, 0]);
      Assert.Throws<InvalidCastException>(() => (string) t[0, 0]);
      Assert.Throws<InvalidCastException>(() => (int) t[0, 1]);
      Assert.Equal(typeof(int), t[0, 0].GetType());
    }
  }
}
