namespace VideoClient
{
    partial class MainForm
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.PanelContent = new System.Windows.Forms.Panel();
            this.ElementHostWelcome = new System.Windows.Forms.Integration.ElementHost();
            this.welcomeUserControl1 = new VideoClient.UserControls.WelcomeUserControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.mainMenuUserControl1 = new VideoClient.UserControls.MainMenuUserControl();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.statusBarUserControl1 = new VideoClient.UserControls.StatusBarUserControl();
            this.panel1.SuspendLayout();
            this.PanelContent.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(46, 48, 52);
            this.panel1.Controls.Add(this.PanelContent);
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 30);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1139, 968);
            this.panel1.TabIndex = 0;
            // 
            // PanelContent
            // 
            this.PanelContent.BackColor = System.Drawing.Color.FromArgb(46, 48, 52);
            this.PanelContent.Controls.Add(this.ElementHostWelcome);
            this.PanelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelContent.Location = new System.Drawing.Point(0, 0);
            this.PanelContent.Margin = new System.Windows.Forms.Padding(10);
            this.PanelContent.Name = "PanelContent";
            this.PanelContent.Size = new System.Drawing.Size(1139, 968);
            this.PanelContent.TabIndex = 5;
            // 
            // ElementHostWelcome
            // 
            this.ElementHostWelcome.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ElementHostWelcome.Location = new System.Drawing.Point(0, 0);
            this.ElementHostWelcome.Margin = new System.Windows.Forms.Padding(0);
            this.ElementHostWelcome.Name = "ElementHostWelcome";
            this.ElementHostWelcome.Size = new System.Drawing.Size(1139, 968);
            this.ElementHostWelcome.TabIndex = 0;
            this.ElementHostWelcome.Text = "elementHost1";
            this.ElementHostWelcome.Child = this.welcomeUserControl1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(46, 48, 52);
            this.tableLayoutPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.elementHost2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.elementHost3, 0, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1139, 557);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // elementHost2
            // 
            this.elementHost2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost2.Location = new System.Drawing.Point(0, 0);
            this.elementHost2.Margin = new System.Windows.Forms.Padding(0);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(1139, 90);
            this.elementHost2.TabIndex = 1;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Visible = false;
            this.elementHost2.Child = this.mainMenuUserControl1;
            // 
            // elementHost3
            // 
            this.elementHost3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost3.Location = new System.Drawing.Point(0, 522);
            this.elementHost3.Margin = new System.Windows.Forms.Padding(0);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(1139, 35);
            this.elementHost3.TabIndex = 2;
            this.elementHost3.Text = "elementHost3";
            this.elementHost3.Child = this.statusBarUserControl1;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(46, 48, 52);
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(1145, 1001);
            this.Controls.Add(this.panel1);
            this.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MainForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.panel1.ResumeLayout(false);
            this.PanelContent.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private VideoClient.UserControls.MainMenuUserControl mainMenuUserControl1;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private VideoClient.UserControls.StatusBarUserControl statusBarUserControl1;
        private System.Windows.Forms.Panel PanelContent;
        private System.Windows.Forms.Integration.ElementHost ElementHostWelcome;
        private VideoClient.UserControls.WelcomeUserControl welcomeUserControl1;
    }
}
