/*
 * Lets the user choose a display mode (external only, clone or extend) and an ordered set of
 * output connectors, then applies that choice through DisplayManager. The constructor fills the
 * mode combo box, reads how many connectors extend mode can use, and runs the combo handler. That
 * handler rebuilds the connector list, the profile name and the description. The two check
 * handlers cap the number of checked rows per mode and keep ConnectorItemOrder in check order. OK
 * turns that order into a DisplayItem, applies it and broadcasts a refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Solvimex.Display;
using Solvimex.Display.Type;
using System.Threading;
using System.Text;
using System.Drawing;

namespace DisplayConf
{
	public partial class FormDispConf : Form
	{
		/// <summary>
		/// Row indices of the checked list items, in the order they were checked. This order sets
		/// the shown numbers, the profile name and the source IDs used on OK. It must be cleared
		/// whenever the rows are rebuilt.
		/// </summary>
		private List<int> ConnectorItemOrder = new List<int>();
		/// <summary>
		/// Starts at 2 and is replaced in the constructor by the usable connector count for extend
		/// mode. It caps checks in extend mode and picks the description and icon.
		/// </summary>
		private int MaxMultiMonitor = 2;

		/// <summary>
		/// Values line up with the imageList1 key positions 0 to 4 (internal.png through dvi.png),
		/// so casting to int gives the ImageIndex.
		/// </summary>
		private enum ImageDisplayItem
		{
			Internal = 0,
			RGB,
			DisplayPort,
			HDMI,
			DVI,
		}

		private DisplayManager displayManger;
		/// <summary>
		/// Set by RefreshList when any available path's connector name starts with "LCD", even if
		/// external mode then skips that row. It chooses between the two icon variants.
		/// </summary>
		private bool IsIncludedLCD;
		/// <summary>
		/// Built lazily from the first item's font and reused for the number cell of every later
		/// row.
		/// </summary>
		private Font boldFont;

		/// <summary>
		/// デュアルディスプレイ設定ダイアログ: 現在の表示方式で開く
		/// </summary>
		public FormDispConf() : this(new DisplayManager().GetCurrentDisplay().TopologyId)
		{
		}

		/// <summary>
		/// Combo items are added in the order external, clone, extend, and the switch below relies
		/// on that to map a topology to indices 0, 1 and 2. Any other topology falls back to
		/// external.
		/// </summary>
		public FormDispConf(Solvimex.Display.Topology topology)
		{
			InitializeComponent();
            listView1.Columns[0].Text = DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_CONNECTOR");
            comboBoxTopology.Items.Add(new TopologyItem(Solvimex.Display.Topology.TOPOLOGY_EXTERNAL));
            comboBoxTopology.Items.Add(new TopologyItem(Solvimex.Display.Topology.TOPOLOGY_CLONE));
            comboBoxTopology.Items.Add(new TopologyItem(Solvimex.Display.Topology.TOPOLOGY_EXTEND));

            switch (topology) {
                case Solvimex.Display.Topology.TOPOLOGY_CLONE:
                    comboBoxTopology.SelectedIndex = 1;
                    break;
                case Solvimex.Display.Topology.TOPOLOGY_EXTEND:
                    comboBoxTopology.SelectedIndex = 2;
                	break;
                default:
                    comboBoxTopology.SelectedIndex = 0;
                    break;
            }


			{
				using (Graphics graphics = listView1.CreateGraphics()) {
					// The number column is made four times the width of "1" in the list font,
					// which leaves room for the order digit.
					listView1.Columns[1].Width = (int)(graphics.MeasureString("1", listView1.Font).Width * 4.0);
				}
			}
			
			displayManger = new DisplayManager();
			
			// The limit is read before the handler runs, so the first description and check limit
			// use the real count.
			MaxMultiMonitor = displayManger.GetUsableNumOfConnectorsInExtend() ;
			comboBoxTopology_SelectedIndexChanged(comboBoxTopology, EventArgs.Empty);

            // Widens both controls so their right edges line up with the combo box.
            labelDesc.Width = comboBoxTopology.Right - labelDesc.Left;
            checkBox1.Width = comboBoxTopology.Right - checkBox1.Left;

            //---------------------------------
            // Set foreground window
            Program.FormActivate(this, this.Handle);            
        }

        private void RefreshList(Solvimex.Display.Topology topology)
		{
			// Setting SelectedIndex in the constructor fires SelectedIndexChanged before
			// displayManger exists, so this guard skips that early refresh. The constructor runs
			// the handler again once the manager is built.
			if ((null == displayManger)){
				return;
			}

			// Stored indices point at rows of the old list, so they must be dropped when the rows
			// are rebuilt, and OK waits for a new selection.
			ConnectorItemOrder.Clear();
			buttonOK.Enabled = false;

			listView1.Items.Clear();
			
			DisplayItem displayitem = displayManger.GetDisplayAllPathInfos();
			IsIncludedLCD = false;
			
			foreach (DisplayPathInfo displayPathInfo in displayitem){
				// Paths whose target is not available get no row.
				if (displayPathInfo.IsTargetAvailable){
					ImageDisplayItem ide = ImageDisplayItem.Internal;
					// LCD rows are left out in external mode. A name matching none of the prefixes
					// keeps the Internal icon.
					if (displayPathInfo.OutputConnectorName.StartsWith("LCD")){
						IsIncludedLCD = true;
						if (topology == Topology.TOPOLOGY_EXTERNAL){
							continue;
						}
						ide = ImageDisplayItem.Internal;
					}else if (displayPathInfo.OutputConnectorName.StartsWith("RGB")){
						ide = ImageDisplayItem.RGB;
					}else if (displayPathInfo.OutputConnectorName.StartsWith("DisplayPort")){
						ide = ImageDisplayItem.DisplayPort;
					}else if (displayPathInfo.OutputConnectorName.StartsWith("HDMI")){
						ide = ImageDisplayItem.HDMI;
					}else if (displayPathInfo.OutputConnectorName.StartsWith("DVI")){
						ide = ImageDisplayItem.DVI;
					}

					// The DisplayPathInfo is stored in Tag so OK can recover it from the row
					// index.
					ListViewItem item = new ListViewItem(displayPathInfo.OutputConnectorName);
					item.ImageIndex = (int)ide;
					item.UseItemStyleForSubItems = false;
					FontStyle fs = item.Font.Style | FontStyle.Bold;
					Font f = boldFont ?? (boldFont = new Font(item.Font.Name, item.Font.Size, fs));
					// A blank placeholder cell that later shows the order number. Because
					// UseItemStyleForSubItems is false, it keeps its own colours and bold font.
					item.SubItems.Add("   ", Color.Black, Color.White, f);
						
					listView1.Items.Add(item);
					listView1.Items[listView1.Items.Count - 1].Tag = displayPathInfo;
				}
			}
		}
		
		private void comboBoxTopology_SelectedIndexChanged(object sender, EventArgs e)
		{
			// RefreshList empties ConnectorItemOrder first, so GenerateProfileName then fills the
			// mode template with an empty connector string.
			Solvimex.Display.Topology topology = ((TopologyItem)comboBoxTopology.SelectedItem).topology;
			RefreshList(topology);
			GenerateProfileName();
			
            switch (topology){
				case Solvimex.Display.Topology.TOPOLOGY_EXTERNAL:
                    labelDesc.Text = DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_PLZ_SEL_SINGLE");
                    pictureBoxIcon.BackgroundImage = DisplayConf.Properties.Resources.external_config;
                    toolTip1.SetToolTip(this.listView1, DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_PLZ_SEL_SINGLE"));
                    break;
				case Solvimex.Display.Topology.TOPOLOGY_CLONE:
                    labelDesc.Text = DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_PLZ_SEL_DOUBLE");
                    pictureBoxIcon.BackgroundImage = IsIncludedLCD ? DisplayConf.Properties.Resources.clone_config : DisplayConf.Properties.Resources.clone_aa_config;
					toolTip1.SetToolTip(this.listView1, DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_PLZ_SEL_DOUBLE"));
					break;
				case Solvimex.Display.Topology.TOPOLOGY_EXTEND:
					// With at most two usable connectors the two-display text is shown. Otherwise
					// IDS_PLZ_SEL_MORE is formatted with 2 and the limit, so a limit of 4 gives
					// {0}=2 and {1}=4.
					if (MaxMultiMonitor <= 2) {
                        labelDesc.Text = DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_PLZ_SEL_DOUBLE_TIP");
                        toolTip1.SetToolTip(this.listView1, DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_PLZ_SEL_DOUBLE_TIP"));
                        pictureBoxIcon.BackgroundImage = IsIncludedLCD ? DisplayConf.Properties.Resources.extend2_config : DisplayConf.Properties.Resources.extend2_aa_config;
                    } else {
						String desc;
						desc = string.Format(DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_PLZ_SEL_MORE"), 2, MaxMultiMonitor);
						labelDesc.Text = desc;
						toolTip1.SetToolTip(this.listView1, desc);
                        pictureBoxIcon.BackgroundImage = IsIncludedLCD ? DisplayConf.Properties.Resources.extend3_config : DisplayConf.Properties.Resources.extend3_aa_config;
					}
                    break;
				default:
					break;
			}

		}

		/// <summary>
		/// ItemCheck runs before the state changes, so the count leaves out the row being checked.
		/// In clone mode (limit 2) with two rows already checked, count is 2, which is &gt;= 2, so
		/// the new check is reverted. The tooltip is switched on to show the hint and is switched
		/// off again by ItemChecked.
		/// </summary>
		private void listView1_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			Solvimex.Display.Topology topology = ((TopologyItem)comboBoxTopology.SelectedItem).topology;
			if (e.NewValue ==  CheckState.Checked) {
				int nLimit = 2;
				switch (topology) {
					case Solvimex.Display.Topology.TOPOLOGY_EXTERNAL:
						nLimit = 1;
						break;
					case Solvimex.Display.Topology.TOPOLOGY_CLONE:
						nLimit = 2;
						break;
					case Solvimex.Display.Topology.TOPOLOGY_EXTEND:
						nLimit = MaxMultiMonitor;
						break;
					default:
						break;
				}
				int count = 0;
				foreach (ListViewItem item in listView1.Items) {
					if (item.Checked) {
						count++;
					}
				}
				if (count >= nLimit) {
					/* reject */
					e.NewValue = CheckState.Unchecked;
					toolTip1.Active = true;
				}
			}
		}


		/// <summary>
		/// Runs after the check state has changed and keeps ConnectorItemOrder in step with it.
		/// </summary>
		private void listView1_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			Solvimex.Display.Topology topology = ((TopologyItem)comboBoxTopology.SelectedItem).topology;
			if (toolTip1.Active) {
				toolTip1.Active = false;
			}
			// Unchecking removes the index and blanks its number cell. Checking appends the index
			// at the end, so the order follows check order.
			if (ConnectorItemOrder.Contains(e.Item.Index) && !e.Item.Checked) {
				ConnectorItemOrder.Remove(e.Item.Index);
				e.Item.SubItems[1].Text = string.Empty;
				e.Item.SubItems[1].BackColor = Color.White;
			}
			if (!ConnectorItemOrder.Contains(e.Item.Index) && e.Item.Checked) {
				ConnectorItemOrder.Add(e.Item.Index);
			}
			// Only extend mode counts up. In other modes every checked row shows "1". For example,
			// in extend mode checking row 2 then row 0 shows 2→"1" and 0→"2". Unchecking row 2
			// then renumbers row 0 as "1".
			int numCo = 1;
			foreach (int index in ConnectorItemOrder) {
				listView1.Items[index].SubItems[1].Text = numCo.ToString();
				listView1.Items[index].SubItems[1].BackColor = Color.LightBlue;
				if (topology == Solvimex.Display.Topology.TOPOLOGY_EXTEND) {
					numCo++;
				}
			}
			GenerateProfileName();
			// OK is enabled only for exactly one row in external mode, exactly two in clone mode,
			// or from 2 up to MaxMultiMonitor in extend mode.
			switch (topology) {
				case Solvimex.Display.Topology.TOPOLOGY_EXTERNAL:
					if (ConnectorItemOrder.Count == 1) {
						this.buttonOK.Enabled = true;
					} else {
						this.buttonOK.Enabled = false;
					}
					break;
				case Solvimex.Display.Topology.TOPOLOGY_CLONE:
					if (ConnectorItemOrder.Count == 2) {
						this.buttonOK.Enabled = true;
					} else {
						this.buttonOK.Enabled = false;
					}
					break;
				case Solvimex.Display.Topology.TOPOLOGY_EXTEND:
					if (2 <= ConnectorItemOrder.Count && ConnectorItemOrder.Count <= MaxMultiMonitor) {
						this.buttonOK.Enabled = true;
					} else {
						this.buttonOK.Enabled = false;
					}
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Collects the row texts in check order. If ProfileName returns null, the text box keeps
		/// its current text.
		/// </summary>
		private void GenerateProfileName()
		{
			Solvimex.Display.Topology topology = ((TopologyItem)comboBoxTopology.SelectedItem).topology;
			List<string> connectors = new List<string>();
			foreach (int index in ConnectorItemOrder) {
				connectors.Add(listView1.Items[index].Text);
			}
			string name = ProfileName(topology, connectors);
			if (name != null) {
				textBox1.Text = name;
			}
		}

		/// <summary>
		/// The mode's name template filled with the connectors in order; null for a mode without one.
		/// </summary>
		internal static string ProfileName(Solvimex.Display.Topology topology, IEnumerable<string> connectors)
		{
			// A missing resource string or an unlisted topology leaves this null.
			string strAutoName = null;
			switch (topology) {
				case Solvimex.Display.Topology.TOPOLOGY_CLONE:
					strAutoName = DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_LCD_CRT_CLONE");
					break;
				case Solvimex.Display.Topology.TOPOLOGY_EXTEND:
					strAutoName = DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_LCD_CRT_EXTEND");
					break;
				case Solvimex.Display.Topology.TOPOLOGY_EXTERNAL:
					strAutoName = DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_CRT_EXTERNAL");
					break;
				default:
					break;
			}
			if (strAutoName == null) {
				return null;
			}
			// Joins names with "+", and each name is followed by a space. ["HDMI1","DVI"] gives
			// "HDMI1 + DVI ", and an empty list gives "".
			StringBuilder sb = new StringBuilder();
			foreach (string text in connectors) {
				if (sb.Length > 0) {
					sb.AppendFormat("+ {0} ", text);
				} else {
					sb.AppendFormat("{0} ", text);
				}
			}
			return String.Format(strAutoName, sb.ToString());
		}

		private void buttonOK_Click_1(object sender, EventArgs e)
		{
			// The mutex is named by Program.FnF52GlobalMutex, so applying waits for any other
			// holder of that same name. It is released in the finally block.
			Mutex mutex = new Mutex(false, Program.FnF52GlobalMutex);
			mutex.WaitOne();
			try {
				DisplayItem item = new DisplayItem();
				Solvimex.Display.Topology topology = ((TopologyItem)comboBoxTopology.SelectedItem).topology;
				// In extend mode each path gets its own source ID (0, 1, 2, …) in check order. In
				// the other modes every path shares source 0, so all of them show one image.
				uint increment = 0;
				if (topology == Solvimex.Display.Topology.TOPOLOGY_EXTEND) {
					increment = 1;
				}
				uint sourceId = 0;
				foreach (int index in ConnectorItemOrder) {
					DisplayPathInfo path = (DisplayPathInfo)listView1.Items[index].Tag;
					// This changes the DisplayPathInfo object held in the row's Tag itself.
					path.SourceID = sourceId;
					item.Add(path);
					sourceId += increment;
				}
				DisplayItem.CalculateTopologyId(ref item);
				item.IsSourceResolution = false;
				item.IsTargetMonitor = false;
				item.IsSelectable = false;
				item.IsSelected = true;
				item.Name = textBox1.Text;
				// On success the dialog closes and then broadcasts the refresh message. On failure
				// it shows an error and still closes.
				if (displayManger.SetDisplayState(item, checkBox1.Checked, DisplaySaveFlag.DisplaySaveFlagRecord)) {
					Close();
					Program.PostMessage(
						(IntPtr)Program.HWND_BROADCAST,
						Program.TFnF52WindowMessage,
						(IntPtr)Program.TFNF52MSG_Refresh,
						IntPtr.Zero
					);
				} else {
					MessageBox.Show(DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_FAIL_SET"), DisplayConf.Properties.Resources.ResourceManager.GetString("CAPTION_OUTPUTCONF"), MessageBoxButtons.OK);
					Close();
				}
			} finally {
				mutex.ReleaseMutex();
			}


		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}
		
		private void listView1_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Holds a topology for the combo box. ToString supplies the shown text from resources, and
		/// any topology not listed gives an empty string.
		/// </summary>
		private struct TopologyItem
		{
			public Solvimex.Display.Topology topology;
			public TopologyItem(Solvimex.Display.Topology top)
			{
				this.topology = top;
			}
			public override string ToString()
			{
                switch (topology){
					case Solvimex.Display.Topology.TOPOLOGY_EXTERNAL:
                        return DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_EXTERNAL");
					case Solvimex.Display.Topology.TOPOLOGY_CLONE:
						return DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_CLONE");
					case Solvimex.Display.Topology.TOPOLOGY_EXTEND:
						return DisplayConf.Properties.Resources.ResourceManager.GetString("IDS_EXTEND");
				}
				return string.Empty;
			}
		}
	}
}
