using System;
using System.Reflection;
using System.Windows.Forms;
using GridExtensions;
using IAQDevice;
using Xunit;

namespace Tests
{
    /// <summary>The cell views the monitor grid (IAQGrid) and the archive grid (ArchiveGrid) ask BaseGrid for.</summary>
    public class GridViewTests
    {
        [Theory]
        [InlineData(IAQ.Fields.Status, typeof(CubStatus))]
        [InlineData(IAQ.Fields.Name, typeof(SerialNoView))]
        [InlineData(IAQ.Fields.Group, typeof(GroupView))]
        [InlineData(IAQ.Fields.Log, typeof(DatalogView))]
        [InlineData(IAQ.Fields.LogControl, typeof(LogControlView))]
        [InlineData(IAQ.Fields.Radio, typeof(WirelessStatus))]
        [InlineData(IAQ.Fields.Calibration, typeof(CalibrateView))]
        [InlineData(IAQ.Fields.Firmware, typeof(FirmwareView))]
        [InlineData(IAQ.Fields.Interval, typeof(ArchiveDataView))]
        public void EachGridColumnGetsTheViewBuiltForIt(IAQ.Fields field, Type view)
        {
            using (TestFolder folder = new TestFolder())
            using (BaseGrid grid = new BaseGrid())
            {
                // ArchiveGrid asks for its Interval column with no monitor.
                IAQ cub = field == IAQ.Fields.Interval ? null
                    : new IAQ("Q0102030405060708090A", Configuration.Folders.InstrumentFolder("Q0102030405060708090A", "A"), "A");
                grid.Redim(2, 2);
                grid.CreateExpandableControl(cub, field, 1, 1);

                Assert.IsType(view, grid.GetLinkedControl(1, 1).Control);
                Assert.IsType<ExpandableCellView>(grid[1, 1].View);
            }
        }

        [Fact]
        public void ArchiveButtonClickRaisesButtonEventWithItsText()
        {
            using (Form form = new Form())
            {
                BaseGrid grid = new BaseGrid { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Show();
                grid.Redim(2, 5);
                grid.CreateExpandableControl(null, IAQ.Fields.Interval, 1, 3);
                ButtonExpandableView view = (ButtonExpandableView)grid.GetLinkedControl(1, 3).Control;
                string pressed = null;
                view.ButtonEvent += (cub, text) => pressed = text;
                // The grid measures the view, which lays out its buttons; painting enables them.
                grid.AutoSizeCells();
                view.Refresh();
                Application.DoEvents();

                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 8, 8, 0);
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { click });
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { click });

                Assert.Equal("MultiData1", pressed);
            }
        }
    }
}
