// Stand-in for the host weather-map program, which can't be had: the types its plug-ins build on,
// with only the members that the warning signal plug-in uses.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using basic.OPENGL;

namespace renvofen.micaps3
{
    /// <summary>Answers whether a plug-in reads a data file; the host asks each one it loads.</summary>
    public abstract class TestFormatClass
    {
        public string deployPath;
        public string registeredName;

        public string RegisteredName
        {
            get { return registeredName; }
        }

        public abstract string TestFormatByFileName(string filename);
        public abstract string TestFormatByXmlFlag(string xmlFlag);
        public abstract string TestFormatByHeader(string header);
    }

    public delegate void UIMessage(string type, object param);

    /// <summary>A plug-in module with its own toolbar buttons and map input.</summary>
    public interface IUserMessageHandler
    {
        string RegisteredName { get; }
        void InitializedUI(C_Map map0, Panel viewArea, MenuStrip ms, ToolStrip ts, ref ArrayList userAddedTool);
        void Resize(int width, int height);
        void MapMessageHandler(C_Map map0, int mouseId, int actionId, int KEYStatus, Point scrPos, PointF lonlat, ArrayList objectsOnGraphic);
        event UIMessage createdMessages;
        bool CreateUIMessage { get; }
    }

    /// <summary>The toolbar buttons that a module hands to the host.</summary>
    public class UserAddedToolButtons
    {
        public string RegisteredName;
        public ToolStripButton[] AddedButtons;
    }

    /// <summary>A map layer made from a data file.</summary>
    public abstract class C_ChartBase
    {
        public C_Map map;
        public string cb_filename;
        public int cb_fileType;

        public abstract object GetPropertyInstance();
        public abstract void AddLayer(ArrayList list);
        public abstract string Description();
        public abstract string ReadFile(string filename);
        public abstract int Z_Order { get; set; }
        public abstract void Draw(GLGraphics g);
        public abstract string ReadXmlFile(string filename);
        public abstract string ReadDB(object parameter);
        public abstract DateTime NextDateTime();
        public abstract DateTime PreviousDateTime();
        public abstract void ProcessMouseDown(int mouseId, int statusId, int KEYStatus, int x, int y);
    }

    /// <summary>Base of the settings that the host shows in its property grid.</summary>
    public class C_ChartBase_Property
    {
    }

    /// <summary>A layer with the order it is painted in, lowest first.</summary>
    public class LayerZOrder
    {
        public object obj;
        public int zOrder;
    }

    public static class GlobalRes
    {
        public const string MainModuleName = "RENVOFEN_MICAPS3_MAIN";
        /// <summary>The module that gets map input.</summary>
        public static string currentToolBarRegisterModualName = MainModuleName;
        public static bool haveReadRegionData;
        public static TextWriter micapsLog;
        public static bool noMessageBox;

        /// <summary>Whether (x, y) lies inside the polygon of the first n points (even-odd rule).</summary>
        public static bool ptInRegion2(float x, float y, int n, PointF[] points)
        {
            bool inside = false;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                if ((points[i].Y > y) != (points[j].Y > y) &&
                    x < (points[j].X - points[i].X) * (y - points[i].Y) / (points[j].Y - points[i].Y) + points[i].X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
