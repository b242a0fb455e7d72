namespace DisplayConf
{
	partial class FormSave
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelHeader;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label labelDesc;
		private System.Windows.Forms.Label labelMode;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeaderConnector;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private DisplayConf.CustomDrawButton buttonCancel;
		private DisplayConf.CustomDrawButton buttonOK;
		private System.Windows.Forms.Button buttonParser;

		/// <summary>
		/// 使用中のすべてのリソースをクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.flowLayoutPanelHeader = new System.Windows.Forms.FlowLayoutPanel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelDesc = new System.Windows.Forms.Label();
			this.labelMode = new System.Windows.Forms.Label();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeaderConnector = new System.Windows.Forms.ColumnHeader();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.buttonCancel = new DisplayConf.CustomDrawButton();
			this.buttonOK = new DisplayConf.CustomDrawButton();
			this.buttonParser = new System.Windows.Forms.Button();
			this.flowLayoutPanelHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// flowLayoutPanelHeader
			// 
			this.flowLayoutPanelHeader.BackgroundImage = global::DisplayConf.Properties.Resources.bland_a;
			this.flowLayoutPanelHeader.Controls.Add(this.pictureBox1);
			this.flowLayoutPanelHeader.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanelHeader.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanelHeader.Name = "flowLayoutPanelHeader";
			this.flowLayoutPanelHeader.Size = new System.Drawing.Size(360, 56);
			this.flowLayoutPanelHeader.TabIndex = 10;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackgroundImage = global::DisplayConf.Properties.Resources.bland_b;
			this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(300, 56);
			this.pictureBox1.TabStop = false;
			// 
			// labelDesc
			// 
			this.labelDesc.Location = new System.Drawing.Point(12, 66);
			this.labelDesc.Name = "labelDesc";
			this.labelDesc.Size = new System.Drawing.Size(336, 32);
			// 
			// labelMode
			// 
			this.labelMode.AutoSize = true;
			this.labelMode.Location = new System.Drawing.Point(12, 102);
			this.labelMode.Name = "labelMode";
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderConnector});
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(12, 122);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(336, 96);
			this.listView1.TabIndex = 0;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderConnector
			// 
			this.columnHeaderConnector.Width = 310;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 231);
			this.label2.Name = "label2";
			this.label2.TabIndex = 1;
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(72, 228);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(276, 20);
			this.textBox1.TabIndex = 2;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.BackgroundImage = global::DisplayConf.Properties.Resources.bt_normal_back;
			this.flowLayoutPanel1.Controls.Add(this.buttonCancel);
			this.flowLayoutPanel1.Controls.Add(this.buttonOK);
			this.flowLayoutPanel1.Controls.Add(this.buttonParser);
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 260);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 8, 8, 0);
			this.flowLayoutPanel1.Size = new System.Drawing.Size(360, 40);
			this.flowLayoutPanel1.TabIndex = 3;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.DownImage = global::DisplayConf.Properties.Resources.bt_down_center;
			this.buttonCancel.FocusImage = global::DisplayConf.Properties.Resources.bt_over_center;
			this.buttonCancel.ForeColor = System.Drawing.Color.Black;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.NormalImage = global::DisplayConf.Properties.Resources.bt_normal_center;
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = false;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.BackgroundImage = global::DisplayConf.Properties.Resources.bt_normal_parser_r;
			this.buttonOK.DownImage = global::DisplayConf.Properties.Resources.bt_down_center;
			this.buttonOK.FocusImage = global::DisplayConf.Properties.Resources.bt_over_center;
			this.buttonOK.ForeColor = System.Drawing.Color.Black;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.NormalImage = global::DisplayConf.Properties.Resources.bt_normal_center;
			this.buttonOK.Size = new System.Drawing.Size(80, 24);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = false;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonParser
			// 
			this.buttonParser.BackColor = System.Drawing.Color.Transparent;
			this.buttonParser.BackgroundImage = global::DisplayConf.Properties.Resources.bt_normal_parser_r;
			this.buttonParser.FlatAppearance.BorderSize = 0;
			this.buttonParser.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonParser.Name = "buttonParser";
			this.buttonParser.Size = new System.Drawing.Size(8, 24);
			this.buttonParser.TabIndex = 2;
			this.buttonParser.UseVisualStyleBackColor = false;
			// 
			// FormSave
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(360, 300);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.labelMode);
			this.Controls.Add(this.labelDesc);
			this.Controls.Add(this.flowLayoutPanelHeader);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSave";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.flowLayoutPanelHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
