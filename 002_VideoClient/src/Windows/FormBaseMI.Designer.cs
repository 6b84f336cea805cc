namespace VideoClient.Windows
{
    partial class FormBaseMI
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
            this.SuspendLayout();
            // 
            // FormBaseMI
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(227, 227, 229);
            this.ClientSize = new System.Drawing.Size(977, 654);
            this.Name = "FormBaseMI";
            this.Text = "小白监控平台";
            this.ResumeLayout(false);
        }
    }
}
