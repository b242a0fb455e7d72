/*
 * Drives the DisplayConf dialogs and the program's entry point: FormDispConf for switching and
 * FormSave for recording. The tests check row contents, the tick limit in clone mode, when OK is
 * enabled, the arrangement applied, the name recorded, and the exit code when a mode is already
 * running.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DisplayConf;
using Solvimex.Display;
using Solvimex.Display.Type;
using Xunit;

namespace Tests
{
    /// <summary>The dialogs as Program creates them, shown on the test's X display.</summary>
    public class FormTests
    {
        static T Find<T>(Form form, string name) where T : Control
        {
            // Find searches nested controls, and Single fails unless exactly one control has that
            // name.
            return (T)form.Controls.Find(name, true).Single();
        }

        static uint[] CurrentTargets(DisplayItem current)
        {
            // Targets are sorted ascending so the comparison ignores the order the paths were
            // applied in.
            return current.Select(p => p.TargetID).OrderBy(t => t).ToArray();
        }

        [Fact]
        public void SwitchDialogCloneWithTwoTicksApplies()
        {
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD));
            DisplayManagerTests.ClearRecords();
            using (FormDispConf form = new FormDispConf(Topology.Clone))
            {
                form.Show();
                ListView list = Find<ListView>(form, "listView1");
                // The switch list shows four rows in indexing order; DVI is absent.
                Assert.Equal(new[] { "LCD", "DisplayPort", "HDMI", "RGB" }, list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
                list.Items[2].Checked = true;
                list.Items[0].Checked = true;
                // HDMI was ticked first, and its second column shows 1.
                Assert.Equal("1", list.Items[2].SubItems[1].Text);
                // The proposed name lists the ticked rows in tick order and ends with a space.
                Assert.Equal("Clone: HDMI + LCD ", Find<TextBox>(form, "textBox1").Text);
                // Clicking OK applies the arrangement and records it under the text box's name.
                Find<Button>(form, "buttonOK").PerformClick();
            }
            DisplayItem current = new DisplayManager().GetCurrentDisplay();
            Assert.Equal(Topology.Clone, current.TopologyId);
            Assert.Equal(new[] { StubMachine.HDMI, StubMachine.LCD }, CurrentTargets(current));
            Assert.Equal("Clone: HDMI + LCD ", DisplayManagerTests.Recorded("clone").Name);
            DisplayManagerTests.ClearRecords();
        }

        [Fact]
        public void ThirdTickInCloneModeIsRefused()
        {
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD));
            using (FormDispConf form = new FormDispConf(Topology.Clone))
            {
                form.Show();
                ListView list = Find<ListView>(form, "listView1");
                list.Items[0].Checked = true;
                list.Items[1].Checked = true;
                // the ItemCheck a third tick raises (Mono's Checked setter does not honour its answer)
                ItemCheckEventArgs third = new ItemCheckEventArgs(3, CheckState.Checked, CheckState.Unchecked);
                // Raising OnItemCheck through reflection makes the form's handler see the third
                // tick, and the handler answers by setting NewValue to Unchecked.
                typeof(ListView).GetMethod("OnItemCheck", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { third });
                Assert.Equal(CheckState.Unchecked, third.NewValue);
                // After the refusal, OK stays enabled and the name still lists only the two
                // earlier ticks.
                Assert.True(Find<Button>(form, "buttonOK").Enabled);
                Assert.Equal("Clone: LCD + DisplayPort ", Find<TextBox>(form, "textBox1").Text);
            }
        }

        [Fact]
        public void SwitchingTheModeDropsTheTicksAndDisablesOK()
        {
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD));
            using (FormDispConf form = new FormDispConf(Topology.Single_External))
            {
                form.Show();
                Find<ListView>(form, "listView1").Items[0].Checked = true;
                Assert.True(Find<Button>(form, "buttonOK").Enabled);
                // Changing the topology clears the ticks, so OK becomes disabled again.
                Find<ComboBox>(form, "comboBoxTopology").SelectedIndex = 1;
                Assert.False(Find<Button>(form, "buttonOK").Enabled);
            }
        }

        [Fact]
        public void SettingsDialogOpensOnTheCurrentTopology()
        {
            // Two active paths on different sources make the current topology Extend.
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD), StubMachine.Active(1, StubMachine.DP));
            using (FormDispConf form = new FormDispConf())
            {
                Assert.Equal("Extend the desktop", Find<ComboBox>(form, "comboBoxTopology").SelectedItem.ToString());
            }
        }

        [Fact]
        public void SaveDialogRecordsTheCurrentArrangementUnderItsName()
        {
            // Both active paths share source 0, so the current arrangement is a clone.
            string machine = StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD), StubMachine.Active(0, StubMachine.HDMI));
            DisplayManagerTests.ClearRecords();
            using (FormSave form = new FormSave())
            {
                form.Show();
                TextBox name = Find<TextBox>(form, "textBox1");
                Assert.Equal("Clone: LCD + HDMI ", name.Text);
                name.Text = "Presentation";
                // OK records the current arrangement under "clone" with the typed name instead of
                // the proposed one.
                Find<Button>(form, "buttonOK").PerformClick();
            }
            DisplayItem recorded = DisplayManagerTests.Recorded("clone");
            Assert.Equal("Presentation", recorded.Name);
            Assert.Equal(new[] { StubMachine.HDMI, StubMachine.LCD }, CurrentTargets(recorded));
            DisplayManagerTests.ClearRecords();
        }

        [Fact]
        public void SecondStartOfARunningModeExitsOne()
        {
            // Program names the mutex by the product name and the mode
            string mutexName = typeof(FormSave).Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product + "Save";
            // A separate thread owns the named mutex, because only the owning thread may release
            // it. It holds the mutex from held until release, so the entry point finds it taken.
            using (ManualResetEvent held = new ManualResetEvent(false))
            using (ManualResetEvent release = new ManualResetEvent(false))
            {
                Thread holder = new Thread(() =>
                {
                    using (Mutex mutex = new Mutex(false, mutexName))
                    {
                        mutex.WaitOne();
                        held.Set();
                        release.WaitOne();
                        mutex.ReleaseMutex();
                    }
                });
                holder.Start();
                held.WaitOne();
                // Invokes the program's Main with /s while the mutex is held; Main returns 1 here.
                object code = typeof(FormSave).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "/s" } });
                // Release only after Main returns, then join the holder before asserting.
                release.Set();
                holder.Join();
                Assert.Equal(1, code);
            }
        }
    }
}
