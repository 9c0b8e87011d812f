namespace InsightDataMigrationTool
{
    partial class MainForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonStartMigration = new System.Windows.Forms.Button();
            this.groupBoxMigrationLog = new System.Windows.Forms.GroupBox();
            this.listBoxLog = new System.Windows.Forms.ListBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.groupBoxMigrationLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Teal;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(105, 450);
            this.panel1.TabIndex = 2;
            // 
            // buttonStartMigration
            // 
            this.buttonStartMigration.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonStartMigration.Location = new System.Drawing.Point(128, 61);
            this.buttonStartMigration.Name = "buttonStartMigration";
            this.buttonStartMigration.Size = new System.Drawing.Size(246, 58);
            this.buttonStartMigration.TabIndex = 6;
            this.buttonStartMigration.Text = "Start Data Migration";
            this.buttonStartMigration.UseVisualStyleBackColor = true;
            this.buttonStartMigration.Click += new System.EventHandler(this.buttonStartMigration_Click);
            // 
            // groupBoxMigrationLog
            // 
            this.groupBoxMigrationLog.Controls.Add(this.listBoxLog);
            this.groupBoxMigrationLog.Location = new System.Drawing.Point(125, 125);
            this.groupBoxMigrationLog.Name = "groupBoxMigrationLog";
            this.groupBoxMigrationLog.Size = new System.Drawing.Size(663, 304);
            this.groupBoxMigrationLog.TabIndex = 7;
            this.groupBoxMigrationLog.TabStop = false;
            this.groupBoxMigrationLog.Text = "Migration Log";
            // 
            // listBoxLog
            // 
            this.listBoxLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listBoxLog.FormattingEnabled = true;
            this.listBoxLog.ItemHeight = 15;
            this.listBoxLog.Location = new System.Drawing.Point(3, 16);
            this.listBoxLog.Name = "listBoxLog";
            this.listBoxLog.Size = new System.Drawing.Size(657, 285);
            this.listBoxLog.TabIndex = 0;
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDescription.Location = new System.Drawing.Point(125, 21);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(76, 16);
            this.labelDescription.TabIndex = 8;
            this.labelDescription.Text = "Description";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(799, 436);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.groupBoxMigrationLog);
            this.Controls.Add(this.buttonStartMigration);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.Text = "Insight Data Migration Tool";
            this.groupBoxMigrationLog.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonStartMigration;
        private System.Windows.Forms.GroupBox groupBoxMigrationLog;
        private System.Windows.Forms.ListBox listBoxLog;
        private System.Windows.Forms.Label labelDescription;
    }
}
