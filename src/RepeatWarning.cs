/*
 * Modal warning shown when a value written to a spreadsheet cell reads back different, asking
 * whether to continue and offering to stop asking; the caller reads the answer from DialogResult.
 */
using System.Windows.Forms;

namespace Renrivan {
  internal class RepeatWarning : Form {
    private Button btnYes;
    private Button btnNo;
    private CheckBox cbDisableWarning;
    private System.Windows.Forms.Label lblText;
    private System.ComponentModel.IContainer components = null;

    internal RepeatWarning(string setTo, string readBackAs) {
      InitializeComponent();
      Text = Application.ProductName + " - Warning";
      // Replaces the designer's placeholder text with the two actual values.
      lblText.Text = $"Error setting cell text to \"{setTo}\",\nExcel has rewrote the cell to \"{readBackAs}\".\n\nContinue?";
    }

    private void btnYes_Click(object sender, System.EventArgs e) {
      // A ticked box turns Yes into Ignore, which turns the warning off; No gives No, and closing
      // the dialog gives Cancel.
      DialogResult = (cbDisableWarning.Checked ? DialogResult.Ignore : DialogResult.Yes);
      Close();
    }

    private void cbDisableWarning_CheckedChanged(object sender, System.EventArgs e) {
      // While the box is ticked No is disabled, leaving Yes, which then returns Ignore.
      btnNo.Enabled = !cbDisableWarning.Checked;
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }

      base.Dispose(disposing);
    }


    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.btnYes = new System.Windows.Forms.Button();
      this.btnNo = new System.Windows.Forms.Button();
      this.cbDisableWarning = new System.Windows.Forms.CheckBox();
      this.lblText = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // btnYes
      // 
      this.btnYes.Location = new System.Drawing.Point(45, 78);
      this.btnYes.Name = "btnYes";
      this.btnYes.Size = new System.Drawing.Size(75, 23);
      this.btnYes.TabIndex = 0;
      this.btnYes.Text = "&Yes";
      this.btnYes.UseVisualStyleBackColor = true;
      this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
      // 
      // btnNo
      // 
      this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
      this.btnNo.Location = new System.Drawing.Point(179, 77);
      this.btnNo.Name = "btnNo";
      this.btnNo.Size = new System.Drawing.Size(75, 23);
      this.btnNo.TabIndex = 0;
      this.btnNo.Text = "&No";
      this.btnNo.UseVisualStyleBackColor = true;
      // 
      // cbDisableWarning
      // 
      this.cbDisableWarning.AutoSize = true;
      this.cbDisableWarning.Location = new System.Drawing.Point(69, 104);
      this.cbDisableWarning.Name = "cbDisableWarning";
      this.cbDisableWarning.Size = new System.Drawing.Size(166, 17);
      this.cbDisableWarning.TabIndex = 1;
      this.cbDisableWarning.Text = "Disable this message in future";
      this.cbDisableWarning.UseVisualStyleBackColor = true;
      this.cbDisableWarning.CheckedChanged += new System.EventHandler(this.cbDisableWarning_CheckedChanged);
      // 
      // lblText
      // 
      this.lblText.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this.lblText.Location = new System.Drawing.Point(51, 14);
      this.lblText.Name = "lblText";
      this.lblText.Size = new System.Drawing.Size(228, 54);
      this.lblText.TabIndex = 2;
      this.lblText.Text = "Error setting cell text to \"%I\",\r\nExcel has rewrote the cell to \"%I\".\r\n\r\nContinue?" +
    "";
      // 
      // RepeatWarning
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = global::Renrivan.Properties.Resources.Img;
      this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this.CancelButton = this.btnNo;
      this.ClientSize = new System.Drawing.Size(294, 125);
      this.Controls.Add(this.lblText);
      this.Controls.Add(this.cbDisableWarning);
      this.Controls.Add(this.btnNo);
      this.Controls.Add(this.btnYes);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(239, 144);
      this.Name = "RepeatWarning";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Error setting text";
      this.TopMost = true;
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
