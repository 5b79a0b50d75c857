/*
 * Adds a warning-signal panel to a map host and answers the host's format tests for this module's
 * data. InitializedUI has to run first: it stores the map and view area, builds the hidden alarmDo
 * form inside the view, and adds a toolbar button that is handed back to the host. The button
 * toggles the panel. Showing it fires "DataReady" with the alarm.txt path and marks this module as
 * the current toolbar owner; hiding it fires "DELETEDATA" and gives ownership back to the main
 * module. Map clicks look up a county name through a native call and write it into the panel. The
 * panel is held in a static field, so every instance shares it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace renvofen.micaps3
{
	/// <summary>
	/// Plug-in entry for the warning signal panel; registers under RENVOFEN_MICAPS3_ALARM and
	/// answers format tests for its own data files.
	/// </summary>
	public class AlarmTestFormat:TestFormatClass, IUserMessageHandler
	{
		public AlarmTestFormat()
		{
            // Folder the toolbar icon is loaded from in InitializedUI.
            this.deployPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "modual\\alarm";  
			this.registeredName = "RENVOFEN_MICAPS3_ALARM";
            createUIMessage = true;
		}        
        protected C_Map map;
        public C_Map Map
        {
            set { map = value; }
            get{ return map; }
        }

        public Panel viewA;
        /// <summary>
        /// Static and shared by all instances; ButtonClicked rebuilds it if it is null or disposed.
        /// </summary>
        public static alarmDo alarmDoPanel;
        
        public void InitializedUI( C_Map map0, System.Windows.Forms.Panel viewArea, System.Windows.Forms.MenuStrip ms, System.Windows.Forms.ToolStrip ts
		 ,ref System.Collections.ArrayList userAddedTool)
		{
            map = map0;
            viewA = viewArea;
            

            alarmDoPanel = new alarmDo();
            // Centres the panel vertically at the left edge; a view 600 high with a panel 200 high
            // gives y = 200.
            alarmDoPanel.Location = new Point(0, (viewA.Height - alarmDoPanel.Height) / 2);
            // A form must stop being top-level before it can be given a parent control, so this
            // has to come before the Parent assignment.
            alarmDoPanel.TopLevel = false;
            alarmDoPanel.Parent = viewArea;
            alarmDoPanel.Visible = false;

            ToolStripSeparator separator = new ToolStripSeparator();

            ToolStripButton alarmDoToolStripButton = new System.Windows.Forms.ToolStripButton();
            // Image.FromFile throws if alarm.ico is missing from the deploy folder, which aborts
            // the rest of the setup.
            alarmDoToolStripButton.Image = Image.FromFile(this.deployPath+"\\alarm.ico");
            alarmDoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            alarmDoToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            alarmDoToolStripButton.Name = "alarmDoToolStripButton";
            alarmDoToolStripButton.Size = new System.Drawing.Size(23, 22);
            alarmDoToolStripButton.Text = "&预警信号制作";
            alarmDoToolStripButton.Click += new System.EventHandler(ButtonClicked);

            //监听dlg中的输出按钮，用于删除alarm.txt文件            
            alarmDoPanel.button5.Click += new EventHandler(this.btn_clicked);
            ts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {separator, alarmDoToolStripButton});
            // The host receives the buttons as an array under the module's registered name.
            ToolStripButton[] boundedToolStripButton = new ToolStripButton[1];
            boundedToolStripButton[0] = alarmDoToolStripButton;

            // Hands the module's buttons on to the host.
            UserAddedToolButtons userToolButtons
                = new UserAddedToolButtons();
            userToolButtons.RegisteredName = "RENVOFEN_MICAPS3_ALARM";
            userToolButtons.AddedButtons = boundedToolStripButton;
            userAddedTool.Add(userToolButtons);
                                   
        }

        public void Resize(int width, int height)
        {            
            // Ignores the passed size and re-centres against viewA's current height, so
            // InitializedUI must have run first.
            alarmDoPanel.Location = new Point(0, (viewA.Height - alarmDoPanel.Height) / 2);
            alarmDoPanel.AutoSize = false;
        }

        public Point lastpoint;
        public Point currpoint;
        public string ctyName;

        private int lengthx, lengthy;

        //在地图上显示 预警信号 地图上的当前位置
        public void MapMessageHandler(C_Map map0, int mouseId, int actionId, int KEYStatus, Point scrPos, PointF lonlat, ArrayList objectsOnGraphic)
		{
            // Calls with actionId 0 are ignored; only mouseId 0 triggers the county lookup.
            if (actionId == 0)
                return;

            if (mouseId == 0)
            {
                // Native lookup from longitude and latitude; the result is also kept in ctyName.
                ctyName = countyNameFromRegion(lonlat.X, lonlat.Y);
                alarmDoPanel.textBox6.Text = ctyName;
            }
		}
		
        /// <summary>
        /// Explicit interface member that forwards to the inherited RegisteredName.
        /// </summary>
        string IUserMessageHandler.RegisteredName
        {
            get { return this.RegisteredName; }
        }

        [DllImport("micapsBaseA.dll")]
        public static extern string countyNameFromRegion(float x, float y);

        public event UIMessage createdMessages;

        public void FireUIMessage(string type, object param)
        {
            // Without a subscriber, no message is sent.
            if (createdMessages != null)
                createdMessages(type, param);
        }

        public bool createUIMessage;//this isnot controled by the user;
        public bool CreateUIMessage
        {
            get
            {
                return createUIMessage;
            }
        }               

        public void ButtonClicked(object sender, System.EventArgs e)
        {
            // A closed panel is disposed, so a new one is built, and its output button has to be
            // wired again.
            if (alarmDoPanel == null || alarmDoPanel.IsDisposed)
            {
                alarmDoPanel = new alarmDo();
                alarmDoPanel.Location = new Point(0, (viewA.Height - alarmDoPanel.Height) / 2);
                alarmDoPanel.TopLevel = false;
                alarmDoPanel.Parent = viewA;
                alarmDoPanel.Visible = false;
                alarmDoPanel.button5.Click += new EventHandler(this.btn_clicked);
            }
            // Each click flips visibility, so the same button both opens and closes the panel.
            alarmDoPanel.Visible = !alarmDoPanel.Visible;
            string fileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "modual\\alarm\\alarm.txt";
            if (alarmDoPanel.Visible)
            {
                alarmDoPanel.BringToFront();
                // Global state that tells the host which module owns the toolbar while the panel
                // is open.
                GlobalRes.currentToolBarRegisterModualName = "RENVOFEN_MICAPS3_ALARM";
                this.FireUIMessage("DataReady", fileName);
            }
            else
            {
                this.FireUIMessage("DELETEDATA", fileName);
                GlobalRes.currentToolBarRegisterModualName = "RENVOFEN_MICAPS3_MAIN";
            }
        }

        public void btn_clicked(object sender, EventArgs e)
        {
            // Fires the same delete message as hiding the panel, but leaves the panel visible.
            string fileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "modual\\alarm\\alarm.txt";
            this.FireUIMessage("DELETEDATA", fileName);
        }

        /// <summary>
        /// Splits a line into tokens of digits, '.', '-', ASCII letters or chars above 128; slot 0
        /// holds the count and tokens start at slot 1. Only the first 100 chars are scanned.
        /// </summary>
        public static string[] ToStringArray(string line)
        {
            // 100 slots are enough, because tokens need a separator between them: 100 scanned
            // chars give at most 50 tokens, in slots 1 to 50.
            string[] sa = new string[100];
            int posStart = -1;
            bool inToken = false;
            // Starts at 1 because slot 0 is kept for the count.
            int numfound = 1;
            int Len = 0;

            if (line.Length < 100)
            {
                Len = line.Length;
            }
            else
            {
                Len = 100;
            }

            for (int i = 0; i < Len; i++)
            {
                // Chars above 128 count as token chars, so Chinese text forms tokens; everything
                // else, spaces included, separates them.
                if (line[i] >= '0' && line[i] <= '9' ||
                     line[i] == '.' || line[i] == '-' ||
                     (line[i] >= 'a' && line[i] <= 'z')
                      || (line[i] >= 'A' && line[i] <= 'Z') ||
                       line[i] > 128)
                {
                    if (!inToken)
                    {
                        inToken = true;
                        posStart = i;
                    }
                }
                else
                {
                    if (inToken)
                    {
                        inToken = false;
                        sa[numfound] = line.Substring(posStart, i - posStart);
                        numfound++;
                    }
                }
            }

            // A token still open at the scan end is kept up to that end; "diamond 121" gives
            // {"2","diamond","121"}.
            if (inToken)
            {
                sa[numfound] = line.Substring(posStart, Len - posStart);
                numfound++;
            }

            // The count is stored as a string, and callers parse it back with Convert.ToInt32.
            sa[0] = Convert.ToString(numfound - 1);
            return sa;
        }
        //覆盖基类方法
        public override string TestFormatByFileName(string filename)
        {                                    
            // Files are never recognised by name alone.
            return "no";
        }
        public override string TestFormatByXmlFlag(string xmlFlag)
        {
            // Only an exact, case-sensitive match is accepted.
            if (xmlFlag == "RENVOFEN_MICAPS3_ALARM")
            {
                return "yes";
            }
            else
            {
                return "no";
            }
        }
        public override string TestFormatByHeader(string header)
        {
            string back = "no";
            string[] sa = ToStringArray(header);
           
            // Fewer than two tokens cannot hold "diamond 121".
            if(Convert.ToInt32(sa[0])<2)
            {
                return back;
            }
            if (sa[0] == "0")
            {
                //说明首行中没有数字
                return back;
            }
            
            // The keyword match ignores case, so "diamond 121" passes, but "diamond 121 自动" is
            // refused because "自动" is searched for in the whole header, not only in the first 100
            // chars.
            if (sa[1].Trim().ToUpper() == "DIAMOND" && sa[2].Trim() == "121")
            {
                if (header.IndexOf("自动") >= 0)
                {
                    return back;
                }
                else
                {
                    back = "yes";
                }                
            }
            return back;
        }
    }

}
