/*
 * Tests the plug-in's parts without showing a window: AlarmTestFormat's yes/no answers for file
 * names, XML flags and headers, C_Alarm reading a layer file and its paint order, and the way
 * C_Alarm_Property appears in the property grid. The assembly attribute turns off parallel test
 * runs, because both test classes touch static state.
 */
using System.Collections;
using System.ComponentModel;
using System.IO;
using renvofen.micaps3;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlarmTests
{
    // The plug-in's format tests, its layer file and the layer's settings.
    public class PluginTests
    {
        [Fact]
        public void FormatTestsAcceptDiamond121HeadersOnly()
        {
            AlarmTestFormat format = new AlarmTestFormat();
            Assert.Equal("no", format.TestFormatByFileName("alarm.txt"));
            Assert.Equal("yes", format.TestFormatByXmlFlag("RENVOFEN_MICAPS3_ALARM"));
            Assert.Equal("no", format.TestFormatByXmlFlag("RENVOFEN_MICAPS3_MAIN"));
            // A "diamond 121" header is expected to be accepted regardless of case and with or
            // without the 预警信号 description; any other type number, a missing number, or an empty
            // string is rejected.
            Assert.Equal("yes", format.TestFormatByHeader("diamond 121 预警信号"));
            Assert.Equal("yes", format.TestFormatByHeader("DIAMOND 121"));
            Assert.Equal("no", format.TestFormatByHeader("diamond 121 自动站"));
            Assert.Equal("no", format.TestFormatByHeader("diamond 4 08 06 01"));
            Assert.Equal("no", format.TestFormatByHeader("diamond 自动站"));
            Assert.Equal("no", format.TestFormatByHeader("diamond x"));
            Assert.Equal("no", format.TestFormatByHeader(""));
        }

        [Fact]
        public void LayerFileIsReadByItsHeader()
        {
            // The constructor sets GlobalRes.micapsLog, loads the county library and the plug-ins,
            // and reads the base map before the layer code runs; the window is never shown.
            using (new MainForm())
            {
                string good = Path.GetTempFileName(), wrong = Path.GetTempFileName();
                // The double space is deliberate; Description is expected to return only the text
                // after the type number.
                File.WriteAllText(good, "diamond 121  暴雨预警\n");
                File.WriteAllText(wrong, "diamond 4 暴雨预警 121\n");
                C_Alarm layer = new C_Alarm(), other = new C_Alarm();

                Assert.Equal("Sucess", layer.ReadFile(good));
                Assert.Equal("暴雨预警", layer.Description());
                ArrayList list = new ArrayList();
                layer.AddLayer(list);
                Assert.Equal(101, ((LayerZOrder)list[0]).zOrder);
                // The test expects Z_Order to be shared by every C_Alarm, since setting it on one
                // changes what the other reports; 101 is restored for the tests that follow.
                other.Z_Order = 7;
                Assert.Equal(7, layer.Z_Order);
                other.Z_Order = 101;

                // Both strings are compared exactly as the layer returns them, spelling included.
                Assert.Equal("not streamline file", other.ReadFile(wrong));
                Assert.Equal("Failed", other.ReadFile(good + ".missing"));
            }
        }

        [Fact]
        public void PropertiesShowTheVersionReadOnlyAndClickSelectionKeepsAreaSelectionOff()
        {
            using (new MainForm())
            {
                C_Alarm_Property property = (C_Alarm_Property)new C_Alarm().GetPropertyInstance();
                PropertyDescriptorCollection shown = TypeDescriptor.GetProperties(property);
                Assert.True(shown["版本"].IsReadOnly);
                Assert.False(shown["单击选择"].IsReadOnly);
                property.单击选择 = true;
                Assert.True(property.单击选择);
                // Turning on click selection is expected to leave area selection off.
                Assert.False(property.区域选择);
            }
        }
    }
}
