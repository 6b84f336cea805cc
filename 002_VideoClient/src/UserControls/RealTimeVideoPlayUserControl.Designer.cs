namespace VideoClient.UserControls
{
    partial class RealTimeVideoPlayUserControl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.tlpCameraVideoList = new System.Windows.Forms.TableLayoutPanel();
            this.ehCameraImageList = new System.Windows.Forms.Integration.ElementHost();
            this.panelPlaySetMode = new System.Windows.Forms.Panel();
            this.tlpCameraVideoList.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpCameraVideoList
            // 
            this.tlpCameraVideoList.ColumnCount = 1;
            this.tlpCameraVideoList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpCameraVideoList.Controls.Add(this.ehCameraImageList, 0, 1);
            this.tlpCameraVideoList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpCameraVideoList.Location = new System.Drawing.Point(0, 58);
            this.tlpCameraVideoList.Name = "tlpCameraVideoList";
            this.tlpCameraVideoList.RowCount = 2;
            this.tlpCameraVideoList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpCameraVideoList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 115F));
            this.tlpCameraVideoList.Size = new System.Drawing.Size(1163, 637);
            this.tlpCameraVideoList.TabIndex = 0;
            // 
            // ehCameraImageList
            // 
            this.ehCameraImageList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehCameraImageList.Location = new System.Drawing.Point(3, 525);
            this.ehCameraImageList.Name = "ehCameraImageList";
            this.ehCameraImageList.Size = new System.Drawing.Size(1157, 109);
            this.ehCameraImageList.TabIndex = 0;
            this.ehCameraImageList.Text = "elementHost1";
            this.ehCameraImageList.Child = null;
            // 
            // panelPlaySetMode
            // 
            this.panelPlaySetMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelPlaySetMode.Location = new System.Drawing.Point(0, 0);
            this.panelPlaySetMode.Name = "panelPlaySetMode";
            this.panelPlaySetMode.Size = new System.Drawing.Size(1163, 58);
            this.panelPlaySetMode.TabIndex = 1;
            // 
            // RealTimeVideoPlayUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(48)))), ((int)(((byte)(52)))));
            this.Controls.Add(this.tlpCameraVideoList);
            this.Controls.Add(this.panelPlaySetMode);
            this.Name = "RealTimeVideoPlayUserControl";
            this.Size = new System.Drawing.Size(1163, 695);
            this.tlpCameraVideoList.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpCameraVideoList;
        private System.Windows.Forms.Integration.ElementHost ehCameraImageList;
        private System.Windows.Forms.Panel panelPlaySetMode;
    }
}
