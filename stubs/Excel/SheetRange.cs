// STAND-IN for Excel's Range, not Excel: a sheet of cells held in memory, for ExcelExt to write and
// read where Excel cannot run. Renrivan's Range is an embedded interop type that no other assembly
// can name, so a SheetRange answers for it as a proxy: hand its Range to ExcelExt. Cells and
// [row, column] (1-based, from the range's corner) give one-cell ranges. Text set to Value2 is kept
// as Excel keeps typed text: a leading apostrophe keeps the rest as text, text that reads as a
// number becomes a double, other text stays text; an empty cell reads null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace ExcelStandIn {
  public class SheetRange : RealProxy {
    static readonly Type RangeType = typeof(Renrivan.ExcelExt).Assembly.GetType("Microsoft.Office.Interop.Excel.Range");
    readonly Dictionary<(int, int), object> cells;
    readonly int row, column;

    public SheetRange() : this(new Dictionary<(int, int), object>(), 1, 1) { }

    SheetRange(Dictionary<(int, int), object> cells, int row, int column) : base(RangeType) {
      this.cells = cells;
      this.row = row;
      this.column = column;
    }

    /// <summary>This range as Renrivan's Microsoft.Office.Interop.Excel.Range.</summary>
    public object Range => GetTransparentProxy();

    public override IMessage Invoke(IMessage msg) {
      var call = (IMethodCallMessage) msg;
      object result = null;
      switch (call.MethodName) {
      case "get_Cells": result = Range; break;
      case "get__Default": result = new SheetRange(cells, row + (int) call.Args[0] - 1, column + (int) call.Args[1] - 1).Range; break;
      case "get_Value2": result = cells.TryGetValue((row, column), out object v) ? v : null; break;
      case "set_Value2": Set(call.Args[0]); break;
      default: throw new NotSupportedException(call.MethodName);
      }
      return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
    }

    void Set(object value) {
      if (value is string s) {
        if (s.Length == 0) value = null;
        else if (s[0] == '\'') value = s.Substring(1);
        else if (double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double d)) value = d;
      }
      if (value == null) cells.Remove((row, column));
      else cells[(row, column)] = value;
    }
  }
}
