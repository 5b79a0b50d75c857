// Stand-in for the host weather-map program, which can't be had: a small main window that loads the
// plug-ins in modual/*/ as the host does, opens the data files they announce as layers, paints them
// and routes map input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace renvofen.micaps3
{
    public class MainForm : Form
    {
        public MenuStrip menu = new MenuStrip();
        public ToolStrip tools = new ToolStrip();
        public Panel viewArea = new Panel();
        public PropertyGrid propertyGrid = new PropertyGrid();
        public C_Map map = new C_Map();
        /// <summary>The modules' toolbar buttons, as the plug-ins hand them over.</summary>
        public ArrayList userAddedTool = new ArrayList();
        /// <summary>The open layers (LayerZOrder), in paint order.</summary>
        public ArrayList layers = new ArrayList();
        readonly List<IUserMessageHandler> modules = new List<IUserMessageHandler>();
        readonly List<KeyValuePair<TestFormatClass, Type>> formats = new List<KeyValuePair<TestFormatClass, Type>>();
        readonly List<PointF[]> countyRings = new List<PointF[]>();
        readonly List<string> countyNames = new List<string>();

        public MainForm()
        {
            Text = "Host stand-in";
            ClientSize = new Size(900, 620);
            GlobalRes.micapsLog = Console.Out;
            // Windows finds a plug-in's native libraries in the host's folder; Mono looks beside the
            // plug-in, so the host loads its county library first and Mono then finds it by name.
            dlopen(Path.Combine(Application.StartupPath, "libmicapsBaseA.so"), 0x102);

            ToolStripMenuItem file = new ToolStripMenuItem("文件");
            file.DropDownItems.Add("退出", null, delegate { Close(); });
            menu.Items.Add(file);
            tools.Items.Add(new ToolStripButton("选择", null, delegate { GlobalRes.currentToolBarRegisterModualName = GlobalRes.MainModuleName; }));

            propertyGrid.Dock = DockStyle.Right;
            propertyGrid.Width = 230;
            propertyGrid.PropertyValueChanged += delegate { map.ViewWidget.Redraw(); };
            viewArea.Dock = DockStyle.Fill;
            map.ViewWidget.Dock = DockStyle.Fill;
            map.ViewWidget.Paint += PaintMap;
            map.ViewWidget.MouseDown += MapMouseDown;
            viewArea.Controls.Add(map.ViewWidget);
            Controls.Add(viewArea);
            Controls.Add(propertyGrid);
            Controls.Add(tools);
            Controls.Add(menu);
            MainMenuStrip = menu;

            ReadBaseMap(Path.Combine(Application.StartupPath, "basicGeoInfo/countyregion.txt"));
            LoadPlugins();
            viewArea.Resize += delegate
            {
                foreach (IUserMessageHandler module in modules) module.Resize(viewArea.Width, viewArea.Height);
            };
        }

        void LoadPlugins()
        {
            string root = Path.Combine(Application.StartupPath, "modual");
            if (!Directory.Exists(root)) return;
            foreach (string dir in Directory.GetDirectories(root))
            {
                foreach (string dll in Directory.GetFiles(dir, "*.dll"))
                {
                    Type[] types = Assembly.LoadFrom(dll).GetTypes();
                    Type chart = Array.Find(types, t => t.IsSubclassOf(typeof(C_ChartBase)) && !t.IsAbstract);
                    foreach (Type t in types)
                    {
                        if (!t.IsSubclassOf(typeof(TestFormatClass)) || t.IsAbstract) continue;
                        TestFormatClass format = (TestFormatClass)Activator.CreateInstance(t);
                        formats.Add(new KeyValuePair<TestFormatClass, Type>(format, chart));
                        IUserMessageHandler module = format as IUserMessageHandler;
                        if (module == null) continue;
                        modules.Add(module);
                        if (module.CreateUIMessage) module.createdMessages += OnUIMessage;
                        module.InitializedUI(map, viewArea, menu, tools, ref userAddedTool);
                    }
                }
            }
        }

        void OnUIMessage(string type, object param)
        {
            string fileName = param as string;
            if (type == "DataReady") OpenFile(fileName);
            else if (type == "DELETEDATA")
            {
                foreach (LayerZOrder layer in layers.ToArray())
                {
                    if (((C_ChartBase)layer.obj).cb_filename == fileName) layers.Remove(layer);
                }
                propertyGrid.SelectedObject = null;
                map.ViewWidget.Redraw();
            }
        }

        /// <summary>Opens a data file as a layer of the first plug-in that accepts it.</summary>
        public void OpenFile(string fileName)
        {
            string header;
            using (StreamReader reader = new StreamReader(fileName, Encoding.Default)) header = reader.ReadLine();
            foreach (KeyValuePair<TestFormatClass, Type> format in formats)
            {
                if (format.Value == null) continue;
                if (format.Key.TestFormatByFileName(fileName) != "yes" &&
                    (string.IsNullOrEmpty(header) || format.Key.TestFormatByHeader(header) != "yes")) continue;
                C_ChartBase chart = (C_ChartBase)Activator.CreateInstance(format.Value);
                chart.map = map;
                chart.ReadFile(fileName);
                chart.AddLayer(layers);
                layers.Sort(Comparer<object>.Create((a, b) => ((LayerZOrder)a).zOrder.CompareTo(((LayerZOrder)b).zOrder)));
                propertyGrid.SelectedObject = chart.GetPropertyInstance();
                map.ViewWidget.Redraw();
                return;
            }
        }

        void PaintMap(object sender, PaintEventArgs e)
        {
            float x = 0, y = 0;
            for (int i = 0; i < countyRings.Count; i++)
            {
                PointF[] ring = countyRings[i];
                PointF[] screen = new PointF[ring.Length];
                float cx = 0, cy = 0;
                for (int k = 0; k < ring.Length; k++)
                {
                    map.MemTY(ring[k].X, ring[k].Y, ref x, ref y);
                    screen[k] = new PointF(x, y);
                    cx += x / ring.Length; cy += y / ring.Length;
                }
                e.Graphics.DrawPolygon(Pens.Gray, screen);
                e.Graphics.DrawString(countyNames[i], Font, Brushes.DimGray, cx, cy);
            }
            foreach (LayerZOrder layer in layers) ((C_ChartBase)layer.obj).Draw(map.ViewWidget.GetGraphic());
            propertyGrid.Refresh();
        }

        void MapMouseDown(object sender, MouseEventArgs e)
        {
            int mouseId = e.Button == MouseButtons.Left ? 0 : e.Button == MouseButtons.Right ? 2 : 1;
            foreach (IUserMessageHandler module in modules)
            {
                if (module.RegisteredName != GlobalRes.currentToolBarRegisterModualName) continue;
                float lon = 0, lat = 0;
                map.RevScrTY(e.X, e.Y, ref lon, ref lat);
                module.MapMessageHandler(map, mouseId, 1, (int)ModifierKeys, e.Location, new PointF(lon, lat), new ArrayList());
                return;
            }
            foreach (LayerZOrder layer in layers.ToArray())
            {
                ((C_ChartBase)layer.obj).ProcessMouseDown(mouseId, 0, (int)ModifierKeys, e.X, e.Y);
            }
        }

        /// <summary>Reads the county outlines for the base map: a line a ring, "name lon,lat lon,lat ...".</summary>
        void ReadBaseMap(string fileName)
        {
            if (!File.Exists(fileName)) return;
            foreach (string line in File.ReadAllLines(fileName))
            {
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 4 || parts[0].StartsWith("#")) continue;
                PointF[] ring = new PointF[parts.Length - 1];
                for (int k = 1; k < parts.Length; k++)
                {
                    string[] lonLat = parts[k].Split(',');
                    ring[k - 1] = new PointF(float.Parse(lonLat[0], CultureInfo.InvariantCulture), float.Parse(lonLat[1], CultureInfo.InvariantCulture));
                }
                countyNames.Add(parts[0]);
                countyRings.Add(ring);
            }
        }

        [DllImport("libdl.so.2")]
        static extern IntPtr dlopen(string file, int mode);

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
