namespace SecuViewer
{
    partial class fSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblWww = new System.Windows.Forms.Label();
            this.txtWww = new System.Windows.Forms.TextBox();
            this.lblGates = new System.Windows.Forms.Label();
            this.numGates = new System.Windows.Forms.NumericUpDown();
            this.pgPorts = new System.Windows.Forms.PropertyGrid();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numGates)).BeginInit();
            this.SuspendLayout();
            // 
            // lblWww
            // 
            this.lblWww.AutoSize = true;
            this.lblWww.Location = new System.Drawing.Point(12, 15);
            this.lblWww.Name = "lblWww";
            this.lblWww.Text = "Διακομιστής web";
            // 
            // txtWww
            // 
            this.txtWww.Location = new System.Drawing.Point(150, 12);
            this.txtWww.Name = "txtWww";
            this.txtWww.Size = new System.Drawing.Size(262, 20);
            this.txtWww.TabIndex = 0;
            // 
            // lblGates
            // 
            this.lblGates.AutoSize = true;
            this.lblGates.Location = new System.Drawing.Point(12, 41);
            this.lblGates.Name = "lblGates";
            this.lblGates.Text = "Αριθμός πυλών";
            // 
            // numGates
            // 
            this.numGates.Location = new System.Drawing.Point(150, 38);
            this.numGates.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
            this.numGates.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numGates.Name = "numGates";
            this.numGates.Size = new System.Drawing.Size(60, 20);
            this.numGates.TabIndex = 1;
            this.numGates.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // pgPorts
            // 
            this.pgPorts.Location = new System.Drawing.Point(12, 66);
            this.pgPorts.Name = "pgPorts";
            this.pgPorts.Size = new System.Drawing.Size(400, 300);
            this.pgPorts.TabIndex = 2;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(256, 376);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(337, 376);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Άκυρο";
            // 
            // fSettings
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(424, 411);
            this.Controls.Add(this.lblWww);
            this.Controls.Add(this.txtWww);
            this.Controls.Add(this.lblGates);
            this.Controls.Add(this.numGates);
            this.Controls.Add(this.pgPorts);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "fSettings";
            this.Text = "Ρυθμίσεις";
            ((System.ComponentModel.ISupportInitialize)(this.numGates)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblWww;
        private System.Windows.Forms.TextBox txtWww;
        private System.Windows.Forms.Label lblGates;
        private System.Windows.Forms.NumericUpDown numGates;
        private System.Windows.Forms.PropertyGrid pgPorts;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
