using System;
using System.Windows.Forms;
using Renrivan;

namespace Example {
  static class Program {
    [STAThread]
    static void Main() {
      AutoDebugger debugger = AutoDebugger.Setup("Example", AutoDebugger.Priority.CodeWarningsAndErrors, 100, 1000);
      var sql = new SQL("server=localhost;Initial Catalog='Example';Connect Timeout=5");
      var grid = new DataGridView { Dock = DockStyle.Fill, DataSource = sql.LaunchQuery("SELECT Id, Name, Price FROM Products").DataTable };
      var count = new Button { Text = "Count rows", Dock = DockStyle.Bottom };
      count.Click += (a, b) => MsgBox.Info(grid.TrueRowCount() + " rows of data.");
      var form = new Form { Text = "Renrivan example", Width = 500, Height = 300 };
      form.Controls.Add(grid);
      form.Controls.Add(count);
      form.FormClosed += (a, b) => debugger.Dispose();
      Application.Run(form);
    }
  }
}
