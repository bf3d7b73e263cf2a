/*
 * Runs the SQL wrapper against a local Tests database, so a reachable server is needed. Each test
 * rebuilds the People table with two rows through Fresh. The tests check typed query results, the
 * refusal of DELETE or UPDATE without WHERE, connection reuse through SQL.ConOpen, and
 * transactions built by CreateTran.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace Renrivan.Tests {
  public class SqlTests {
    static SQL Fresh() {
      var sql = new SQL("server=localhost;Initial Catalog='Tests';Connect Timeout=5") { safetyPause = false };
      sql.LaunchQuery("DROP TABLE IF EXISTS People", false);
      sql.LaunchQuery("CREATE TABLE People (Id INT NOT NULL PRIMARY KEY, Name NVARCHAR(50) NULL, Active BIT NOT NULL, Born DATETIME NULL)", false);
      // Row 2 holds NULL in Name and Born, so the tests can check how database nulls read back.
      sql.LaunchQuery("INSERT INTO People VALUES (1, 'Ann', 1, '2001-02-03 04:05:06'); INSERT INTO People VALUES (2, NULL, 0, NULL)", false);
      return sql;
    }

    /// <summary>
    /// COUNT(*) comes back as a SQL INT, so the cell casts to int.
    /// </summary>
    static int Count(SQL sql) { return (int) sql.LaunchQuery("SELECT COUNT(*) AS N FROM People")[0, 0]; }

    [Fact]
    public void QueriesComeBackAsTypedTablesAndNonQueriesChangeRows() {
      SQL sql = Fresh();
      CDataTable t = sql.LaunchQuery("SELECT Id, Name, Active, Born FROM People ORDER BY Id");
      Assert.Equal(2, t.RowCount);
      Assert.Equal(1, (int) t[0, "Id"]);
      Assert.Equal("Ann", (string) t[0, "Name"]);
      Assert.True((bool) t[0, "Active"]);
      Assert.Equal(new DateTime(2001, 2, 3, 4, 5, 6), (DateTime) t[0, "Born"]);
      // A database NULL casts to a null string rather than throwing.
      Assert.Null((string) t[1, "Name"]);
      // Outside ConOpen, the query leaves the connection closed when it finishes.
      Assert.Equal(ConnectionState.Closed, sql.con.State);

      // With false as the second argument, a statement that returns no rows yields null instead of
      // a table.
      Assert.Null(sql.LaunchQuery("UPDATE People SET Name = 'Bob' WHERE Id = 2", false));
      Assert.Equal("Bob", (string) sql.LaunchLongQuery("SELECT Name FROM People WHERE Id = 2", true, 5)[0, 0]);
      Assert.Throws<SqlException>(() => sql.LaunchQuery("SELECT * FROM Nowhere"));
    }

    [Fact]
    public void UpdateOrDeleteWithoutWhereIsRefused() {
      SQL sql = Fresh();
      Assert.Equal("Error: no WHERE clause in a DELETE/UPDATE query.", Assert.Throws<Exception>(() => sql.LaunchQuery("DELETE FROM People", false)).Message);
      Assert.Throws<Exception>(() => sql.LaunchLongQuery("UPDATE People SET Active = 0"));
      // Both refused statements left the two rows in place.
      Assert.Equal(2, Count(sql));
      sql.LaunchQuery("DELETE FROM People WHERE Id = 2", false);
      Assert.Equal(1, Count(sql));
    }

    [Fact]
    public void ConOpenKeepsOneConnectionAcrossQueries() {
      SQL sql = Fresh();
      // ConOpen takes sql by ref and keeps its connection open until disposed. A nested ConOpen
      // leaves it open on exit, and only the outer one closes it.
      using (new SQL.ConOpen(ref sql)) {
        Count(sql);
        Assert.Equal(ConnectionState.Open, sql.con.State);
        Assert.Equal(2, Count(sql));
        using (new SQL.ConOpen(ref sql)) { }
        Assert.Equal(ConnectionState.Open, sql.con.State);
      }
      Assert.Equal(ConnectionState.Closed, sql.con.State);
      Assert.False(sql.multiQuery);

      // When multiQuery is already set, ConOpen leaves it set and still closes the connection on
      // dispose.
      sql.multiQuery = true;
      Count(sql);
      using (new SQL.ConOpen(ref sql)) Assert.Equal(2, Count(sql));
      Assert.Equal(ConnectionState.Closed, sql.con.State);
      Assert.True(sql.multiQuery);
    }

    [Fact]
    public void CreateTranCommitsOrRollsBackAndThrows() {
      SQL sql = Fresh();
      // CreateTran wraps the statements, given on separate lines, in a transaction with the given
      // name.
      sql.LaunchQuery(SQL.CreateTran("Add", "INSERT INTO People VALUES (3, 'Cy', 1, NULL);\nINSERT INTO People VALUES (4, 'Di', 1, NULL)"), false);
      Assert.Equal(4, Count(sql));
      // Id 1 already exists, so the second insert breaks the primary key. The error surfaces as a
      // SqlException of severity 16 naming the table. The insert of Id 5 is rolled back too, which
      // leaves 4 rows.
      var e = Assert.Throws<SqlException>(() => sql.LaunchQuery(SQL.CreateTran("Add", "INSERT INTO People VALUES (5, 'Ed', 1, NULL);\nINSERT INTO People VALUES (1, 'Dup', 1, NULL)"), false));
      Assert.Equal(16, e.Class);
      Assert.Contains("People", e.Errors[0].Message);
      Assert.Equal(4, Count(sql));
    }
  }
}
