/*
 * Shows alarm regions on the map and lets the user pick counties for an alarm panel. The
 * constructor subscribes HandleMessageFromPanel to the panel's arrayPass event and loads county
 * boundary data into the native library once per process. The panel then passes a colour word and
 * a list of region names, which Draw and the mouse handlers look up with
 * getAllRegionBoundaryByName and fill in that colour. ProcessMouseDown either names the county
 * under a single left click, or collects a clicked outline, samples it on a grid and appends the
 * county names it finds to the panel's textBox6. ReadFile only checks a header line and keeps one
 * of its tokens as the description.
 */
using System;
using System.Text;
using System.IO;
using basic.OPENGL;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using basic.OPENGL.Entities;

namespace renvofen.micaps3
{
    public class C_Alarm : C_ChartBase
    {        
        /// <summary>
        /// Static, so every C_Alarm instance shares one value, read and written through Z_Order.
        /// </summary>
        protected static int z_order = 101;        
        
        #region Win_Dll Functions
        
        //获取单击处的地名
        [DllImport("micapsBaseA.dll", EntryPoint = "countyNameFromRegion",
            CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Ansi)]
        public static extern string countyNameFromRegion(float x, float y);

        /// <summary>
        /// Returns a pointer to a float buffer laid out as a ring count, then for each ring a point
        /// count followed by that many x,y pairs; null means the name had no match. The callers
        /// here read the buffer in place and free nothing.
        /// </summary>
        [DllImport("micapsBaseA.dll", EntryPoint = "getAllRegionBoundaryByName",
            CallingConvention = CallingConvention.StdCall)]
        public unsafe static extern float* getAllRegionBoundaryByName(string name, out int pntNum);
        
        /// <summary>
        /// The constructor treats a negative result as a failed load.
        /// </summary>
        [DllImport("micapsBaseA.dll", EntryPoint = "readRegionData",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int readRegionData(string file1);
        
        #endregion

        /// <summary>
        /// Name returned for the most recent single click.
        /// </summary>
        public string ctyName;                
        private string filename;
        private string file_description;
        C_Alarm_Property property;        
        /// <summary>
        /// Names that found no boundary in the latest pass, joined with the enumeration comma; Draw
        /// and each mouse pass rebuild it from empty.
        /// </summary>
        public string NoExist;
        public int NoExistNum;
        /// <summary>
        /// Set once Draw has shown the mismatch message box; cleared when the panel passes a new
        /// list, so the box appears once per list.
        /// </summary>
        bool noExistShown;
        /// <summary>
        /// Colour word from the panel; any value other than the four matched words leaves the fill
        /// yellow.
        /// </summary>
        public string c_AlarmColor;

        //2008-08-27Modify
        System.Collections.ArrayList polyLines = new System.Collections.ArrayList();
        /// <summary>
        /// Starts at 100 slots and doubles whenever an outline's clicks fill it.
        /// </summary>
        System.Drawing.PointF[] outlinePoints = new PointF[100];
        /// <summary>
        /// Number of vertices clicked in the current outline; 0 means no outline is in progress,
        /// which is also when Draw fills the finished one.
        /// </summary>
        public int pointNum;

        //2008-08-28 Modify
        public string[] c_arrayRegion = new string[0];
       
        /// <summary>
        /// Holds the grid samples of one region selection: at most 29 × 29 = 841, so the 900 slots
        /// always end in null entries.
        /// </summary>
        public string[] ctyNameArr = new string[900];

        public C_Alarm()
        {
            property = new C_Alarm_Property();

            // Subscribed on every construction, so the panel's event keeps a reference to each
            // instance created.
            AlarmTestFormat.alarmDoPanel.arrayPass += new UIAlarmDoPanel(HandleMessageFromPanel);

            // The GlobalRes flag makes the load happen once per process. It is set even after a
            // failed read, so later instances don't retry.
            if (!GlobalRes.haveReadRegionData)
            {
                // This local shadows the filename field; the data comes from
                // basicGeoInfo\countyregion.txt under the startup folder.
                string filename = Application.StartupPath + "\\basicGeoInfo" + "\\countyregion.txt";
                int n = readRegionData(filename);
                if (n < 0)
                {
                    // 写系统日志
                    if(GlobalRes.micapsLog != null) GlobalRes.micapsLog.WriteLine("LOG 99_无法读取区域数据 Can not read region data");
                }
                GlobalRes.haveReadRegionData = true;
            }
        }

        public override object GetPropertyInstance()
        {
            return property;
        }

        public override void AddLayer(System.Collections.ArrayList list)
        {
            LayerZOrder layer = new LayerZOrder();
            layer.obj = this;
            // Uses the literal 101 rather than z_order, so a value set through Z_Order doesn't
            // reach the layer list here.
            layer.zOrder = 101;
            list.Add(layer);
        }


        public override string Description()
        {
            return this.file_description;
        }

        /// <summary>
        /// Reports the outcome as a string instead of throwing: "Failed" when the file is absent,
        /// "File Not Exist" after a message box when opening throws, "not streamline file" when the
        /// header check fails, otherwise "Sucess".
        /// </summary>
        public override string ReadFile(string filename)
        {
            if (!File.Exists(filename))
                return "Failed";

            StreamReader f = null;
            try
            {
                f = new StreamReader(File.OpenRead(filename), Encoding.Default);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.ToString());
                return "File Not Exist";
            }


            string firstLine = f.ReadLine();
            // Only the header line is needed, so the reader is closed straight away.
            f.Close();
            string[] tokens;

            // The header's first two tokens must be "diamond" and "121"; tokens[0] holds the count,
            // which is 0 for an empty line.
            tokens = AlarmTestFormat.ToStringArray(firstLine);
            if (Convert.ToInt32(tokens[0]) == 0 ||
                tokens[1] != "diamond" ||
                tokens[2] != "121")
            {
                return "not streamline file";
            }

            // Splits again on single spaces. The empty pieces that repeated spaces produce are
            // skipped below, so num counts real tokens. Example: "diamond  121 Rain" gives
            // diamond, "", 121, Rain, and num reaches 3 at Rain, which becomes the description.
            tokens = firstLine.Split(' ');

            int num = 0;
            // Records the file in the base-class fields with type code 3.
            cb_filename = filename;
            cb_fileType = 3;
            for (int i = 0; i < tokens.Length; i++)
            {
                if (tokens[i].Trim() == "") continue;
                num++;
                if (num == 3)
                {
                    file_description = tokens[i];
                }
            }

            return "Sucess";
        }

        public override int Z_Order
        {
            get
            {
                return C_Alarm.z_order;
            }
            set
            {
                C_Alarm.z_order = value;
            }
        }

        //2008-09-3 选区工具效果
        public unsafe override void Draw(GLGraphics g)
        {
            // Fills the most recently closed outline first. Then, when 发生区域显示 is on, it fills
            // every boundary ring of each region the panel passed.
            float x=0, y=0;
            
            // Runs only after a right click has closed the outline (pointNum back to 0) and more
            // than one point was kept. polyLines.Count equals the number of filled outlinePoints
            // slots, because every click writes to both.
            if (this.polyLines.Count > 1 && (pointNum == 0))
            {
                int n = this.polyLines.Count;
                PointF[] pt = new PointF[n];
                for (int i = 0; i < n; i++)
                {
                    // outlinePoints holds lon/lat values; MemTY turns each one into screen
                    // coordinates for the fill.
                    this.map.MemTY(this.outlinePoints[i].X, this.outlinePoints[i].Y, ref x, ref y); 
                    pt[i].X = x;
                    pt[i].Y = y;
                }

                // An alpha of 100 out of 255 keeps the map visible under the selection.
                System.Drawing.Color c = Color.FromArgb(100, 0, 0, 255);
                SolidBrushs s = new SolidBrushs(c);
                g.FillPolygon(s, pt);
            }

            /// 用颜色和区域文件显示警报中选择的区域 2008-08-29
            
            this.NoExist = "";
            // The counters restart on every redraw, so they describe only this pass.
            this.NoExistNum = 0;
            if(property.发生区域显示){
                // A null list comes from CLEAR_REGION and an empty one from the click handler; in
                // both cases there is nothing to fill.
                if (this.c_arrayRegion == null) return;
                else if (c_arrayRegion.Length == 0)
                {
                    return;
                }

                if (this.c_arrayRegion.Length != 0)
                {
                    for (int n = 0; n < c_arrayRegion.Length; n++)
                    {
                        //区域名称：汉口、武昌、就洋
                        string RegionName = c_arrayRegion[n];                       
                        int pntNum;
                        unsafe
                        {
                            float* arrayRegion = getAllRegionBoundaryByName(RegionName, out pntNum);
                            
                            ///判断无法匹配区域
                            if (arrayRegion == null)
                            {
                                this.NoExistNum++;
                                if (this.NoExist == "") this.NoExist += RegionName;
                                else this.NoExist += "、"+RegionName;
                            }
                            
                            if (arrayRegion != null)
                            {
                                int pntNum1;
                                int start = 1;
                                // Walks the buffer [rings, n1, x, y, …, n2, …]. Example: for [2,
                                // 3, six floats, 4, eight floats], the first ring reads count 3 at
                                // index 1 and points at indices 2–7, so start reaches 8, where the
                                // second count 4 sits.
                                for (int number = 0; number < (int)(arrayRegion[0]); number++)
                                {
                                    pntNum1 = (int)arrayRegion[start];
                                    start++;
                                    PointF[] pointF = new PointF[pntNum1];
                                    for (int i = 0; i < pntNum1; i++)
                                    {
                                        map.MemTY(arrayRegion[start], arrayRegion[start + 1], ref x, ref y);
                                        start += 2;
                                        pointF[i].X = x;
                                        pointF[i].Y = y;
                                    }
                                    
                                    // Starts yellow and switches only when c_AlarmColor matches
                                    // one of the other three words.
                                    SolidBrushs sb = new SolidBrushs(Color.Yellow);
                                    if (this.c_AlarmColor == "黄色") sb = new SolidBrushs(Color.Yellow);
                                    else if (this.c_AlarmColor == "红色") sb = new SolidBrushs(Color.Red);
                                    else if (this.c_AlarmColor == "蓝色") sb = new SolidBrushs(Color.Blue);
                                    else if (this.c_AlarmColor == "橙色") sb = new SolidBrushs(Color.Orange);

                                    g.FillPolygon(sb, pointF);
                                }

                            }
                        }
                    }
                    // Shown once for each list the panel passes, not on every redraw, unless
                    // GlobalRes.noMessageBox suppresses it.
                    if (NoExistNum != 0 && !GlobalRes.noMessageBox && !noExistShown)
                    {
                        noExistShown = true;
                        MessageBox.Show("共有" + this.NoExist + NoExistNum.ToString()  + "个行政区不匹配"
                           , "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    // Publishes the mismatch count to the property grid.
                    property.无法匹配区域 = NoExistNum;
                  
                }
            }

        }

        public override string ReadXmlFile(string filename)
        {
            // This layer reads only text files; this and the next three overrides throw.
            throw new Exception("The method or operation is not implemented.");
        }

        public override string ReadDB(object parameter)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override DateTime NextDateTime()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override DateTime PreviousDateTime()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        //参数来自面板传递
        public void HandleMessageFromPanel(string alarmColor, string[] arrayRegion)
        {
            // CLEAR_REGION arrives in the colour argument as a signal. It empties the region list
            // and the mismatch count, ignores arrayRegion and keeps the previous colour.
            if (alarmColor == "CLEAR_REGION")
            {
                this.property.无法匹配区域 = 0;
                this.c_arrayRegion = null;
                this.map.ViewWidget.glControl.GetGraphic().Show();
                return;
            }
            // Copies element by element, so later changes to the panel's own array don't alter
            // what Draw reads.
            this.c_arrayRegion = new string[arrayRegion.Length];
            for (int i = 0; i < arrayRegion.Length; i++)
            {
                this.c_arrayRegion[i] = arrayRegion[i];
            }
            this.c_AlarmColor = alarmColor;
            // Lets Draw show the mismatch box once more for the new list.
            this.noExistShown = false;
            // Calls Show on the GL control's graphic after changing what Draw reads, as the other
            // handlers do.
            this.map.ViewWidget.glControl.GetGraphic().Show();
        }
        
        //2008-09-02
        public unsafe override void ProcessMouseDown(int mouseId, int statusId, int KEYStatus, int x, int y)
        {
            // The click is converted to lon/lat first, and both selection modes use that result.
            float lon = 0, lat = 0;
            map.RevScrTY(x, y, ref lon, ref lat);

            // Region selection: left clicks with status 0 add vertices, and a right click (mouseId
            // 2) closes the outline, picks the counties inside it and repaints the alarm regions.
            if (property.区域选择)
            {
                // Grows the array before either branch below writes outlinePoints[pointNum], so
                // that index is always in range.
                if (pointNum == outlinePoints.Length) Array.Resize(ref this.outlinePoints, pointNum * 2);
                if (statusId == 0 && mouseId == 0)
                {
                    // The first vertex of a new outline drops the previous one, which Draw has
                    // been filling.
                    if (pointNum == 0)
                    {
                        this.polyLines.Clear();
                    }

                    this.outlinePoints[pointNum] = new PointF(lon, lat);
                    float x1 = 0, y1 = 0, x2 = 0, y2 = 0;

                    // Draws the new edge straight onto the widget with GDI+, outside the GL Draw
                    // pass.
                    using (Graphics g = this.map.ViewWidget.CreateGraphics())
                    {
                        if (pointNum > 0)
                        {
                            this.map.MemTY(this.outlinePoints[pointNum - 1].X, this.outlinePoints[pointNum - 1].Y, ref x1, ref y1);
                            this.map.MemTY(this.outlinePoints[pointNum].X, this.outlinePoints[pointNum].Y, ref x2, ref y2);
                            using (Pen pen = new Pen(Color.Blue, 2.0f)) g.DrawLine(pen, x1, y1, x2, y2);
                        }
                    }

                    pointNum++;
                    PointF point = new PointF(lon, lat);
                    polyLines.Add(point);
                }

                if (mouseId == 2)
                {
                    // The closing point goes in at pointNum, but pointNum isn't advanced.
                    // polyLines.Count is therefore pointNum + 1 and matches the slots read below.
                    this.outlinePoints[pointNum] = new PointF(lon, lat);
                    PointF point1 = new PointF(lon, lat);
                    this.polyLines.Add(point1);

                    using (Graphics g = this.map.ViewWidget.CreateGraphics())
                    {
                        if (pointNum > 0)
                        {
                            float px = 0, py = 0;
                            PointF[] pointF = new PointF[this.polyLines.Count];
                            float xMax = 0, yMax = 0;
                            float xMin = 360, yMin = 360;

                            for (int n = 0; n < this.polyLines.Count; n++)
                            {
                                this.map.MemTY(this.outlinePoints[n].X, this.outlinePoints[n].Y, ref px, ref py);
                                pointF[n].X = px; pointF[n].Y = py;
                                if (xMax < px) xMax = px;
                                if (yMax < py) yMax = py;
                                if (xMin > px) xMin = px;
                                if (yMin > py) yMin = py;
                            }
                            
                            // Divides the outline's screen bounding box into 30 steps each way.
                            // With i and j running from 1 to 29, only the 841 interior grid points
                            // are sampled. Example: a box 300 pixels wide gives 10-pixel steps, so
                            // x runs from xMin+10 to xMin+290.
                            float xWidth = (float)((xMax - xMin) / 30.0);
                            float yHeight = (float)((yMax - yMin) / 30.0);
                            float xValue, yValue;

                            int count = 0;
                            // Removes names from the previous selection, so every unused slot is
                            // null.
                            Array.Clear(this.ctyNameArr, 0, this.ctyNameArr.Length);
                            for (int i = 1; i < 30; i++)
                            {
                                for (int j = 1; j < 30; j++)
                                {
                                    xValue = xMin + xWidth * i;
                                    yValue = yMin + yHeight * j;

                                    // Each sample inside the polygon is turned back into lon/lat
                                    // and named; many samples can name the same county.
                                    if (GlobalRes.ptInRegion2(xValue, yValue, this.polyLines.Count, pointF))
                                    {
                                        this.map.RevScrTY(xValue, yValue, ref lon, ref lat);
                                        this.ctyNameArr[count] = countyNameFromRegion(lon, lat);
                                        count++;
                                    }                 
                                }
                            }
                            
                            // Keeps the first occurrence of each name in sampling order. Unused
                            // slots are null, so one null is also added as a distinct entry; when
                            // every sample found a name, that null is the last entry.
                            count = 1;
                            string[] regionName = new string[this.ctyNameArr.Length];
                            regionName[0] = this.ctyNameArr[0];
                            bool reName = true;
                            for (int i = 1; i < this.ctyNameArr.Length; i++)
                            {
                                for (int j = 0; j < count; j++)
                                {
                                    if (ctyNameArr[i] == regionName[j])
                                    {
                                        reName = false;
                                        break;
                                    }
                                }
                                if (reName == true)
                                {
                                    regionName[count] = ctyNameArr[i];
                                    count++;
                                }
                                reName = true;
                            }

                            // Stopping at count - 1 leaves out that trailing null. Names are
                            // appended to textBox6 with the enumeration comma, after any text
                            // already there.
                            for (int i = 0; i < count - 1; i++)
                            {
                                if (AlarmTestFormat.alarmDoPanel.textBox6.Text == "")
                                {
                                    AlarmTestFormat.alarmDoPanel.textBox6.Text = regionName[i];
                                }
                                else
                                {
                                    AlarmTestFormat.alarmDoPanel.textBox6.Text += "、" + regionName[i];
                                }
                            }

                            //用 SolidColor 设置了透明参数
                            using (SolidBrush outline = new SolidBrush(Color.FromArgb(100, 0, 0, 255))) g.FillPolygon(outline, pointF);
                        }
                    }
                    // Resets for the next outline. The next left click, with pointNum at 0, clears
                    // polyLines; until then Draw keeps filling this outline.
                    pointNum = 0;
                    NoExist = "";
                    NoExistNum = 0;


                    // 画区域填充色 2008-09-20
                    if (property.发生区域显示)
                    {
                        using (Graphics g = this.map.ViewWidget.CreateGraphics())
                        {
                            if (c_arrayRegion != null && c_arrayRegion.Length != 0)
                            {
                                for (int nj = 0; nj < c_arrayRegion.Length; nj++)
                                {
                                    string RegionName = c_arrayRegion[nj];
                                    int pntNum;
                                    unsafe
                                    {
                                        float* arrayRegion = getAllRegionBoundaryByName(RegionName, out pntNum);
                                        if (arrayRegion == null)
                                        {
                                            NoExistNum++;
                                            if (NoExist == "") NoExist += RegionName;
                                            else NoExist += "、" + RegionName;
                                        }
                                        if (arrayRegion != null)
                                        {
                                            int pntNum1;
                                            int start = 1;
                                            for (int number = 0; number < (int)(arrayRegion[0]); number++)
                                            {
                                                pntNum1 = (int)arrayRegion[start];
                                                start++;
                                                PointF[] pointF = new PointF[pntNum1];
                                                for (int i = 0; i < pntNum1; i++)
                                                {
                                                    float px = 0, py = 0;
                                                    map.MemTY(arrayRegion[start], arrayRegion[start + 1], ref px, ref py);
                                                    start += 2;
                                                    pointF[i].X = px;
                                                    pointF[i].Y = py;
                                                }
                                                
                                                SolidBrush sb = new SolidBrush(Color.Yellow);
                                                if (this.c_AlarmColor == "黄色") sb.Color = Color.Yellow;
                                                else if (this.c_AlarmColor == "红色") sb.Color = Color.Red;
                                                else if (this.c_AlarmColor == "蓝色") sb.Color = Color.Blue;
                                                else if (this.c_AlarmColor == "橙色") sb.Color = Color.Orange;

                                                g.FillPolygon(sb, pointF);
                                                sb.Dispose();
                                            }

                                        }
                                    }
                                }
                                if (NoExistNum != 0 && !GlobalRes.noMessageBox)
                                {
                                    MessageBox.Show("共有" + this.NoExist + NoExistNum.ToString() + "个县不匹配"
                                        , "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                                property.无法匹配区域 = NoExistNum;

                            }
                            else
                            {
                                // An empty or cleared list returns here, before the single-click
                                // block and the final Show.
                                return;
                            }
                        }

                    }
                }
            }
            
            if (property.单击选择)
            {
                // Only status 0 is handled; any other status returns without the final Show.
                if (statusId != 0)
                {
                    return;
                }
                else
                {
                    // A left click appends the county under the cursor to textBox6; other buttons
                    // with status 0 only repaint.
                    if (mouseId == 0)
                    {
                        
                        this.ctyName = countyNameFromRegion(lon, lat);
                        //地名保持名称多选
                        if (AlarmTestFormat.alarmDoPanel.textBox6.Text == "")
                        {
                            AlarmTestFormat.alarmDoPanel.textBox6.Text = ctyName;
                        }
                        else
                        {
                            AlarmTestFormat.alarmDoPanel.textBox6.Text += "、" + ctyName;
                        }
                    }
                    
                    NoExist = "";
                    NoExistNum = 0;
                    //用颜色和区域文件显示警报中选择的区域 2008-09-18
                    if (property.发生区域显示)
                    {
                        using (Graphics g = this.map.ViewWidget.CreateGraphics())
                        {
                            if (c_arrayRegion != null && c_arrayRegion.Length != 0)
                            {
                                for (int nj = 0; nj < c_arrayRegion.Length; nj++)
                                {
                                    string RegionName = c_arrayRegion[nj];
                                    int pntNum;
                                    unsafe
                                    {
                                        float* arrayRegion = getAllRegionBoundaryByName(RegionName, out pntNum);
                                        if (arrayRegion == null)
                                        {
                                            NoExistNum++;
                                            if (NoExist == "") NoExist += RegionName;
                                            else NoExist += "、" + RegionName;
                                        }
                                        if (arrayRegion != null)
                                        {
                                            int pntNum1;
                                            int start = 1;
                                            for (int number = 0; number < (int)(arrayRegion[0]); number++)
                                            {
                                                pntNum1 = (int)arrayRegion[start];
                                                start++;
                                                PointF[] pointF = new PointF[pntNum1];
                                                for (int i = 0; i < pntNum1; i++)
                                                {
                                                    float px = 0, py = 0;
                                                    map.MemTY(arrayRegion[start], arrayRegion[start + 1], ref px, ref py);
                                                    start += 2;
                                                    pointF[i].X = px;
                                                    pointF[i].Y = py;
                                                }
                                                
                                                SolidBrush sb = new SolidBrush(Color.Yellow);
                                                if (this.c_AlarmColor == "黄色") sb.Color = Color.Yellow;
                                                else if (this.c_AlarmColor == "红色") sb.Color = Color.Red;
                                                else if (this.c_AlarmColor == "蓝色") sb.Color = Color.Blue;
                                                else if (this.c_AlarmColor == "橙色") sb.Color = Color.Orange;

                                                g.FillPolygon(sb, pointF);
                                                sb.Dispose();
                                            }

                                        }
                                    }
                                }
                                if (NoExistNum != 0 && !GlobalRes.noMessageBox)
                                {
                                    MessageBox.Show("共有" + this.NoExist + NoExistNum.ToString() + "个县不匹配"
                                        , "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                                property.无法匹配区域 = NoExistNum;

                            }
                            else{
                                // A null list left by CLEAR_REGION is turned into an empty one
                                // here.
                                c_arrayRegion = new string[0];
                            }
                        }

                    }
                }
                
            }

            // Final Show after either mode, matching what HandleMessageFromPanel does.
            this.map.ViewWidget.glControl.GetGraphic().Show();

        }

    }
}
