/*
 * Holds the property-grid settings for C_Alarm: a read-only version string, the two selection
 * modes and the region-display switch that ProcessMouseDown and Draw read, and the mismatch count
 * they write back.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace renvofen.micaps3
{
    //Alarm_Test
    public class C_Alarm_Property:C_ChartBase_Property
    {
        public C_Alarm_Property()
        {
            this.appVersion="1.0";
            this.selDown = false; this.selRegion = false; this.drawCheck = false;
        }
        string appVersion;
        bool selDown = false, selRegion = false;
        bool drawCheck = false;
        int noRegionNumber;

        #region property
        [Description("版本"), ReadOnly(true), Category("基本设置")]
        public string 版本
        {
            get { return appVersion; }
            set { appVersion = value; }
        }
        [Category("基本设置"), Description("单击选择")]
        public bool 单击选择
        {
            get { return selDown; }
            // Turning single-click selection on clears region selection, so the two modes can't
            // both be on.
            set 
            {
                selDown = value;
                if (selDown)
                {
                    selRegion = false;
                }
            }
        }

        [Category("基本设置"), Description("区域选择")]
        public bool 区域选择
        {
            get { return selRegion; }
            // The setter only shows a notice and stores nothing. Since selDown's setter only ever
            // sets selRegion to false, this property always reads false.
            set { MessageBox.Show("暂时不能使用该功能,下一步需要完善初始化信息文件和区域选择规则后可以使用该功能,请使用窗口界面上的行政区域选择!");  }
        }

        [Category("基本设置"), Description("发生区域显示")]
        public bool 发生区域显示
        {
            get { return drawCheck; }
            set { drawCheck = value; }
        }
        
        [Description("无法匹配区域"), Category("基本设置")]
        public int 无法匹配区域
        {
            get { return noRegionNumber; }
            set { noRegionNumber = value; }
        }
        #endregion
   
    }

}
