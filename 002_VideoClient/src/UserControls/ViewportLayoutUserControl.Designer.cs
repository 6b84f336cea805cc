namespace VideoClient.UserControls
{
    partial class ViewportLayoutUserControl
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
        this.TableLayoutPanelViewportList = new System.Windows.Forms.TableLayoutPanel();
        this.viewportUserControl5 = new VideoClient.UserControls.Viewport.ViewportUserControl();
        this.viewportUserControl9 = new VideoClient.UserControls.Viewport.ViewportUserControl();
        this.viewportUserControl8 = new VideoClient.UserControls.Viewport.ViewportUserControl();
        this.viewportUserControl7 = new VideoClient.UserControls.Viewport.ViewportUserControl();
        this.viewportUserControl6 = new VideoClient.UserControls.Viewport.ViewportUserControl();
        this.viewportUserControl1 = new VideoClient.UserControls.Viewport.ViewportUserControl();
        this.viewportUserControl2 = new VideoClient.UserControls.Viewport.ViewportUserControl();
        this.viewportUserControl3 = new VideoClient.UserControls.Viewport.ViewportUserControl();
        this.viewportUserControl4 = new VideoClient.UserControls.Viewport.ViewportUserControl();
        this.TableLayoutPanelViewportList.SuspendLayout();
        this.SuspendLayout();
        // 
        // TableLayoutPanelViewportList
        // 
        this.TableLayoutPanelViewportList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(34)))), ((int)(((byte)(38)))));
        this.TableLayoutPanelViewportList.ColumnCount = 3;
        this.TableLayoutPanelViewportList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
        this.TableLayoutPanelViewportList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
        this.TableLayoutPanelViewportList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
        this.TableLayoutPanelViewportList.Controls.Add(this.viewportUserControl5, 1, 1);
        this.TableLayoutPanelViewportList.Controls.Add(this.viewportUserControl9, 2, 2);
        this.TableLayoutPanelViewportList.Controls.Add(this.viewportUserControl8, 1, 2);
        this.TableLayoutPanelViewportList.Controls.Add(this.viewportUserControl7, 0, 2);
        this.TableLayoutPanelViewportList.Controls.Add(this.viewportUserControl6, 2, 1);
        this.TableLayoutPanelViewportList.Controls.Add(this.viewportUserControl1, 0, 0);
        this.TableLayoutPanelViewportList.Controls.Add(this.viewportUserControl2, 1, 0);
        this.TableLayoutPanelViewportList.Controls.Add(this.viewportUserControl3, 2, 0);
        this.TableLayoutPanelViewportList.Controls.Add(this.viewportUserControl4, 0, 1);
        this.TableLayoutPanelViewportList.Dock = System.Windows.Forms.DockStyle.Fill;
        this.TableLayoutPanelViewportList.Location = new System.Drawing.Point(0, 0);
        this.TableLayoutPanelViewportList.Margin = new System.Windows.Forms.Padding(0);
        this.TableLayoutPanelViewportList.Name = "TableLayoutPanelViewportList";
        this.TableLayoutPanelViewportList.RowCount = 3;
        this.TableLayoutPanelViewportList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
        this.TableLayoutPanelViewportList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
        this.TableLayoutPanelViewportList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
        this.TableLayoutPanelViewportList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.TableLayoutPanelViewportList.Size = new System.Drawing.Size(884, 519);
        this.TableLayoutPanelViewportList.TabIndex = 2;
        // 
        // viewportUserControl5
        // 
        this.viewportUserControl5.AllowDrop = true;
        this.viewportUserControl5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(82)))), ((int)(((byte)(86)))));
        this.viewportUserControl5.Dock = System.Windows.Forms.DockStyle.Fill;
        this.viewportUserControl5.IsSelected = false;
        this.viewportUserControl5.IsVisible = false;
        this.viewportUserControl5.Location = new System.Drawing.Point(297, 176);
        this.viewportUserControl5.Margin = new System.Windows.Forms.Padding(3, 3, 3, 4);
        this.viewportUserControl5.Name = "viewportUserControl5";
        this.viewportUserControl5.Padding = new System.Windows.Forms.Padding(1);
        this.viewportUserControl5.Size = new System.Drawing.Size(288, 166);
        this.viewportUserControl5.Status = VideoClient.UserControls.Viewport.ViewportStatusEnum.Closed;
        this.viewportUserControl5.TabIndex = 9;
        // 
        // viewportUserControl9
        // 
        this.viewportUserControl9.AllowDrop = true;
        this.viewportUserControl9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(82)))), ((int)(((byte)(86)))));
        this.viewportUserControl9.Dock = System.Windows.Forms.DockStyle.Fill;
        this.viewportUserControl9.IsSelected = false;
        this.viewportUserControl9.IsVisible = false;
        this.viewportUserControl9.Location = new System.Drawing.Point(591, 349);
        this.viewportUserControl9.Margin = new System.Windows.Forms.Padding(3, 3, 6, 6);
        this.viewportUserControl9.Name = "viewportUserControl9";
        this.viewportUserControl9.Padding = new System.Windows.Forms.Padding(1);
        this.viewportUserControl9.Size = new System.Drawing.Size(287, 164);
        this.viewportUserControl9.Status = VideoClient.UserControls.Viewport.ViewportStatusEnum.Closed;
        this.viewportUserControl9.TabIndex = 8;
        // 
        // viewportUserControl8
        // 
        this.viewportUserControl8.AllowDrop = true;
        this.viewportUserControl8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(82)))), ((int)(((byte)(86)))));
        this.viewportUserControl8.Dock = System.Windows.Forms.DockStyle.Fill;
        this.viewportUserControl8.IsSelected = false;
        this.viewportUserControl8.IsVisible = false;
        this.viewportUserControl8.Location = new System.Drawing.Point(297, 349);
        this.viewportUserControl8.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
        this.viewportUserControl8.Name = "viewportUserControl8";
        this.viewportUserControl8.Padding = new System.Windows.Forms.Padding(1);
        this.viewportUserControl8.Size = new System.Drawing.Size(288, 164);
        this.viewportUserControl8.Status = VideoClient.UserControls.Viewport.ViewportStatusEnum.Closed;
        this.viewportUserControl8.TabIndex = 7;
        // 
        // viewportUserControl7
        // 
        this.viewportUserControl7.AllowDrop = true;
        this.viewportUserControl7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(82)))), ((int)(((byte)(86)))));
        this.viewportUserControl7.Dock = System.Windows.Forms.DockStyle.Fill;
        this.viewportUserControl7.IsSelected = false;
        this.viewportUserControl7.IsVisible = false;
        this.viewportUserControl7.Location = new System.Drawing.Point(6, 349);
        this.viewportUserControl7.Margin = new System.Windows.Forms.Padding(6, 3, 3, 6);
        this.viewportUserControl7.Name = "viewportUserControl7";
        this.viewportUserControl7.Padding = new System.Windows.Forms.Padding(1);
        this.viewportUserControl7.Size = new System.Drawing.Size(285, 164);
        this.viewportUserControl7.Status = VideoClient.UserControls.Viewport.ViewportStatusEnum.Closed;
        this.viewportUserControl7.TabIndex = 6;
        // 
        // viewportUserControl6
        // 
        this.viewportUserControl6.AllowDrop = true;
        this.viewportUserControl6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(82)))), ((int)(((byte)(86)))));
        this.viewportUserControl6.Dock = System.Windows.Forms.DockStyle.Fill;
        this.viewportUserControl6.IsSelected = false;
        this.viewportUserControl6.IsVisible = false;
        this.viewportUserControl6.Location = new System.Drawing.Point(591, 176);
        this.viewportUserControl6.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
        this.viewportUserControl6.Name = "viewportUserControl6";
        this.viewportUserControl6.Padding = new System.Windows.Forms.Padding(1);
        this.viewportUserControl6.Size = new System.Drawing.Size(287, 167);
        this.viewportUserControl6.Status = VideoClient.UserControls.Viewport.ViewportStatusEnum.Closed;
        this.viewportUserControl6.TabIndex = 5;
        // 
        // viewportUserControl1
        // 
        this.viewportUserControl1.AllowDrop = true;
        this.viewportUserControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(82)))), ((int)(((byte)(86)))));
        this.viewportUserControl1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.viewportUserControl1.IsSelected = false;
        this.viewportUserControl1.IsVisible = false;
        this.viewportUserControl1.Location = new System.Drawing.Point(6, 6);
        this.viewportUserControl1.Margin = new System.Windows.Forms.Padding(6, 6, 3, 3);
        this.viewportUserControl1.Name = "viewportUserControl1";
        this.viewportUserControl1.Padding = new System.Windows.Forms.Padding(1);
        this.viewportUserControl1.Size = new System.Drawing.Size(285, 164);
        this.viewportUserControl1.Status = VideoClient.UserControls.Viewport.ViewportStatusEnum.Closed;
        this.viewportUserControl1.TabIndex = 0;
        // 
        // viewportUserControl2
        // 
        this.viewportUserControl2.AllowDrop = true;
        this.viewportUserControl2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(82)))), ((int)(((byte)(86)))));
        this.viewportUserControl2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.viewportUserControl2.IsSelected = false;
        this.viewportUserControl2.IsVisible = false;
        this.viewportUserControl2.Location = new System.Drawing.Point(297, 6);
        this.viewportUserControl2.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
        this.viewportUserControl2.Name = "viewportUserControl2";
        this.viewportUserControl2.Padding = new System.Windows.Forms.Padding(1);
        this.viewportUserControl2.Size = new System.Drawing.Size(288, 164);
        this.viewportUserControl2.Status = VideoClient.UserControls.Viewport.ViewportStatusEnum.Closed;
        this.viewportUserControl2.TabIndex = 1;
        // 
        // viewportUserControl3
        // 
        this.viewportUserControl3.AllowDrop = true;
        this.viewportUserControl3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(82)))), ((int)(((byte)(86)))));
        this.viewportUserControl3.Dock = System.Windows.Forms.DockStyle.Fill;
        this.viewportUserControl3.IsSelected = false;
        this.viewportUserControl3.IsVisible = false;
        this.viewportUserControl3.Location = new System.Drawing.Point(591, 6);
        this.viewportUserControl3.Margin = new System.Windows.Forms.Padding(3, 6, 6, 3);
        this.viewportUserControl3.Name = "viewportUserControl3";
        this.viewportUserControl3.Padding = new System.Windows.Forms.Padding(1);
        this.viewportUserControl3.Size = new System.Drawing.Size(287, 164);
        this.viewportUserControl3.Status = VideoClient.UserControls.Viewport.ViewportStatusEnum.Closed;
        this.viewportUserControl3.TabIndex = 2;
        // 
        // viewportUserControl4
        // 
        this.viewportUserControl4.AllowDrop = true;
        this.viewportUserControl4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(82)))), ((int)(((byte)(86)))));
        this.viewportUserControl4.Dock = System.Windows.Forms.DockStyle.Fill;
        this.viewportUserControl4.IsSelected = false;
        this.viewportUserControl4.IsVisible = false;
        this.viewportUserControl4.Location = new System.Drawing.Point(6, 176);
        this.viewportUserControl4.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
        this.viewportUserControl4.Name = "viewportUserControl4";
        this.viewportUserControl4.Padding = new System.Windows.Forms.Padding(1);
        this.viewportUserControl4.Size = new System.Drawing.Size(285, 167);
        this.viewportUserControl4.Status = VideoClient.UserControls.Viewport.ViewportStatusEnum.Closed;
        this.viewportUserControl4.TabIndex = 3;
        // 
        // ViewportLayoutUserControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(48)))), ((int)(((byte)(52)))));
        this.Controls.Add(this.TableLayoutPanelViewportList);
        this.Name = "ViewportLayoutUserControl";
        this.Size = new System.Drawing.Size(884, 519);
        this.TableLayoutPanelViewportList.ResumeLayout(false);
        this.ResumeLayout(false);
        }

        private VideoClient.UserControls.Viewport.ViewportUserControl viewportUserControl1;
        private VideoClient.UserControls.Viewport.ViewportUserControl viewportUserControl2;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanelViewportList;
        private VideoClient.UserControls.Viewport.ViewportUserControl viewportUserControl4;
        private VideoClient.UserControls.Viewport.ViewportUserControl viewportUserControl9;
        private VideoClient.UserControls.Viewport.ViewportUserControl viewportUserControl8;
        private VideoClient.UserControls.Viewport.ViewportUserControl viewportUserControl7;
        private VideoClient.UserControls.Viewport.ViewportUserControl viewportUserControl6;
        private VideoClient.UserControls.Viewport.ViewportUserControl viewportUserControl3;
        private VideoClient.UserControls.Viewport.ViewportUserControl viewportUserControl5;
        #endregion

    }
}
