using Renrivan;
using System;

namespace Renrivan {

   /// <summary>Method extensions for common SQL procedures.</summary>
   public static class SQLExt {
      /// <summary>SQL safety, sanitizing user input.</summary>
      public static string SQLSafe(this string str) { return str.Trim().Replace("'", "''"); }

      /// <summary>Convert format of the DateTime to to SQL formatting.</summary>
      public static string SQLDate(this DateTime dt) { return "'" + dt.ToString("yyyyMMdd") + "'"; }

      /// <summary>Convert format of a date string to SQL formatting.</summary>
      public static string SQLDate(this string dt, string ifInvalid) {
         // Any unparseable or null input yields ifInvalid unchanged, with no quoting added.
         string rtn = ifInvalid;
         try { rtn = SQLDate(DateTime.Parse(dt)); } catch { }
         return rtn;
      }

      /// <summary>
      /// The fallback date is formatted first, so it is returned already quoted like a parsed
      /// value.
      /// </summary>
      public static string SQLDate(this string dt, DateTime ifInvalid) { return SQLDate(dt, SQLDate(ifInvalid)); }

      /// <summary>Convert format of the DateTime to to SQL formatting.</summary>
      public static string SQLFullDate(this DateTime dt) { return "'" + dt.ToString("yyyy-MM-ddTHH:mm:ss.fff") + "'"; }

      /// <summary>Convert format of a date string to SQL formatting.</summary>
      public static string SQLFullDate(this string dt, string ifInvalid) {
         // Same fallback rule as SQLDate; parsing follows the current culture.
         string rtn = ifInvalid;
         try { rtn = SQLFullDate(DateTime.Parse(dt)); } catch { }
         return rtn;
      }

      public static string SQLFullDate(this string dt, DateTime ifInvalid) { return SQLFullDate(dt, SQLFullDate(ifInvalid)); }

      /// <summary>
      /// Maps true to 1, false to 0, and null to nullEqv (default -1).
      /// </summary>
      public static int ToInt(this bool? dt, int nullEqv = -1) {
         return dt == null ? nullEqv : (dt.Value ? 1 : 0);
      }
   }
}
