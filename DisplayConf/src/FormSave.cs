using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Solvimex.Display;
using Solvimex.Display.Type;

namespace DisplayConf
{
	/// <summary>
	/// デュアルディスプレイ設定保存ダイアログ: 現在の表示を、名前を付けて記録する
	/// </summary>
	public partial class FormSave : Form
	{
		private DisplayManager displayManger;
		private DisplayItem currentItem;

		public FormSave()
		{
			InitializeComponent();
			this.Text = DisplayConf.Properties.Resources.ResourceManager.GetString("CAPTION_SAVECONF");
			labelDesc.Text = DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_SAVE_DESC");
			label2.Text = DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_PROFILE_NAME");
			listView1.Columns[0].Text = DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_CONNECTOR");

			displayManger = new DisplayManager();
			currentItem = displayManger.GetCurrentDisplay();
			labelMode.Text = currentItem.TopologyName;
			List<string> connectors = new List<string>();
			foreach (DisplayPathInfo displayPathInfo in currentItem) {
				connectors.Add(displayPathInfo.OutputConnectorName);
				listView1.Items.Add(displayPathInfo.OutputConnectorName);
			}
			// The name is made as the switch dialog makes it; a mode without a template leaves it empty.
			textBox1.Text = FormDispConf.ProfileName(currentItem.TopologyId, connectors) ?? string.Empty;

			//---------------------------------
			// Set foreground window
			Program.FormActivate(this, this.Handle);
		}

		/// <summary>
		/// Records the current arrangement under the name; it is not applied again.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			currentItem.Name = textBox1.Text;
			displayManger.RecordDisplayState(currentItem, DisplaySaveFlag.DisplaySaveFlagRecord);
			Close();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}
