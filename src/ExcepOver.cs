using Renrivan;
using Renrivan.Properties;
using System;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Text;

namespace Renrivan {
   /// <summary>Method extensions to the built-in Exception class.</summary>
   public static class ExcepOver {
      /// <summary>Returns the message of this exception, plus the innermost exception's message all concatenated if applicable.</summary>
      public static string FullMessage(this Exception exc) {
         // Recurses down the whole InnerException chain, one message per line, outermost first.
         return exc.InnerException == null ? exc.Message : exc.Message + "\r\n" + exc.InnerException.FullMessage();
      }

      /// <summary>
      /// No space is inserted before "(type", so the name follows the message directly.
      /// </summary>
      public static string MessageAndName(this Exception exc) {
         return exc.Message + "(type " + exc.GetType().Name + ")";
      }

      /// <summary>Returns all the details available about an exception as a formatted string (complete message plus stack trace).</summary>
      public static string FullDetails(this Exception exc) {
         string msg = exc.MessageAndName();
         if(exc.InnerException != null) msg += "\r\n caused by " + exc.InnerException.MessageAndName();
         // The trace is the exception's own, from its throw site, not of the caller at this point.
         msg += "\r\nStack trace:\r\n" + new StackTrace(exc, true).CleanStackTrace();
         return msg;
      }

      public static string CleanStackTrace(this StackTrace st) {
         StringBuilder b = new StringBuilder(300);
         for(int i = 0; i < st.FrameCount; i++) {
            StackFrame frame = st.GetFrame(i);
            bool hasFile = frame.GetFileName() != null;
            // Only frames with file info can be filtered here; frames without symbols are always
            // kept.
            if(hasFile && frame.GetFileName().EndsWith(@"\Exception.cs")) continue; // remove this extension class from the trace

            var met = frame.GetMethod();
            // Type and method names are joined with a dot, so output reads like
            // "Renrivan.SQL.LaunchQuery(2 params)".
            if(hasFile) b.AppendFormat("├ {0}.{1}({2} params)\r\n├ file \"{3}\", line {4}, col {5}\r\n",
               met.DeclaringType.FullName,
               met.Name,
               met.GetParameters().Length,
               CleanFilePath(frame.GetFileName()),
               frame.GetFileLineNumber(),
               frame.GetFileColumnNumber()
            );
            else b.AppendFormat("├ {0}.{1}({2} params)\r\n",
               met.DeclaringType.FullName,
               met.Name,
               met.GetParameters().Length
            );
         }
         return b.ToString();
      }

      /// <summary>Cleans absolute path to file so we only see only to the Projects folder.</summary>
      private static string CleanFilePath(string s) {
         // 10 is the length of "\Projects\", so the result keeps only the part after the first
         // such folder, e.g. "C:\Users\x\Projects\App\a.cs" gives "{ProjLoc}\App\a.cs".
         if(s.Contains(@"\Projects\"))
            s = "{ProjLoc}\\" + s.Substring(s.IndexOf(@"\Projects\") + 10);
         return s;
      }
   }
}
