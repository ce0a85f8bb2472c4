// Stand-in for the SourceGrid grid library: the DevAge.Drawing helpers the grid's callers use.
using System.Drawing;

namespace DevAge.Drawing
{
    /// <summary>
    /// Handed to a cell view while it is measured; Graphics is the grid's.
    /// </summary>
    public class MeasureHelper
    {
        public MeasureHelper(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; private set; }

        // What a plain text cell measures: its value as text and the font to use when the view has none.
        internal string Text;
        internal Font Font;
    }

    /// <summary>
    /// Border drawn round selected cells; a value type, so callers copy it out, change it and assign it back.
    /// </summary>
    public struct RectangleBorder
    {
        internal RectangleBorder(Color color, int width)
        {
            Color = color;
            Width = width;
        }

        internal Color Color;
        internal int Width;

        public void SetWidth(int width)
        {
            Width = width;
        }
    }
}

namespace DevAge.Drawing.VisualElements
{
    // The callers import this namespace and use nothing from it.
    internal static class NamespaceAnchor
    {
    }
}
