/*
 * SourceGrid cell built from its display text. Its only member is a constructor that passes the
 * text to the base cell, so it behaves exactly like a plain cell under its own type.
 */
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using System.Xml.Serialization;

using SourceGrid;
using SourceGrid.Cells.Models;
using SourceGrid.Cells.Views;
using SourceGrid.VisualModels;
using SourceGrid.Cells;
using SourceGrid.Cells.Editors;

using IAQDevice;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

using Language;
using Configuration;
namespace GridExtensions
{
    public class ExpandableCell : SourceGrid.Cells.Cell
    {
        public ExpandableCell(string text)
            : base(text)
        {
        }
    }
}
