namespace VideoClient.UserControls.Viewport
{
    partial class ViewportUserControl
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewportUserControl));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.PanelTitle = new System.Windows.Forms.Panel();
            this.PanelFiller = new MyPanel();
            this.LabelErrorMessage = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.PanelFiller.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.PanelFiller, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.PanelTitle, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(756, 507);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // PanelTitle
            // 
            this.PanelTitle.AllowDrop = true;
            this.PanelTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelTitle.Location = new System.Drawing.Point(0, 0);
            this.PanelTitle.Margin = new System.Windows.Forms.Padding(0);
            this.PanelTitle.Name = "PanelTitle";
            this.PanelTitle.Size = new System.Drawing.Size(756, 30);
            this.PanelTitle.TabIndex = 1;
            // 
            // PanelFiller
            // 
            this.PanelFiller.AllowDrop = true;
            this.PanelFiller.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("PanelFiller.BackgroundImage")));
            this.PanelFiller.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.PanelFiller.Controls.Add(this.LabelErrorMessage);
            this.PanelFiller.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelFiller.Location = new System.Drawing.Point(0, 30);
            this.PanelFiller.Margin = new System.Windows.Forms.Padding(0);
            this.PanelFiller.Name = "PanelFiller";
            this.PanelFiller.Size = new System.Drawing.Size(756, 477);
            this.PanelFiller.TabIndex = 0;
            // 
            // LabelErrorMessage
            // 
            this.LabelErrorMessage.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.LabelErrorMessage.AutoSize = true;
            this.LabelErrorMessage.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LabelErrorMessage.ForeColor = System.Drawing.Color.Red;
            this.LabelErrorMessage.Location = new System.Drawing.Point(335, 449);
            this.LabelErrorMessage.Name = "LabelErrorMessage";
            this.LabelErrorMessage.Size = new System.Drawing.Size(0, 12);
            this.LabelErrorMessage.TabIndex = 0;
            // 
            // ViewportUserControl
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(82)))), ((int)(((byte)(86)))));
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ViewportUserControl";
            this.Size = new System.Drawing.Size(756, 507);
            this.Resize += new System.EventHandler(this.ViewportUserControl_Resize);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.PanelFiller.ResumeLayout(false);
            this.PanelFiller.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private MyPanel PanelFiller;
        private System.Windows.Forms.Panel PanelTitle;
        private System.Windows.Forms.Label LabelErrorMessage;
    }
}
