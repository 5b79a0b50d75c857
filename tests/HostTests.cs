using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using renvofen.micaps3;
using Xunit;

namespace AlarmTests
{
    // Start, toolbar button, county lookup, panel, fill, click selection and resize, through the host
    // stand-in's window as it loads the plug-in.
    public class HostTests
    {
        static MainForm StartHost()
        {
            // The flag is set before the window is built, so loading runs with it on; only
            // ShowButtonFillsTheCountiesInTheWarningColour turns it off, and only around the step
            // that counts boxes.
            GlobalRes.noMessageBox = true;
            MainForm host = new MainForm();
            // Show and DoEvents let the docking layout run, so viewArea has its real size before
            // the tests read Height or resize it.
            host.Show();
            Application.DoEvents();
            return host;
        }

        static ToolStripButton AlarmButton(MainForm host)
        {
            // The caption includes the '&' mnemonic prefix, so it must match exactly; Single fails
            // the test if the button was added zero times or more than once.
            return host.tools.Items.OfType<ToolStripButton>().Single(b => b.Text == "&预警信号制作");
        }

        static alarmDo Panel
        {
            // This is read afresh on each use, because closing the panel and clicking the toolbar
            // button again yields a different instance.
            get { return AlarmTestFormat.alarmDoPanel; }
        }

        static void PanelButton(string text)
        {
            Panel.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();
        }

        static C_Alarm Layer(MainForm host)
        {
            // Single fails unless exactly one layer is open, and the cast throws if that layer is
            // not a C_Alarm.
            return (C_Alarm)((LayerZOrder)host.layers.Cast<object>().Single()).obj;
        }

        static Point At(MainForm host, float lon, float lat)
        {
            float x = 0, y = 0;
            host.map.MemTY(lon, lat, ref x, ref y);
            // The values are truncated to whole pixels; on a 600×400 map, (114.15, 30.68) gives x
            // = 0.25/0.6·600 = 250 and y = 0.12/0.5·400 = 96.
            return new Point((int)x, (int)y);
        }

        static void ClickMap(MainForm host, float lon, float lat)
        {
            Point p = At(host, lon, lat);
            // OnMouseDown is protected, so it is called through reflection; it raises MouseDown,
            // which MainForm.MapMouseDown routes as a left click (mouseId 0) without moving a real
            // cursor.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(host.map.ViewWidget, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
        }

        static Color PixelAt(MainForm host, float lon, float lat)
        {
            Control view = host.map.ViewWidget;
            using (Bitmap shot = new Bitmap(view.Width, view.Height))
            {
                // DrawToBitmap goes through the control's paint, so the pixel includes the base
                // map and each layer's GLGraphics fill.
                view.DrawToBitmap(shot, new Rectangle(Point.Empty, view.Size));
                Point p = At(host, lon, lat);
                return shot.GetPixel(p.X, p.Y);
            }
        }

        [Fact]
        public void StartAddsTheButtonAndHandsItToTheHost()
        {
            using (MainForm host = StartHost())
            {
                ToolStripButton button = AlarmButton(host);
                // The test expects a separator directly before the button; if the button came
                // first, index -1 would throw.
                Assert.IsType<ToolStripSeparator>(host.tools.Items[host.tools.Items.IndexOf(button) - 1]);
                Assert.NotNull(button.Image);
                UserAddedToolButtons handed = Assert.IsType<UserAddedToolButtons>(host.userAddedTool.Cast<object>().Single());
                Assert.Equal("RENVOFEN_MICAPS3_ALARM", handed.RegisteredName);
                Assert.Same(button, handed.AddedButtons.Single());
                Assert.Same(host.viewArea, Panel.Parent);
                Assert.False(Panel.Visible);
            }
        }

        [Fact]
        public void ToolbarButtonShowsThePanelWithItsLayerAndHidesBoth()
        {
            using (MainForm host = StartHost())
            {
                AlarmButton(host).PerformClick();
                Assert.True(Panel.Visible);
                // The expected position is the left edge, centred vertically by integer division.
                Assert.Equal(new Point(0, (host.viewArea.Height - Panel.Height) / 2), Panel.Location);
                Assert.Equal("RENVOFEN_MICAPS3_ALARM", GlobalRes.currentToolBarRegisterModualName);
                Assert.Equal("预警信号", Layer(host).Description());
                Assert.IsType<C_Alarm_Property>(host.propertyGrid.SelectedObject);

                // A second click toggles everything back: the panel is hidden, the layer is
                // removed, and map input returns to the main module.
                AlarmButton(host).PerformClick();
                Assert.False(Panel.Visible);
                Assert.Empty(host.layers);
                Assert.Equal("RENVOFEN_MICAPS3_MAIN", GlobalRes.currentToolBarRegisterModualName);

                alarmDo closed = Panel;
                // Close disposes the modeless panel, so the next click must build a new one.
                closed.Close();
                AlarmButton(host).PerformClick();
                Assert.NotSame(closed, Panel);
                Assert.True(Panel.Visible);
                Assert.Single(host.layers);
                PanelButton("输出");
                Assert.Empty(host.layers);
            }
        }

        [Fact]
        public void MapClickPutsTheCountyIntoTheAreaBox()
        {
            using (MainForm host = StartHost())
            {
                AlarmButton(host).PerformClick();
                // Both points are expected to lie in different counties of countyregion.txt; here
                // the second click replaces the text, unlike the append case below, where 单击选择 is
                // set.
                ClickMap(host, 114.08f, 30.5f);
                Assert.Equal("汉阳", Panel.textBox6.Text);
                ClickMap(host, 114.15f, 30.68f);
                Assert.Equal("汉口", Panel.textBox6.Text);
            }
        }

        [Fact]
        public void PanelPassesTheAreaClearsItAndOutputClosesIt()
        {
            using (MainForm host = StartHost())
            {
                AlarmButton(host).PerformClick();
                Assert.Equal(new[] { "蓝色", "黄色", "橙色", "红色" }, Panel.comboBox2.Items.Cast<string>());
                Panel.comboBox2.SelectedItem = "橙色";
                // The panel splits on '、' and drops empty entries, so the layer should receive
                // exactly two names.
                Panel.textBox6.Text = "汉口、武昌";
                PanelButton("显示");
                Assert.Equal(new[] { "汉口", "武昌" }, Layer(host).c_arrayRegion);
                Assert.Equal("橙色", Layer(host).c_AlarmColor);

                PanelButton("清除");
                Assert.Equal("", Panel.textBox6.Text);
                // 清除 passes "CLEAR_REGION" with a null array, and the layer is expected to hold
                // null regions afterwards.
                Assert.Null(Layer(host).c_arrayRegion);

                PanelButton("输出");
                Assert.True(Panel.IsDisposed);
                Assert.Empty(host.layers);
            }
        }

        [Fact]
        public void ShowButtonFillsTheCountiesInTheWarningColour()
        {
            using (MainForm host = StartHost())
            {
                AlarmButton(host).PerformClick();
                C_Alarm_Property property = (C_Alarm_Property)host.propertyGrid.SelectedObject;
                property.发生区域显示 = true;
                Panel.comboBox2.SelectedItem = "红色";
                Panel.textBox6.Text = "汉口、不存在";
                int boxes = 0;
                // This is a WinForms Timer, so it ticks on the UI thread while a modal box pumps
                // messages, and it closes boxes titled "提示".
                using (Timer closer = new Timer { Interval = 50 })
                {
                    closer.Tick += delegate
                    {
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Text == "提示").ToList()) { boxes++; box.Close(); }
                        // A box raised again by every repaint would never stop: end it after the second.
                        if (boxes > 1) GlobalRes.noMessageBox = true;
                    };
                    closer.Start();
                    // Boxes are allowed only around 显示 and the forced repaint; "不存在" matches no
                    // county, so exactly one box and one unmatched area are expected.
                    GlobalRes.noMessageBox = false;
                    PanelButton("显示");
                    host.map.ViewWidget.Redraw();
                    GlobalRes.noMessageBox = true;
                }
                Assert.Equal(1, boxes);
                Assert.Equal(1, property.无法匹配区域);
                // Colours are compared by ToArgb, because Color equality also compares the name,
                // and a pixel read back is never the named Color.Red.
                Assert.Equal(Color.Red.ToArgb(), PixelAt(host, 114.15f, 30.68f).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), PixelAt(host, 114.08f, 30.5f).ToArgb());

                PanelButton("清除");
                Assert.Equal(0, property.无法匹配区域);
                Assert.NotEqual(Color.Red.ToArgb(), PixelAt(host, 114.15f, 30.68f).ToArgb());
            }
        }

        [Fact]
        public void ClickSelectionAppendsCountiesWithTheMainModule()
        {
            using (MainForm host = StartHost())
            {
                AlarmButton(host).PerformClick();
                C_Alarm_Property property = (C_Alarm_Property)host.propertyGrid.SelectedObject;
                property.单击选择 = true;
                property.发生区域显示 = true;
                // 选择 returns map input to the main module, so MapMouseDown passes clicks to the
                // layers' ProcessMouseDown rather than to the alarm module.
                host.tools.Items.OfType<ToolStripButton>().Single(b => b.Text == "选择").PerformClick();
                ClickMap(host, 114.35f, 30.5f);
                ClickMap(host, 114.15f, 30.68f);
                // Counties are expected to be appended in click order, joined by '、'.
                Assert.Equal("武昌、汉口", Panel.textBox6.Text);
            }
        }

        [Fact]
        public void ResizeKeepsThePanelCentred()
        {
            using (MainForm host = StartHost())
            {
                int before = host.viewArea.Height;
                // viewArea is docked Fill, so it grows by the same 200; its Resize event calls
                // each module's Resize, which should re-centre the panel.
                host.ClientSize = new Size(host.ClientSize.Width, host.ClientSize.Height + 200);
                Application.DoEvents();
                Assert.Equal(before + 200, host.viewArea.Height);
                Assert.Equal((host.viewArea.Height - Panel.Height) / 2, Panel.Top);
            }
        }
    }
}
