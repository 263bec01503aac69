// Stand-in for the System.Drawing.Extended graphics helper (ExtendedGraphics: rounded rectangles), written from this project's callers.
using System.Drawing.Drawing2D;

namespace System.Drawing.Extended
{
    /// <summary>Draws and fills rectangles whose chosen corners are rounded with the given radius.</summary>
    public class ExtendedGraphics
    {
        public ExtendedGraphics(Graphics graphics) { Graphics = graphics; }

        public Graphics Graphics { get; private set; }

        public void DrawRoundRectangle(Pen pen, float x, float y, float width, float height, float radius, bool roundTopLeft, bool roundTopRight, bool roundBottomLeft, bool roundBottomRight)
        {
            using (var path = GetRoundedRect(x, y, width, height, radius, roundTopLeft, roundTopRight, roundBottomLeft, roundBottomRight))
                Graphics.DrawPath(pen, path);
        }

        public void FillRoundRectangle(Brush brush, float x, float y, float width, float height, float radius, bool roundTopLeft, bool roundTopRight, bool roundBottomLeft, bool roundBottomRight)
        {
            using (var path = GetRoundedRect(x, y, width, height, radius, roundTopLeft, roundTopRight, roundBottomLeft, roundBottomRight))
                Graphics.FillPath(brush, path);
        }

        /// <summary>Outline running clockwise from the top-left corner; a corner not rounded is a right angle.</summary>
        static GraphicsPath GetRoundedRect(float x, float y, float width, float height, float radius, bool tl, bool tr, bool bl, bool br)
        {
            var path = new GraphicsPath();
            float d = Math.Max(0f, Math.Min(radius * 2, Math.Min(width, height)));
            if (d <= 0) { path.AddRectangle(new RectangleF(x, y, Math.Max(0, width), Math.Max(0, height))); return path; }
            if (tl) path.AddArc(x, y, d, d, 180, 90); else path.AddLine(x, y, x, y);
            if (tr) path.AddArc(x + width - d, y, d, d, 270, 90); else path.AddLine(x + width, y, x + width, y);
            if (br) path.AddArc(x + width - d, y + height - d, d, d, 0, 90); else path.AddLine(x + width, y + height, x + width, y + height);
            if (bl) path.AddArc(x, y + height - d, d, d, 90, 90); else path.AddLine(x, y + height, x, y + height);
            path.CloseFigure();
            return path;
        }
    }
}
