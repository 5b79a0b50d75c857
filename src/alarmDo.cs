using System;
using System.Windows.Forms;

namespace renvofen.micaps3
{
    /// <summary>
    /// The warning signal panel: warning type, colour and the counties it covers, passed on to the
    /// alarm layers through arrayPass.
    /// </summary>
    public partial class alarmDo : Form, alarmDoIF
    {
        public event UIAlarmDoPanel arrayPass;

        public alarmDo()
        {
            InitializeComponent();
            comboBox1.SelectedIndex = 0;
            comboBox2.SelectedIndex = 0;
        }

        //显示：把颜色和区域名称传给预警图层
        private void button1_Click(object sender, EventArgs e)
        {
            if (arrayPass != null)
                arrayPass(comboBox2.Text, textBox6.Text.Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries));
        }

        //清除：清空区域名称和图层中的区域
        private void button2_Click(object sender, EventArgs e)
        {
            textBox6.Text = "";
            if (arrayPass != null)
                arrayPass("CLEAR_REGION", null);
        }

        //输出：关闭面板
        private void button5_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
