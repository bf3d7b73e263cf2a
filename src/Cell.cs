using System;
using System.Linq;
using Renrivan;

namespace Renrivan
{
    #region Column Info.
    /// <summary>
    /// Contains reflection info about what a given column in a Cell object contains.
    /// </summary>
    public class CDataColumn
    {
        /// <summary>
        /// Type of object that this column contains. Vary.
        /// </summary>
        public readonly Type type;
        /// <summary>
        /// Column name- should match data's column name. If it doesn't then- exception! 
        /// </summary>
        public readonly string name;
        /// <summary>
        /// 0-based index (which also serves as the index into CRow[]).
        /// </summary>
        public readonly int index;
        /// <summary>
        /// Reference the CDataTable that was used to create this structure.
        /// </summary>
        readonly CDataTable dt;
        /// <summary>
        /// Describes one column of a CDataTable: its type and name come from the column of the
        /// underlying DataTable at colIndex.
        /// </summary>
        internal CDataColumn(CDataTable dt, int colIndex)
        {
            // The table is kept so the indexer can reach any row of this column.
            this.dt = dt;
            // DataType is read from the DataTable column. The cast operators in CCell compare it
            // against both T and Nullable<T>.
            type = dt.dt.Columns[colIndex].DataType;
            // The name is taken from Caption, not ColumnName. Lookups by name in CDataRow match
            // against the caption.
            name = dt.dt.Columns[colIndex].Caption;
            // The same 0-based index is used both into DataTable.Columns and into a CDataRow's
            // cells array.
            index = colIndex;
        }
        /// <summary>
        /// Convenience wrapper for SQLTable indexing. Indexes cells by 0-based row (verical header), not column name.
        /// </summary>
        /// <param name="row">0-based row number.</param>
        /// <returns>The cell object at the [column][row] position.</returns>
        public CCell this[int row] { get { return dt[row, index]; } }
    }
    #endregion

    #region Row.
    /// <summary>
    /// A array-ahnnel row. Preforms conversion from object to the type designated by the Table, does not copy or hold any additional information about that cell (such as what column it was in- rows don't know or care about columns).
    /// </summary>
    public class CDataRow : System.Collections.Generic.IEnumerable<CCell>
    {
        /// <summary>
        /// Which 0-based row number should the client expext this CRow to represent?
        /// </summary>
        public readonly int Index;
        /// <summary>
        /// The table is kept so string lookups can search its cols list.
        /// </summary>
        CDataTable dt;
        /// <summary>
        /// Converted cells are built once in the constructor, so later changes to the DataTable do
        /// not show up in this row.
        /// </summary>
        readonly CCell[] cells;
        /// <summary>
        /// One row snapshot: a CCell for every column of the table row at rowIndex.
        /// </summary>
        internal CDataRow(CDataTable dt, int rowIndex)
        {
            // Assumes dt.cols has the same count and order as dt.dt.Columns, since cells[i] is
            // paired with cols[i].
            this.dt = dt;
            // Row index as passed in. It is not checked here; DataRowCollection throws if it is
            // out of range.
            this.Index = rowIndex;
            // Reads the row through the DataTable at the given index.
            System.Data.DataRow tmp = dt.dt.Rows[rowIndex];//get simple index reference to the row to convert
            // Every row has one cell per column of the table.
            cells = new CCell[dt.dt.Columns.Count];// each row is the same size
            
            //convert each item to the type designated by CTable
            for (int i = 0; i < cells.Length; i++)
                cells[i] = new CCell(dt.cols[i], tmp[i]);
        }

        /// <summary>
        /// Indexes a cell in the CRow by column name.
        /// </summary>
        /// <param name="col">The name of the column as passed into the CTable.</param>
        /// <returns>The cell object at the named column position in this row.</returns>
        public CCell this[string col]
        {
            // A linear search over the columns on every lookup. With duplicate captions, the first
            // match wins.
            get
            {
                // Names are compared by exact, case-sensitive string equality against Caption.
                CDataColumn column = dt.cols.FirstOrDefault(d=>d.name == col);
                // An unknown name throws KeyNotFoundException rather than returning null.
                if (column == null)
                    throw new System.Collections.Generic.KeyNotFoundException("A column with name \"" + col + "\" does not exist in the DataTable.");
                // The matched column's index gives its position in cells.
                return cells[column.index];
            }
        }

        /// <summary>
        /// Indexes a cell in the CRow by column index.
        /// </summary>
        /// <param name="col">The index of the column as it was returned by CTable.FindCol or as it was passed into the CTable</param>
        /// <returns>The cell object at the named column position in this row.</returns>
        public CCell this[int col]
        {
            // Checks the index here so a bad one gives a message with the valid range instead of a
            // plain IndexOutOfRangeException.
            get
            {
                // The upper bound in the message is cells.Length, one past the last valid index.
                if (col < 0 || col >= cells.Length)
                    throw new ArgumentOutOfRangeException("The column index " + col + " does not exist in the DataTable (column index range 0-" + cells.Length + ").");
                // Returns the cell object itself; it is not copied.
                return cells[col];
            }
        }

        #region Iterator support.
        /// <summary>
        /// Yields CCell objects from CRows for use with the IEnumerable interface (indirect for loop, etc.)
        /// </summary>
        /// <returns>An enumerator for the CCells this row contains in its collection of cells.</returns>
        public System.Collections.Generic.IEnumerator<CCell> GetEnumerator()
        {
            // Yields the cells in column order.
            foreach (CCell cell in cells)
                yield return cell;
        }

        /// <summary>
        /// The non-generic enumerator comes from the array, so it yields the same cells in the same
        /// order.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Array enumeration yields the same CCell references.
            return cells.GetEnumerator();
        }
        #endregion
    }
    #endregion

    #region Cell
    /// <summary>
    /// SQL-like cell for array-ahnnel access to DataSets. 
    /// </summary>
    public class CCell
    {
        #region Data/info.
        /// <summary>
        /// Main data, what the converted cell contains.
        /// </summary>
        readonly object data;
        /// <summary>
        /// Information about data in this cell.
        /// </summary>
        readonly CDataColumn column;
        #endregion

        #region General.
        /// <summary>
        /// Forwards equals() to this->data.Equals(rhs).
        /// </summary>
        public override bool Equals(object obj)
        {
            // Compares the stored value with obj. Another CCell passed in compares unequal unless
            // data's own Equals says otherwise. A null cell (from DBNull) equals only null.
            return Equals(data, obj);
        }

        /// <summary>
        /// Registers in hash tables as this->data.GetHashCode().
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Uses the value's hash so it matches Equals. A null cell hashes to 0.
            return data == null ? 0 : data.GetHashCode();
        }
        
        /// <summary>
        /// Returns the designed type of the program-side object to verify before casting: Ex.: if(cell.GetType() == typeof(String)) String s = (String)cell
        /// </summary>
        /// <returns></returns>
        public new Type GetType()
        {
            // Hides object.GetType, so a call through an object reference still returns CCell.
            // Only a call through a CCell reference gets the column type.
            return column.type;
        }
        #endregion

        #region Casts.
        #region Types with null values.
        //*** Warning documentation only for this object (methods are exactly the same aside from name of type)
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type floattype; returns data as a floattype object if the lefthand is a floattype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type floattype; this cast only works with floattype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator float(CCell cell)
        {
            // Every typed cast below works the same way: the exact type unboxes, the other
            // nullability gives a warning and then converts, and anything else throws
            // InvalidCastException.
            if (cell.column.type == typeof(float))
                return (float)cell.data;
            else if (cell.column.type == typeof(Nullable<float>))
            {
                // Warning is built for its side effect and the object is not kept. Unboxing a null
                // from a DBNull cell to float throws NullReferenceException.
                new Warning("Use of SQLCell float cast operator on float? column.");
                // Unboxing needs the exact boxed type. A boxed int in a float column would throw
                // here, not convert.
                return (float)cell.data;
            }
            // The message labels the name as the type and the index as "index" of the type, but it
            // does hold name, index and DataType, in that order.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "float" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type floattype; returns data as a floattype object if the lefthand is a floattype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type floattype;this cast only works with floattype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<float>(CCell cell)
        {
            // A null cell unboxes to a float? with no value.
            if (cell.column.type == typeof(Nullable<float>))
                return (Nullable<float>)cell.data;
            else if (cell.column.type == typeof(float))
            {
                // The opposite-nullability path works too: a boxed float unboxes to float?.
                new Warning("Use of float() operator on SQLCell for float? column.");
                // Gives a float? with a value even when the column is a plain float.
                return (Nullable<float>)cell.data;
            }
            // Any other column type, including double or int, is rejected rather than converted.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "float?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type doubletype; returns data as a doubletype object if the lefthand is a doubletype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type doubletype; this cast only works with doubletype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator double(CCell cell)
        {
            // Same pattern for double: exact type, or double? with a warning.
            if (cell.column.type == typeof(double))
                return (double)cell.data;
            else if (cell.column.type == typeof(Nullable<double>))
            {
                // A null value in a double? column throws when it is unboxed to double.
                new Warning("Use of SQLCell double cast operator on double? column.");
                return (double)cell.data;
            }
            // A float column is not widened to double; it throws.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "double" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type doubletype; returns data as a doubletype object if the lefthand is a doubletype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type doubletype;this cast only works with doubletype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<double>(CCell cell)
        {
            // A null cell gives a double? with no value.
            if (cell.column.type == typeof(Nullable<double>))
                return (Nullable<double>)cell.data;
            else if (cell.column.type == typeof(double))
            {
                // The plain double column path: the warning comes first, then the value is
                // returned.
                new Warning("Use of double() operator on SQLCell for double? column.");
                return (Nullable<double>)cell.data;
            }
            // Rejects every type other than double? and double.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "double?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type decimaltype; returns data as a decimaltype object if the lefthand is a decimaltype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type decimaltype; this cast only works with decimaltype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator decimal(CCell cell)
        {
            // Same pattern for decimal.
            if (cell.column.type == typeof(decimal))
                return (decimal)cell.data;
            else if (cell.column.type == typeof(Nullable<decimal>))
            {
                // Throws on null when a decimal? column holds no value.
                new Warning("Use of SQLCell decimal cast operator on decimal? column.");
                return (decimal)cell.data;
            }
            // double and int columns are not converted to decimal.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "decimal" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type decimaltype; returns data as a decimaltype object if the lefthand is a decimaltype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type decimaltype;this cast only works with decimaltype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<decimal>(CCell cell)
        {
            // A null cell gives an empty decimal?.
            if (cell.column.type == typeof(Nullable<decimal>))
                return (Nullable<decimal>)cell.data;
            else if (cell.column.type == typeof(decimal))
            {
                // The plain decimal path goes through a warning.
                new Warning("Use of decimal() operator on SQLCell for decimal? column.");
                return (Nullable<decimal>)cell.data;
            }
            // Rejects all other column types.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "decimal?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type longtype; returns data as a longtype object if the lefthand is a longtype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type longtype; this cast only works with longtype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator long(CCell cell)
        {
            // Same pattern for long; an int column is not widened.
            if (cell.column.type == typeof(long))
                return (long)cell.data;
            else if (cell.column.type == typeof(Nullable<long>))
            {
                // Throws on null for an empty long? cell.
                new Warning("Use of SQLCell long cast operator on long? column.");
                return (long)cell.data;
            }
            // Rejects every type other than long and long?.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "long" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type longtype; returns data as a longtype object if the lefthand is a longtype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type longtype;this cast only works with longtype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<long>(CCell cell)
        {
            // A null cell gives an empty long?.
            if (cell.column.type == typeof(Nullable<long>))
                return (Nullable<long>)cell.data;
            else if (cell.column.type == typeof(long))
            {
                // The plain long column path, with a warning.
                new Warning("Use of long() operator on SQLCell for long? column.");
                return (Nullable<long>)cell.data;
            }
            // Rejects all other column types.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "long?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type ulongtype; returns data as a ulongtype object if the lefthand is a ulongtype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type ulongtype; this cast only works with ulongtype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator ulong(CCell cell)
        {
            // Same pattern for ulong; signed columns are rejected.
            if (cell.column.type == typeof(ulong))
                return (ulong)cell.data;
            else if (cell.column.type == typeof(Nullable<ulong>))
            {
                // Throws on null for an empty ulong? cell.
                new Warning("Use of SQLCell ulong cast operator on ulong? column.");
                return (ulong)cell.data;
            }
            // Rejects every type other than ulong and ulong?.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "ulong" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type ulongtype; returns data as a ulongtype object if the lefthand is a ulongtype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type ulongtype;this cast only works with ulongtype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<ulong>(CCell cell)
        {
            // A null cell gives an empty ulong?.
            if (cell.column.type == typeof(Nullable<ulong>))
                return (Nullable<ulong>)cell.data;
            else if (cell.column.type == typeof(ulong))
            {
                // The plain ulong column path, with a warning.
                new Warning("Use of ulong() operator on SQLCell for ulong? column.");
                return (Nullable<ulong>)cell.data;
            }
            // Rejects all other column types.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "ulong?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type inttype; returns data as a inttype object if the lefthand is a inttype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type inttype; this cast only works with inttype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator int(CCell cell)
        {
            // Same pattern for int; long or short columns are not narrowed or widened.
            if (cell.column.type == typeof(int))
                return (int)cell.data;
            else if (cell.column.type == typeof(Nullable<int>))
            {
                // Throws on null for an empty int? cell.
                new Warning("Use of SQLCell int cast operator on int? column.");
                return (int)cell.data;
            }
            // Rejects every type other than int and int?.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "int" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type inttype; returns data as a inttype object if the lefthand is a inttype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type inttype;this cast only works with inttype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<int>(CCell cell)
        {
            // A null cell gives an empty int?.
            if (cell.column.type == typeof(Nullable<int>))
                return (Nullable<int>)cell.data;
            else if (cell.column.type == typeof(int))
            {
                // The plain int column path, with a warning.
                new Warning("Use of int() operator on SQLCell for int? column.");
                return (Nullable<int>)cell.data;
            }
            // Rejects all other column types.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "int?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type uinttype; returns data as a uinttype object if the lefthand is a uinttype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type uinttype; this cast only works with uinttype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator uint(CCell cell)
        {
            // Same pattern for uint.
            if (cell.column.type == typeof(uint))
                return (uint)cell.data;
            else if (cell.column.type == typeof(Nullable<uint>))
            {
                // Throws on null for an empty uint? cell.
                new Warning("Use of SQLCell uint cast operator on uint? column.");
                return (uint)cell.data;
            }
            // Rejects every type other than uint and uint?.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "uint" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type uinttype; returns data as a uinttype object if the lefthand is a uinttype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type uinttype;this cast only works with uinttype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<uint>(CCell cell)
        {
            // A null cell gives an empty uint?.
            if (cell.column.type == typeof(Nullable<uint>))
                return (Nullable<uint>)cell.data;
            else if (cell.column.type == typeof(uint))
            {
                // The plain uint column path, with a warning.
                new Warning("Use of uint() operator on SQLCell for uint? column.");
                return (Nullable<uint>)cell.data;
            }
            // Rejects all other column types.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "uint?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type shorttype; returns data as a shorttype object if the lefthand is a shorttype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type shorttype; this cast only works with shorttype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator short(CCell cell)
        {
            // Same pattern for short.
            if (cell.column.type == typeof(short))
                return (short)cell.data;
            else if (cell.column.type == typeof(Nullable<short>))
            {
                // Throws on null for an empty short? cell.
                new Warning("Use of SQLCell short cast operator on short? column.");
                return (short)cell.data;
            }
            // Rejects every type other than short and short?.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "short" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type shorttype; returns data as a shorttype object if the lefthand is a shorttype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type shorttype;this cast only works with shorttype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<short>(CCell cell)
        {
            // A null cell gives an empty short?.
            if (cell.column.type == typeof(Nullable<short>))
                return (Nullable<short>)cell.data;
            else if (cell.column.type == typeof(short))
            {
                // The plain short column path, with a warning.
                new Warning("Use of short() operator on SQLCell for short? column.");
                return (Nullable<short>)cell.data;
            }
            // Rejects all other column types.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "short?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type ushorttype; returns data as a ushorttype object if the lefthand is a ushorttype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type ushorttype; this cast only works with ushorttype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator ushort(CCell cell)
        {
            // Same pattern for ushort.
            if (cell.column.type == typeof(ushort))
                return (ushort)cell.data;
            else if (cell.column.type == typeof(Nullable<ushort>))
            {
                // Throws on null for an empty ushort? cell.
                new Warning("Use of SQLCell ushort cast operator on ushort? column.");
                return (ushort)cell.data;
            }
            // Rejects every type other than ushort and ushort?.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "ushort" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type ushorttype; returns data as a ushorttype object if the lefthand is a ushorttype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type ushorttype;this cast only works with ushorttype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<ushort>(CCell cell)
        {
            // A null cell gives an empty ushort?.
            if (cell.column.type == typeof(Nullable<ushort>))
                return (Nullable<ushort>)cell.data;
            else if (cell.column.type == typeof(ushort))
            {
                // The plain ushort column path, with a warning.
                new Warning("Use of ushort() operator on SQLCell for ushort? column.");
                return (Nullable<ushort>)cell.data;
            }
            // Rejects all other column types.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "ushort?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type bytetype; returns data as a bytetype object if the lefthand is a bytetype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type bytetype; this cast only works with bytetype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator sbyte(CCell cell)
        {
            // Same pattern for sbyte; byte columns are a separate type and are rejected here.
            if (cell.column.type == typeof(sbyte))
                return (sbyte)cell.data;
            else if (cell.column.type == typeof(Nullable<sbyte>))
            {
                // Throws on null for an empty sbyte? cell.
                new Warning("Use of SQLCell sbyte cast operator on sbyte? column.");
                return (sbyte)cell.data;
            }
            // Rejects every type other than sbyte and sbyte?.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "sbyte" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type bytetype; returns data as a bytetype object if the lefthand is a bytetype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type bytetype;this cast only works with bytetype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<sbyte>(CCell cell)
        {
            // A null cell gives an empty sbyte?.
            if (cell.column.type == typeof(Nullable<sbyte>))
                return (Nullable<sbyte>)cell.data;
            else if (cell.column.type == typeof(sbyte))
            {
                // The plain sbyte column path, with a warning.
                new Warning("Use of sbyte() operator on SQLCell for sbyte? column.");
                return (Nullable<sbyte>)cell.data;
            }
            // Rejects all other column types.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "sbyte?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type chartype; returns data as a chartype object if the lefthand is a chartype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type chartype; this cast only works with chartype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator char(CCell cell)
        {
            // Same pattern for char; string columns are not turned into a char.
            if (cell.column.type == typeof(char))
                return (char)cell.data;
            else if (cell.column.type == typeof(Nullable<char>))
            {
                // Throws on null for an empty char? cell.
                new Warning("Use of SQLCell char cast operator on char? column.");
                return (char)cell.data;
            }
            // Rejects every type other than char and char?.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "char" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type chartype; returns data as a chartype object if the lefthand is a chartype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type chartype;this cast only works with chartype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<char>(CCell cell)
        {
            // A null cell gives an empty char?.
            if (cell.column.type == typeof(Nullable<char>))
                return (Nullable<char>)cell.data;
            else if (cell.column.type == typeof(char))
            {
                // The plain char column path, with a warning.
                new Warning("Use of char() operator on SQLCell for char? column.");
                return (Nullable<char>)cell.data;
            }
            // Rejects all other column types.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "char?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type bytetype; returns data as a bytetype object if the lefthand is a bytetype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type bytetype; this cast only works with bytetype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator byte(CCell cell)
        {
            // Same pattern for byte.
            if (cell.column.type == typeof(byte))
                return (byte)cell.data;
            else if (cell.column.type == typeof(Nullable<byte>))
            {
                // Throws on null for an empty byte? cell.
                new Warning("Use of SQLCell byte cast operator on byte? column.");
                return (byte)cell.data;
            }
            // Rejects every type other than byte and byte?.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "byte" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type bytetype; returns data as a bytetype object if the lefthand is a bytetype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type bytetype;this cast only works with bytetype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<byte>(CCell cell)
        {
            // A null cell gives an empty byte?.
            if (cell.column.type == typeof(Nullable<byte>))
                return (Nullable<byte>)cell.data;
            else if (cell.column.type == typeof(byte))
            {
                // The plain byte column path, with a warning.
                new Warning("Use of byte() operator on SQLCell for byte? column.");
                return (Nullable<byte>)cell.data;
            }
            // Rejects all other column types.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "byte?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type booltype; returns data as a booltype object if the lefthand is a booltype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type booltype; this cast only works with booltype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator bool(CCell cell)
        {
            // Same pattern for bool; numeric columns are not read as bool.
            if (cell.column.type == typeof(bool))
                return (bool)cell.data;
            else if (cell.column.type == typeof(Nullable<bool>))
            {
                // Throws on null for an empty bool? cell.
                new Warning("Use of SQLCell bool cast operator on bool? column.");
                return (bool)cell.data;
            }
            // Rejects every type other than bool and bool?.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "bool" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type booltype; returns data as a booltype object if the lefthand is a booltype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type booltype;this cast only works with booltype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<bool>(CCell cell)
        {
            // A null cell gives an empty bool?.
            if (cell.column.type == typeof(Nullable<bool>))
                return (Nullable<bool>)cell.data;
            else if (cell.column.type == typeof(bool))
            {
                // The plain bool column path, with a warning.
                new Warning("Use of bool() operator on SQLCell for bool? column.");
                return (Nullable<bool>)cell.data;
            }
            // Rejects all other column types.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "bool?" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type DateTimetype; returns data as a DateTimetype object if the lefthand is a DateTimetype? object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type DateTimetype; this cast only works with DateTimetype? typed object columns. Additionally, this cast generates and error because implicit casts should only be made on Nullable objects when the program-side Nullable has the value.</returns>
        /*** End: Doc. ***/
        public static explicit operator DateTime(CCell cell)
        {
            // Same pattern for DateTime; string columns are not parsed.
            if (cell.column.type == typeof(DateTime))
                return (DateTime)cell.data;
            else if (cell.column.type == typeof(Nullable<DateTime>))
            {
                // Throws on null for an empty DateTime? cell.
                new Warning("Use of SQLCell DateTime cast operator on DateTime? column.");
                return (DateTime)cell.data;
            }
            // Rejects every type other than DateTime and DateTime?.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "DateTime" + "\".");
        }
        /*** Begin: Doc. ***/
        /// <summary>
        /// Casts data into the type DateTimetype; returns data as a DateTimetype object if the lefthand is a DateTimetype object.
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type DateTimetype;this cast only works with DateTimetype? typed object columns (but implicit cast is only made on a non null field);</returns>
        /*** End: Doc. ***/
        public static explicit operator Nullable<DateTime>(CCell cell)
        {
            // A null cell gives an empty DateTime?.
            if (cell.column.type == typeof(Nullable<DateTime>))
                return (Nullable<DateTime>)cell.data;
            else if (cell.column.type == typeof(DateTime))
            {
                // The plain DateTime column path, with a warning.
                new Warning("Use of DateTime() operator on SQLCell for DateTime? column.");
                return (Nullable<DateTime>)cell.data;
            }
            // Rejects all other column types.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "DateTime?" + "\".");
        }
        #endregion
        #region Types without null values.
        //*** Warning documentation only for this object (methods are exactly the same aside from name of type)
        /*** Begin: Doc. ***/
        /// <summary>
        /// Returns data as a stringtype object. Throws if the object is not a stringtype column (does not hold stringtype objects).
        /// </summary>
        /// <param name="cell">This (type-contant) SQLCell instance.</param>
        /// <returns>The constant data cast as type stringtype.</returns>
        /*** End: Doc. ***/
        public static explicit operator string(CCell cell)
        {
            // A string column may hold DBNull, which comes back here as a null string.
            if (cell.column.type == typeof(string))
                return (string)cell.data;
            // Other column types are not converted with ToString; use ToString() for that.
            throw new InvalidCastException("Cast of type \"" + cell.column.name + "\" column " + cell.column.index + " (index " + cell.column.type.ToString() + ") to incompatible type \"" + "string" + "\".");
        }
        #endregion
        #endregion
        #region String.
        /// <summary>
        /// Covers this.GetType() == typeof(string) case. else, returns this.data.ToString().
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A null (DBNull) cell gives an empty string.
            return data == null ? "" : data.ToString();
        }
        #endregion
		
        #region Constructor.
        /// <summary>
        /// Intended to be CRow interal/CTable.this[r,c] private only.
        /// </summary>
        internal CCell(CDataColumn column, object o)
        {
            // DBNull is stored as null, so nullable casts give no value.
            this.data = (o is System.DBNull) ? null : o;
            // The column info is shared by every cell of that column; it is not copied.
            this.column = column;
        }
		/// <summary>
        /// prevents use of the default ctro (and thus ToString() on a default initialized property- classes should be fully inited with the int-ctor).
        /// </summary>
        CCell()
        {
            // Only reflection can reach this private constructor; it always throws.
            throw new NotSupportedException("Can't use CCell's default ctor.");
        }
        #endregion
    }
    #endregion
}
