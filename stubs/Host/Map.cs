// Stand-in for the host weather-map program, which can't be had: its map, drawn with GDI+ in place of
// the host's OpenGL renderer, under a fixed linear projection of a small area near 114E 30.5N.
using System;
using System.Drawing;
using System.Windows.Forms;
using basic.OPENGL.Entities;

namespace renvofen.micaps3
{
    public class C_Map
    {
        public MapView ViewWidget = new MapView();
        public float west = 113.9f, east = 114.5f, south = 30.3f, north = 30.8f;

        /// <summary>Longitude and latitude to a point on the map control.</summary>
        public void MemTY(float lon, float lat, ref float x, ref float y)
        {
            x = (lon - west) / (east - west) * ViewWidget.ClientSize.Width;
            y = (north - lat) / (north - south) * ViewWidget.ClientSize.Height;
        }

        /// <summary>A point on the map control to longitude and latitude.</summary>
        public void RevScrTY(float x, float y, ref float lon, ref float lat)
        {
            lon = west + x / ViewWidget.ClientSize.Width * (east - west);
            lat = north - y / ViewWidget.ClientSize.Height * (north - south);
        }
    }

    /// <summary>The map control; it is its own drawing surface.</summary>
    public class MapView : Control
    {
        readonly basic.OPENGL.GLGraphics graphic;

        public MapView()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.Honeydew;
            graphic = new basic.OPENGL.GLGraphics(this);
        }

        public MapView glControl
        {
            get { return this; }
        }

        public basic.OPENGL.GLGraphics GetGraphic()
        {
            return graphic;
        }

        public void Redraw()
        {
            Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            graphic.graphics = e.Graphics;
            base.OnPaint(e);
        }
    }
}

namespace basic.OPENGL
{
    /// <summary>Draws on the map during its paint; Show() repaints the map.</summary>
    public class GLGraphics
    {
        readonly renvofen.micaps3.MapView control;
        public Graphics graphics;

        public GLGraphics(renvofen.micaps3.MapView control)
        {
            this.control = control;
        }

        public void FillPolygon(SolidBrushs brush, PointF[] points)
        {
            using (SolidBrush b = new SolidBrush(brush.Color))
            {
                graphics.FillPolygon(b, points);
            }
        }

        public void Show()
        {
            control.Redraw();
        }
    }
}

namespace basic.OPENGL.Entities
{
    public class SolidBrushs
    {
        public Color Color;

        public SolidBrushs(Color color)
        {
            Color = color;
        }
    }
}
