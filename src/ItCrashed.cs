using System;
using System.Windows.Forms;

namespace Renrivan {
  /// <summary>
  /// Crash dialog that AutoDebugger shows after an Error event: what went wrong, and one button
  /// that closes it.
  /// </summary>
  internal class ItCrashed : Form {
    /// <summary>
    /// How an int setting applies, read as SQLExt.ToInt writes it (1 true, 0 false, -1 null) with
    /// -2 as the unset default.
    /// </summary>
    internal enum Optional {
      Never,
      OnRequest,
      Always
    }

    private Button btnClose;
    private TextBox txtDetails;
    private System.ComponentModel.IContainer components = null;

    internal ItCrashed(Exception exc) {
      InitializeComponent();
      Text = Application.ProductName + " - Error";
      // An Error made from a message has no exception to describe.
      txtDetails.Text = exc != null ? exc.FullDetails() : "The application logged an error.";
    }

    internal static Optional CreateOptional(int setting) {
      return setting == 1 ? Optional.Always : setting == -1 ? Optional.OnRequest : Optional.Never;
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.btnClose = new System.Windows.Forms.Button();
      this.txtDetails = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // btnClose
      // 
      this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnClose.Location = new System.Drawing.Point(197, 226);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new System.Drawing.Size(75, 23);
      this.btnClose.TabIndex = 0;
      this.btnClose.Text = "&Close";
      this.btnClose.UseVisualStyleBackColor = true;
      // 
      // txtDetails
      // 
      this.txtDetails.Location = new System.Drawing.Point(12, 12);
      this.txtDetails.Multiline = true;
      this.txtDetails.Name = "txtDetails";
      this.txtDetails.ReadOnly = true;
      this.txtDetails.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.txtDetails.Size = new System.Drawing.Size(446, 208);
      this.txtDetails.TabIndex = 1;
      // 
      // ItCrashed
      // 
      this.AcceptButton = this.btnClose;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnClose;
      this.ClientSize = new System.Drawing.Size(470, 261);
      this.Controls.Add(this.txtDetails);
      this.Controls.Add(this.btnClose);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ItCrashed";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.TopMost = true;
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
