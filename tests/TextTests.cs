/*
 * Checks text helpers for exceptions, stack traces and SQL literals. The helpers join message
 * chains with CRLF, add type names to messages, and format stack frames with parameter counts.
 * They also escape strings, quote dates, and map a nullable bool to an int.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Xunit;

namespace Renrivan.Tests {
  public class TextTests {
    /// <summary>
    /// NoInlining keeps Fail as its own frame, so the trace shows it as the throw site.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static void Fail() { throw new InvalidOperationException("outer", new ArgumentException("inner")); }

    [Fact]
    public void ExceptionTextNamesTheChainTypeAndThrowSite() {
      Exception e = Assert.Throws<InvalidOperationException>(() => Fail());
      Assert.Equal("outer\r\ninner", e.FullMessage());
      Assert.Equal("outer(type InvalidOperationException)", e.MessageAndName());
      string details = e.FullDetails();
      // Each inner exception follows on its own line as " caused by".
      Assert.StartsWith("outer(type InvalidOperationException)\r\n caused by inner(type ArgumentException)\r\nStack trace:\r\n", details);
      Assert.StartsWith("├ Renrivan.Tests.TextTests.Fail(0 params)", details.Substring(details.IndexOf("├")));
      Assert.StartsWith("├ Renrivan.Tests.TextTests.ExceptionTextNamesTheChainTypeAndThrowSite(0 params)", new StackTrace().CleanStackTrace());
    }

    [Fact]
    public void SqlLiteralsAreEscapedQuotedOrFallBack() {
      // The input is trimmed and each single quote doubled.
      Assert.Equal("O''Brien", " O'Brien ".SQLSafe());
      var d = new DateTime(2024, 3, 5, 14, 7, 9, 21);
      Assert.Equal("'20240305'", d.SQLDate());
      Assert.Equal("'2024-03-05T14:07:09.021'", d.SQLFullDate());
      // A string that parses gives the quoted date; otherwise the fallback is used. A string
      // fallback is used as written, and a DateTime fallback is formatted like the parsed date.
      Assert.Equal("'20240305'", "2024-03-05".SQLDate("NULL"));
      Assert.Equal("NULL", "not a date".SQLDate("NULL"));
      Assert.Equal("'20240305'", "not a date".SQLDate(d));
      Assert.Equal("NULL", ((string) null).SQLFullDate("NULL"));
      Assert.Equal("'2024-03-05T14:07:09.021'", "not a date".SQLFullDate(d));
      Assert.Equal(1, ((bool?) true).ToInt());
      Assert.Equal(0, ((bool?) false).ToInt());
      // Null maps to -1 unless another default is given.
      Assert.Equal(-1, ((bool?) null).ToInt());
      Assert.Equal(-2, ((bool?) null).ToInt(-2));
    }
  }
}
