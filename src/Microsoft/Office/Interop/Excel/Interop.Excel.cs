/*
 * Declares just the slice of the Excel COM object model that the program calls, as embedded
 * interop types matched by their TypeIdentifier rather than by a referenced assembly. Control runs
 * from an Application through Workbooks.Open or Add to a Workbook, whose Sheets or Worksheets
 * indexer returns a bare object that must be cast to Worksheet. Its Cells Range is then indexed by
 * row and column, and each cell's value is read or written through Value2.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Each member's value is given explicitly, so the declaration order does not set the numbers.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlPlatform")]
    public enum XlPlatform
    {
        xlMacintosh = 1,
        xlMSDOS = 3,
        xlWindows = 2
    }

    [Guid("000208DA-0000-0000-C000-000000000046"), TypeIdentifier]
    [ComImport]
    public interface _Workbook
    {
        /// <summary>
        /// LCIDConversion(3) puts a locale id after the three arguments in the unmanaged call, as
        /// the fourth parameter.
        /// </summary>
        [LCIDConversion(3), DispId(277)]
        void Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object SaveChanges, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object RouteWorkbook);
        Sheets Sheets { [DispId(485)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Returns the same Sheets type as the property above but is dispatched on a different id,
        /// 494 rather than 485.
        /// </summary>
        Sheets Worksheets { [DispId(494)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
    /// <summary>
    /// Shares _Workbook's GUID and adds no members, so every call on a Workbook goes through the
    /// _Workbook members.
    /// </summary>
    [Guid("000208DA-0000-0000-C000-000000000046"), TypeIdentifier, ComImport]
    public interface Workbook : _Workbook
    {
    }
    [Guid("000208D5-0000-0000-C000-000000000046"), TypeIdentifier, ComImport]
    public interface _Application
    {
        Workbooks Workbooks { [DispId(572)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The getter and the setter share DispId 558 and are told apart by the get or put dispatch
        /// call.
        /// </summary>
        bool Visible { [DispId(558)] get; [DispId(558)] [param: In] set; }
        [DispId(302)]
        void Quit();
    }
    [Guid("000208D5-0000-0000-C000-000000000046"), TypeIdentifier, ComImport]
    public interface Application : _Application
    {
    }
    [Guid("000208D8-0000-0000-C000-000000000046"), TypeIdentifier, ComImport]
    public interface _Worksheet
    {
        Range Cells { [DispId(238)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
    [Guid("000208D8-0000-0000-C000-000000000046"), TypeIdentifier, ComImport]
    public interface Worksheet : _Worksheet
    {
    }
    [Guid("000208DB-0000-0000-C000-000000000046"), TypeIdentifier, ComImport]
    public interface Workbooks : IEnumerable
    {
        /// <summary>
        /// The locale id goes after the single Template argument.
        /// </summary>
        [DispId(181), LCIDConversion(1)] [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Add([In, Optional, MarshalAs(UnmanagedType.Struct)] object Template);
        int Count { [DispId(118)] get; }
        /// <summary>
        /// Sits on DispId 0, the default member, and is named _Default rather than Item.
        /// </summary>
        [IndexerName("_Default")]
        Workbook this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The locale id goes after all fifteen arguments, which is why the index is 15.
        /// </summary>
        [LCIDConversion(15), DispId(1923)] [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Open([In, MarshalAs(UnmanagedType.BStr)] string Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object UpdateLinks, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnly, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Format, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password, [In, Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IgnoreReadOnlyRecommended, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Origin, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Delimiter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Editable, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Notify, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Converter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToMru, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Local, [In, Optional, MarshalAs(UnmanagedType.Struct)] object CorruptLoad);
    }
    [ComImport, Guid("000208D7-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface Sheets : IEnumerable
    {
        /// <summary>
        /// The item comes back as IDispatch typed object, so callers cast it to Worksheet before
        /// using Cells.
        /// </summary>
        [IndexerName("_Default")]
        object this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
    [TypeIdentifier, ComImport, Guid("00020846-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Range
    {
        /// <summary>
        /// 0xee is 238, the same dispatch id as Worksheet.Cells.
        /// </summary>
        Range Cells { [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xee)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Both indexes are passed as VARIANTs on the default member, so a Range can be indexed
        /// like a two-dimensional array.
        /// </summary>
        [IndexerName("_Default")]
        object this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object RowIndex, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ColumnIndex] { [MethodImpl(MethodImplOptions.PreserveSig), DispId(0)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.PreserveSig), DispId(0)] [param: In, Optional, MarshalAs(UnmanagedType.Struct)] set; }
        object Value2 { [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x56c)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x56c)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
    }
}
