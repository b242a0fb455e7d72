namespace DisplayConf
{
	partial class FormDispConf
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ComboBox comboBoxTopology;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeaderConnector;
		private System.Windows.Forms.ColumnHeader columnHeaderNumber;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelHeader;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private DisplayConf.CustomDrawButton buttonCancel;
		private DisplayConf.CustomDrawButton buttonOK;
		private System.Windows.Forms.Button buttonParser;
		private System.Windows.Forms.PictureBox pictureBoxIcon;
		private System.Windows.Forms.Label labelDesc;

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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDispConf));
			this.comboBoxTopology = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeaderConnector = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderNumber = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.flowLayoutPanelHeader = new System.Windows.Forms.FlowLayoutPanel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.buttonCancel = new DisplayConf.CustomDrawButton();
			this.buttonOK = new DisplayConf.CustomDrawButton();
			this.buttonParser = new System.Windows.Forms.Button();
			this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
			this.labelDesc = new System.Windows.Forms.Label();
			this.flowLayoutPanelHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// comboBoxTopology
			// 
			this.comboBoxTopology.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTopology.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxTopology, "comboBoxTopology");
			this.comboBoxTopology.Name = "comboBoxTopology";
			this.comboBoxTopology.SelectedIndexChanged += new System.EventHandler(this.comboBoxTopology_SelectedIndexChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// listView1
			// 
			this.listView1.CheckBoxes = true;
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderConnector,
            this.columnHeaderNumber});
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.HideSelection = false;
			resources.ApplyResources(this.listView1, "listView1");
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.SmallImageList = this.imageList1;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView1_ItemCheck);
			this.listView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView1_ItemChecked);
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			// 
			// columnHeaderConnector
			// 
			resources.ApplyResources(this.columnHeaderConnector, "columnHeaderConnector");
			// 
			// columnHeaderNumber
			// 
			resources.ApplyResources(this.columnHeaderNumber, "columnHeaderNumber");
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "internal.png");
			this.imageList1.Images.SetKeyName(1, "rgb.png");
			this.imageList1.Images.SetKeyName(2, "displayport.png");
			this.imageList1.Images.SetKeyName(3, "hdmi.png");
			this.imageList1.Images.SetKeyName(4, "dvi.png");
			// 
			// checkBox1
			// 
			this.checkBox1.Checked = true;
			this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.checkBox1, "checkBox1");
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			// 
			// toolTip1
			// 
			this.toolTip1.Active = false;
			this.toolTip1.AutoPopDelay = 5000;
			this.toolTip1.InitialDelay = 0;
			this.toolTip1.ReshowDelay = 100;
			this.toolTip1.UseFading = false;
			// 
			// flowLayoutPanelHeader
			// 
			this.flowLayoutPanelHeader.BackgroundImage = global::DisplayConf.Properties.Resources.bland_a;
			resources.ApplyResources(this.flowLayoutPanelHeader, "flowLayoutPanelHeader");
			this.flowLayoutPanelHeader.Controls.Add(this.pictureBox1);
			this.flowLayoutPanelHeader.Name = "flowLayoutPanelHeader";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackgroundImage = global::DisplayConf.Properties.Resources.bland_b;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.BackgroundImage = global::DisplayConf.Properties.Resources.bt_normal_back;
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Controls.Add(this.buttonCancel);
			this.flowLayoutPanel1.Controls.Add(this.buttonOK);
			this.flowLayoutPanel1.Controls.Add(this.buttonParser);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.DownImage = global::DisplayConf.Properties.Resources.bt_down_center;
			this.buttonCancel.FocusImage = global::DisplayConf.Properties.Resources.bt_over_center;
			this.buttonCancel.ForeColor = System.Drawing.Color.Black;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.NormalImage = global::DisplayConf.Properties.Resources.bt_normal_center;
			this.buttonCancel.UseVisualStyleBackColor = false;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.BackgroundImage = global::DisplayConf.Properties.Resources.bt_normal_parser_r;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DownImage = global::DisplayConf.Properties.Resources.bt_down_center;
			this.buttonOK.FocusImage = global::DisplayConf.Properties.Resources.bt_over_center;
			this.buttonOK.ForeColor = System.Drawing.Color.Black;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.NormalImage = global::DisplayConf.Properties.Resources.bt_normal_center;
			this.buttonOK.UseVisualStyleBackColor = false;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click_1);
			// 
			// buttonParser
			// 
			resources.ApplyResources(this.buttonParser, "buttonParser");
			this.buttonParser.BackColor = System.Drawing.Color.Transparent;
			this.buttonParser.BackgroundImage = global::DisplayConf.Properties.Resources.bt_normal_parser_r;
			this.buttonParser.FlatAppearance.BorderSize = 0;
			this.buttonParser.Name = "buttonParser";
			this.buttonParser.UseVisualStyleBackColor = false;
			// 
			// pictureBoxIcon
			// 
			this.pictureBoxIcon.BackgroundImage = global::DisplayConf.Properties.Resources.external_config;
			resources.ApplyResources(this.pictureBoxIcon, "pictureBoxIcon");
			this.pictureBoxIcon.Name = "pictureBoxIcon";
			this.pictureBoxIcon.TabStop = false;
			// 
			// labelDesc
			// 
			resources.ApplyResources(this.labelDesc, "labelDesc");
			this.labelDesc.Name = "labelDesc";
			// 
			// FormDispConf
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.labelDesc);
			this.Controls.Add(this.pictureBoxIcon);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.flowLayoutPanelHeader);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxTopology);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormDispConf";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.flowLayoutPanelHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
