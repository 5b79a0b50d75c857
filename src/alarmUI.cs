/*
 * Declares a delegate and interface for passing alarm colors and regions.
 */
using System.Windows.Forms;

namespace renvofen.micaps3
{
    public delegate void UIAlarmDoPanel(string alarmColor, string[] arrayRegion);

    //对实体类进行声明
    public interface alarmDoIF
    {
        event UIAlarmDoPanel arrayPass;
    }

}
