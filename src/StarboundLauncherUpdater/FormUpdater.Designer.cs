namespace StarboundLauncherUpdater
{
    partial class FormUpdater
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUpdater));
            this.progressbar = new System.Windows.Forms.ProgressBar();
            this.label_progress = new System.Windows.Forms.Label();
            this.label_tally = new System.Windows.Forms.Label();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // progressbar
            // 
            this.progressbar.Location = new System.Drawing.Point(12, 27);
            this.progressbar.Name = "progressbar";
            this.progressbar.Size = new System.Drawing.Size(252, 23);
            this.progressbar.TabIndex = 0;
            // 
            // label_progress
            // 
            this.label_progress.AutoSize = true;
            this.label_progress.Location = new System.Drawing.Point(13, 9);
            this.label_progress.Name = "label_progress";
            this.label_progress.Size = new System.Drawing.Size(51, 13);
            this.label_progress.TabIndex = 3;
            this.label_progress.Text = "Progress:";
            // 
            // label_tally
            // 
            this.label_tally.AutoSize = true;
            this.label_tally.Location = new System.Drawing.Point(13, 61);
            this.label_tally.Name = "label_tally";
            this.label_tally.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label_tally.Size = new System.Drawing.Size(75, 13);
            this.label_tally.TabIndex = 4;
            this.label_tally.Text = "3.25Mb / 4Mb";
            this.label_tally.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // button_cancel
            // 
            this.button_cancel.Location = new System.Drawing.Point(189, 56);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 5;
            this.button_cancel.Text = "Cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // FormUpdater
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(276, 88);
            this.ControlBox = false;
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.label_tally);
            this.Controls.Add(this.label_progress);
            this.Controls.Add(this.progressbar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUpdater";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Starbound Launcher Updater";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FormUpdater_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ProgressBar progressbar;
        private System.Windows.Forms.Label label_progress;
        private System.Windows.Forms.Label label_tally;
        private System.Windows.Forms.Button button_cancel;
    }
}
