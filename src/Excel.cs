using ExcelLib = Microsoft.Office.Interop.Excel;

using System.Windows.Forms;
using System.Collections.Generic;
using System;
using System.Data;

namespace Renrivan
{
    #region Open/save/etc.
    /// <summary>
    /// Program-side link to an Excel application. Contains references to one Application and optionally one Workbook and one Worksheet. Call Dispose() to close and discard the program-side Excel reference.
    /// </summary>
    public class Excel : IDisposable
    {
        /// <summary>
        /// The undelying Excel Application object.
        /// </summary>
        public ExcelLib.Application App;

        /// <summary>
        /// The currently in-use Workbook object (during one-file export/import).
        /// </summary>
        public ExcelLib.Workbook Workbook;

        /// <summary>
        /// Reference to the first Worksheet in the currently in-use Workbook (during one-file export/import).
        /// </summary>
        public ExcelLib.Worksheet Worksheet;

        /// <summary>
        /// An OpenFileDialog to use with the browse functionality. Object declared once in Excel for ease of work and time-sensitivity.
        /// </summary>
        public static OpenFileDialog openDialog;

        /// <summary>
        /// A list of Browse button - Text Box pairs that the Browse button will use. Or, what button should open a the static OpenFileDialog and copy the results into what text area.
        /// </summary>
        public List<ExcelBrowsePair> data;

        /// <summary>
        /// Fires whenever a button that has been setup (by calling Renrivan.Excel.SetupBrowseEvent()) is clicked. This function may not be manually called. It uses the sender/context to determine which button in keyed for which textbox (through data).
        /// </summary>
        /// <param name="sender">The Browse button object.</param>
        /// <param name="e">The EventArgs object- always empty.</param>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            //make sure the button has been setup, 
            if (sender == null || sender as Button == default(Button))
                throw new ArgumentException("btnBrowse_Click event must be called with a valid Button as the sender.");
            // Buttons are matched by reference, so the sender must be the same Button instance
            // that was passed to SetupBrowseEvent.
            ExcelBrowsePair x = data.Find(i => i.buttonOfBrowse == sender);
            // A button whose Click was wired to this handler some other way has no pair in data
            // and lands here.
            if (x == null)
                throw new KeyNotFoundException("To set up a button, call Excel.SetUpButtonTrigger() before the event is made call-able for use.");

            //open and handle result
            openDialog.FileName = x.lastFileName;
            // The dialog is static and shared by every instance, so its FileName is reset from
            // this pair's lastFileName before each use.
            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                //show results and move to end (to display filename)
                x.editBoxOfBrowse.Text = openDialog.FileName;
                // Puts the caret near the end so a long path shows its file name in a narrow box.
                // An empty FileName would give -1 here, but an OK result always carries a file
                // name.
                x.editBoxOfBrowse.Select(x.editBoxOfBrowse.Text.Length - 1, 0);

                //set the last used file name's string
                x.lastFileName = x.editBoxOfBrowse.Text.Substring(0, x.editBoxOfBrowse.Text.LastIndexOf('\\') + 1) + "*.csv;*.xls;*.xlsx";
            }//else - cancel was pressed, don't use anything
        }
        #endregion

        #region Utility.
        /// <summary>
        /// Sets up a button to act as the Browse button (hit the button to get a file dialog with a copy in a provided text box).
        /// </summary>
        /// <param name="trigger">The button that, when hit, will invoke Excel.btnBrowse_Click.</param>
        /// <param name="dropTo">The text box that, if the browse is successful, the result will be copied to.</param>
        public void SetupBrowseEvent(Button trigger, TextBox dropTo)
        {
            //add the setup files to the list for use
            data.Add(new ExcelBrowsePair(dropTo, trigger));
            //tell the button to invoke functionality
            trigger.Click += new EventHandler(this.btnBrowse_Click);
        }
        #endregion
        
        #region Open/close.
        /// <summary>
        /// Opens a file into the current Excel instance.
        /// </summary>
        /// <param name="Path">The path to the file to open, as a string.</param>
        /// <param name="ReadOnly">If set to true, forces parts of the program that are read only to behave as such. If false (default) does not enforce read only.</param>
        /// <returns>Returns any exception's message as a string if the file could not open, or null if the file opened successfully.</returns>
        public string OpenFile(string Path, bool ReadOnly = false)
        {
            // Any failure inside Excel is turned into a returned message, and Workbook and
            // Worksheet keep whatever they held before.
            try
            {
                // The arguments follow the Workbooks.Open parameter order: an UpdateLinks of 0,
                // ReadOnly, empty passwords, ignoring the read-only recommendation, a tab
                // delimiter and no MRU entry. Missing.Value leaves the rest at Excel's defaults.
                Workbook = App.Workbooks.Open(Path, 0, ReadOnly, System.Type.Missing, "", "", true, ExcelLib.XlPlatform.xlWindows, "\t", false, false, 0, false, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
            }
            catch (Exception e)
            {
                // Callers tell failure from success only by a non-null return value.
                return e.Message;
            }
            //always work with the first one
            Worksheet = (ExcelLib.Worksheet)Workbook.Sheets[1];
            //success
            return null;
        }
        #endregion

        #region Initialize.
        /// <summary>
        /// Interacts with an external Excel instance (Micorosft Excel must be installed and enabled on this computer). NOTE: Does not create a workbook. You'll need to create one, perform the task, then dispose.
        /// </summary>
        /// <param name="useBrowseFunctionality">Will this instance enable spicifically broswe-related functionality? Generally should always be false (default).</param>
        public Excel(bool useBrowseFunctionality = false)
        {
            // Excel is started through its COM class ID, so the Interop types only need Excel
            // registered on the machine. This throws if Excel is not installed.
            App = (ExcelLib.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("{00024500-0000-0000-C000-000000000046}")));

            // The application stays hidden; only the workbook calls below drive it.
            App.Visible = false;
            Worksheet = null;
            Workbook = null;

            // openDialog is static and shared with the instances that set up browse buttons, so an
            // instance without browse support leaves it in place.
            if (!useBrowseFunctionality)
            {
                data = null;
            }
            else
            {
                //build open dialog
                openDialog = new OpenFileDialog();
                // With AddExtension on, a typed name with no extension gets ".xls".
                openDialog.AddExtension = true;
                openDialog.DefaultExt = "xls";
                openDialog.DereferenceLinks = true;
                // The filter matches the "*.csv;*.xls;*.xlsx" suffix that btnBrowse_Click appends
                // to lastFileName.
                openDialog.Filter = "Excel documents|*.csv;*.xls;*.xlsx";
                openDialog.Multiselect = false;
                openDialog.ReadOnlyChecked = false;
                openDialog.ShowReadOnly = false;
                openDialog.Title = "Select file to import";
                openDialog.ShowHelp = false;
                // data stays null when browse support is off, so SetupBrowseEvent on such an
                // instance throws a NullReferenceException.
                data = new List<ExcelBrowsePair>();
            }
        }

        /// <summary>
        /// Prevents no-argument constructor from targeting the parameterized constructor unintentionally.
        /// </summary>
        private Excel()
        {
            // Being private, this constructor cannot be reached from outside; it only keeps the
            // parameterless form from being written by mistake.
            throw new ArgumentException("Can't create a Renrivan.Excel object with the default constructor.");
        }
        #endregion

        #region Sentitive.
        /// <summary>
        /// Dtor, Dispose().
        /// </summary>
        ~Excel()
        {
            // The finalizer runs on the GC thread after the object can no longer be reached, and
            // from there it closes and saves the workbook and quits Excel. A failure there is
            // swallowed, since an exception thrown from a finalizer ends the process.
            try { Dispose(); }
            catch { }
        }

        /// <summary>
        /// Closes the program-side Excel workbook, and, optionally, the physical file (Microsoft Excel may be invible on the machine and still running, open the workbook, etc.).
        /// </summary>
        /// <param name="Save">Should the file be saved? Default is true.</param>
        public void Close(bool Save = true)
        {
            //cleanup worksheet
            Worksheet = null;

            //close workbook, if reference exists
            if (Workbook != null)
            {
                ((ExcelLib._Workbook)Workbook).Close(Save, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                // The reference is cleared only after Close returns, so a failed close leaves
                // Workbook set and a later call will try again.
                Workbook = null;
            }
        }        

        /// <summary>
        /// Disposes all data this container is responsable for housing, including the Excel Application and any Workbook/Worksheets. Safe to call multiple times.
        /// </summary>
        public void Dispose()
        {
            //close the workbook, if it exists; Excel is quit even when that fails
            try { Close(); }
            finally
            {
                //remove object references for garbage collection
                if (App != null)
                {
                    // App is set to null only after Quit succeeds, so a failed Quit is swallowed and a
                    // later Dispose tries again.
                    try { App.Quit(); App = null; }
                    catch { }
                }
            }
        }
        #endregion

        #region Sub-routines.
        /// <summary>
        /// Creates a new Excel workbook, optionally closing any exiting Workbooks.
        /// </summary>
        public void NewWorkbook(bool CloseCurrent = true, bool SaveCurrent = false)
        {
            // Closes every workbook the application holds, not just the one this object tracks.
            if (CloseCurrent)
            {
                // Clears the fields first so they never point at workbooks that are closed in the
                // loop below.
                Workbook = null;
                Worksheet = null;
                // Index 1 is closed again and again because each close shrinks the 1-based
                // Workbooks collection. Indexing by a loop counter would skip items.
                while (App.Workbooks.Count > 0)
                    ((ExcelLib._Workbook)App.Workbooks[1]).Close(SaveCurrent, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
            }
            //2 step operation because Excel sucks
            App.Workbooks.Add(System.Reflection.Missing.Value);
            // Picks up the workbook just added as the last one in the collection, since Add's
            // return value is not used.
            Workbook = App.Workbooks[App.Workbooks.Count];
            // Like OpenFile, this always works on the first sheet only.
            Worksheet = (ExcelLib.Worksheet)Workbook.Worksheets[1];
        }
        #endregion
    }

    //Deals with writing/reading the Excel sheet. Use of alternative sets of extenstions may be required on Mac OS- not tested.
    public static class ExcelExt
    {
        #region Numeric character.
        /// <summary>
        /// Cells read back from Excel can contain non-breaking spaces (U+00A0). ToStr turns them
        /// into plain spaces.
        /// </summary>
        private const char nbsp = '\u00A0';
        #endregion

        #region Context setters/repeat warning.
        /// <summary>
        /// Used to keep track of repeat warnings to the user.
        /// </summary>
        static RepeatWarning repeatWarning;

        /// <summary>
        /// Prevents multiple recall of RepeatWarning for the duration of a program
        /// </summary>
        static bool excelChangedItWarningDisabled = false;
        #endregion

        #region Set.
        /// <summary>
        /// Sets a cell value in Excel.
        /// </summary>
        /// <param name="input">This range handler, set automatically by Microsoft.Office.Interop.Excel.Range because this method uses the this operator.</param>
        /// <param name="setTo">What the cell should be set to.</param>
        /// <param name="neverQuote">If true, ignore rule that cells which include non numeric characters are surrounded with single quotes (').</param>
        public static void Set(this ExcelLib.Range input, string setTo, bool neverQuote = false)
        {
            // A quote is put in front only when ContainsNonNumeric is false, that is for a value
            // Excel would otherwise turn into a number, date or percentage. The leading apostrophe
            // makes Excel keep it as text. For example "0012" is written as "'0012", so the zeros
            // stay.
            input.Value2 = ((neverQuote || ContainsNonNumeric(setTo)) ? "" : "'") + setTo;
            // Reads the value back through ToStr, which trims it and removes the apostrophe, and
            // compares it with what was asked for. Any difference means Excel changed the value.
            if (!neverQuote && Cell(input, 1, 1) != setTo && !excelChangedItWarningDisabled)
            {
                // Only one warning dialog exists at a time. It is held in the static field while
                // it is shown.
                repeatWarning = new RepeatWarning(setTo, Cell(input, 1, 1));
                DialogResult res = repeatWarning.ShowDialog();
                // The dialog is disposed before the answer is acted on, so a No that throws
                // leaves none behind.
                repeatWarning.Dispose();
                repeatWarning = null;
                // Ignore (Yes with the box ticked) turns the check off for the rest of the
                // process, because the flag is static and is never reset. No, or closing the
                // dialog (Cancel), stops.
                if (res == DialogResult.Ignore)
                    excelChangedItWarningDisabled = true;
                else if (res == DialogResult.No || res == DialogResult.Cancel)
                    throw new Exception("Error setting cell to [" + setTo + "].\nExcel changed it.");
                
                //do nothing for res == Retry.
            }
        }

        /// <summary>
        /// If this returns true, we need to set the cell value with a quote first.
        /// </summary>
        /// <param name="setTo">What we're placing in the cell (presummably.</param>
        /// <returns>True if it matches upper/lower alphanumeric, false if it is a value like %5o5 or (better) has a recognizable date time (irrespective of timezone, etc.)</returns>
        static bool ContainsNonNumeric(string setTo)
        {
            // An empty string counts as non-numeric, so it is written without a quote.
            if (setTo.Length == 0)
                return true;//yes

            // Anything starting with '%' is treated as numeric and gets quoted, so Excel does not
            // read it as a percentage.
            if (setTo[0] == '%')// filters out %
                return false;//no
            
            // DateTime.TryParse uses the current culture, so what counts as a date, and so gets
            // quoted, depends on the machine's settings.
            DateTime tmp;
            if (DateTime.TryParse(setTo, out tmp))// filters out dates
                return false;//no

            // Only digits and '.' count as numeric. A '-', ',', or 'E' makes the value
            // non-numeric, so "-5" and "1,000" are written unquoted.
            foreach (char it in setTo)
                if (!Char.IsDigit(it) && it != '.')// filter out alphanumeric
                    return true;//yes

            // Pure digit strings such as "123" or "1.5" end up here and are quoted.
            return false;//no - never quote
        }

        /// <summary>
        /// Sets a cell value in Excel.
        /// </summary>
        /// <param name="input">This range handler, set automatically by Microsoft.Office.Interop.Excel.Range because this method uses the this operator.</param>
        /// <param name="x">1-based x-position to set.</param>
        /// <param name="y">1-based y-position to set.</param>
        /// <param name="setTo">What the cell should be set to.</param>
        /// <param name="neverQuote">If true, ignore rule that cells which include non numeric characters are surrounded with single quotes (').</param>
        public static void Set(this ExcelLib.Range input, int x, int y, string setTo, bool neverQuote = false)
        {
            // x is the column and y is the row, both 1-based. Excel's Cells indexer takes the row
            // first, so they are swapped below.
            if (x < 0 || y < 0)
                throw new Exception("Excel is 1-based, but attempting to write (" + x + ", " + y + ").");
            else if (x == 0 || y == 0)
                throw new Exception("0-based loop writing 1-based Excel.");
            // The write and the read-back check both go through the single-cell Set.
            Set((ExcelLib.Range)input.Cells[y, x], setTo, neverQuote);
        }
        #endregion

        #region Read.
        /// <summary>
        /// Converts a cell in Excel to its string representation, performing any additional operations on the returned value (trimming, etc).
        /// </summary>
        /// <param name="input">This range handler, set automatically by Microsoft.Office.Interop.Excel.Range because this method uses the this operator.</param>
        /// <returns>The string version of the cell.</returns>
        public static string ToStr(this ExcelLib.Range input)
        {
            // A null Value2 from an empty cell becomes "". Non-string values such as numbers go
            // through object.ToString, so the culture decides the format.
            string ret = input.Value2 == default(object) ? "" : input.Value2.ToString().Trim().Replace(nbsp, ' ');

            //do not convert giving ext to a number - it = error
            if (ret.Length > 0 && ret[0] == '\'' && !ContainsNonNumeric(ret.Substring(1)))
                ret = ret.Substring(1);
            
            // Trimming happens before the non-breaking spaces are replaced, so converted spaces at
            // the ends are kept.
            return ret;
        }

        /// <summary>
        /// Converts a cell in Excel to its string representation, performing any additional operations on the returned value (trimming, etc). A defaulted to 1 verion of Input.Cells(x, y) for the Excel object model indices.
        /// </summary>
        /// <param name="input">This range handler, set automatically by Microsoft.Office.Interop.Excel.Range because this method uses the this operator.</param>
        /// <param name="x">1-based x-position.</param>
        /// <param name="y">1-based y-position.</param>
        /// <returns>The string version of the cell.</returns>
        public static string Cell(this ExcelLib.Range input, int x, int y = 1)
        {
            // Same argument order as Set(x, y): x is the column and y the row. y defaults to 1, so
            // Cell(input, 3) reads row 1, column 3.
            if (x < 0 || y < 0)
                throw new Exception("Excel is 1-based, but attempting to read (" + x + ", " + y + ").");
            else if (x == 0 || y == 0)
                throw new Exception("0-based loop reading 1-based Excel.");
            // Cells takes the row first, so the arguments are passed as (y, x).
            return ((ExcelLib.Range)input.Cells[ y, x]).ToStr();
        }
        #endregion
    }

    #region Utility structs.
    /// <summary>
    /// Contains a file name to last browsed to (defalts to *.csv), a button to open the OpenDialog, and what text box to pass the opending doing and import any results to.
    /// </summary>
    public class ExcelBrowsePair
    {
        /// <summary>
        /// Last file browsed to by this textbox.
        /// </summary>
        public string lastFileName;

        /// <summary>
        /// The button that, when hit, opens the OpenFileDialog and attempts to copy the results to editBoxOrBrowse.
        /// </summary>
        public Button buttonOfBrowse;

        /// <summary>
        /// What (often TextBox) object should support focus, text.
        /// </summary>
        public TextBox editBoxOfBrowse;

        /// <summary>
        /// Don't allow client to create an ExcelBrowsePair
        /// </summary>
        /// <param name="tb">editBoxOfBrowse.</param>
        /// <param name="bt">buttonOfBrowse.</param>
        internal ExcelBrowsePair(TextBox tb, Button bt)
        {
            // Starts as a bare pattern with no folder, so the first dialog opens in the dialog's
            // default folder. After a pick it becomes that folder plus the same pattern.
            lastFileName = "*.csv;*.xls;*.xlsx";
            buttonOfBrowse = bt;
            editBoxOfBrowse = tb;
        }

        /// <summary>
        /// Don't allow a default constructor (do not illegally access the private ctor., see).
        /// </summary>
        private ExcelBrowsePair()
        {
            // Being private, this can only be reached through reflection.
            throw new Exception("Default constructor not applicable for this object.");
        }
    }
    #endregion
    
    #region Helper extensions.
    /// <summary>
    /// Extension methods for Windows Forms DataGridView.
    /// </summary>
    public static class DataGridViewExt
    {
        /// <summary>
        /// Counts only rows that hold data.
        /// </summary>
        public static int TrueRowCount(this System.Windows.Forms.DataGridView dgv)
        {
            // When AllowUserToAddRows is on, the grid shows one blank new-row at the end, which is
            // not counted here. For example, 5 rows with adding allowed gives 4.
            return dgv.Rows.Count - (dgv.AllowUserToAddRows ? 1 : 0);
        }
    }
    #endregion
}
