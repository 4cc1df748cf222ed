namespace NorsaRo
{
    partial class FormMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.NamesPanel = new System.Windows.Forms.Panel();
            this.NamesOkButton = new System.Windows.Forms.Button();
            this.NamesTextBox = new System.Windows.Forms.TextBox();
            this.NamesLabel = new System.Windows.Forms.Label();
            this.CurrentKeyTimer = new System.Windows.Forms.Timer(this.components);
            this.NamesPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // NamesPanel
            // 
            this.NamesPanel.Controls.Add(this.NamesOkButton);
            this.NamesPanel.Controls.Add(this.NamesTextBox);
            this.NamesPanel.Controls.Add(this.NamesLabel);
            this.NamesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NamesPanel.Location = new System.Drawing.Point(0, 0);
            this.NamesPanel.Name = "NamesPanel";
            this.NamesPanel.Size = new System.Drawing.Size(792, 571);
            this.NamesPanel.TabIndex = 5;
            this.NamesPanel.Visible = false;
            // 
            // NamesOkButton
            // 
            this.NamesOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NamesOkButton.Location = new System.Drawing.Point(290, 472);
            this.NamesOkButton.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.NamesOkButton.Name = "NamesOkButton";
            this.NamesOkButton.Size = new System.Drawing.Size(212, 57);
            this.NamesOkButton.TabIndex = 6;
            this.NamesOkButton.Text = "OK";
            this.NamesOkButton.UseVisualStyleBackColor = true;
            this.NamesOkButton.Click += new System.EventHandler(this.NamesOkButton_Click);
            // 
            // NamesTextBox
            // 
            this.NamesTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NamesTextBox.Location = new System.Drawing.Point(28, 128);
            this.NamesTextBox.Multiline = true;
            this.NamesTextBox.Name = "NamesTextBox";
            this.NamesTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.NamesTextBox.Size = new System.Drawing.Size(736, 306);
            this.NamesTextBox.TabIndex = 1;
            this.NamesTextBox.WordWrap = false;
            // 
            // NamesLabel
            // 
            this.NamesLabel.AutoSize = true;
            this.NamesLabel.Location = new System.Drawing.Point(22, 93);
            this.NamesLabel.Name = "NamesLabel";
            this.NamesLabel.Size = new System.Drawing.Size(168, 32);
            this.NamesLabel.TabIndex = 0;
            this.NamesLabel.Text = "Uczestnicy:";
            // 
            // CurrentKeyTimer
            // 
            this.CurrentKeyTimer.Interval = 30;
            this.CurrentKeyTimer.Tick += new System.EventHandler(this.CurrentKeyTimer_Tick);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(17F, 32F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(792, 571);
            this.Controls.Add(this.NamesPanel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.Name = "FormMain";
            this.Text = "BELRIRA Quiz 2013";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormMain_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormMain_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormMain_KeyUp);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.FormMain_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormMain_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormMain_MouseUp);
            this.Resize += new System.EventHandler(this.FormMain_Resize);
            this.NamesPanel.ResumeLayout(false);
            this.NamesPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel NamesPanel;
        private System.Windows.Forms.TextBox NamesTextBox;
        private System.Windows.Forms.Label NamesLabel;
        private System.Windows.Forms.Button NamesOkButton;
        private System.Windows.Forms.Timer CurrentKeyTimer;
    }
}
