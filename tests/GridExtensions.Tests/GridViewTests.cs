/*
 * Checks that BaseGrid builds the expected view for each monitor field, that a click on an archive
 * row's button reports that button's text, and that the bump cell shows green for a pass and red
 * for a fail. It also checks that a monitor whose grid has been disposed can still change its log
 * state. Each grid test sizes the grid with Redim before placing a control in cell (1, 1) or (1,
 * 3), because CreateExpandableControl needs that cell to exist. Private members are reached by
 * reflection, and a click is replayed through Control's protected mouse handlers.
 */
using System;
using System.Drawing;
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
                // Redim(2, 2) gives the grid rows and columns 0 and 1, so the cell at (1, 1)
                // exists before a control is placed in it.
                grid.Redim(2, 2);
                grid.CreateExpandableControl(cub, field, 1, 1);

                // The control placed over the cell must be the field's own view, while the cell
                // itself must carry the ExpandableCellView that hosts it.
                Assert.IsType(view, grid.GetLinkedControl(1, 1).Control);
                Assert.IsType<ExpandableCellView>(grid[1, 1].View);
            }
        }

        [Fact]
        public void ArchiveButtonClickRaisesButtonEventWithItsText()
        {
            // The grid is docked into a form that is shown, so the grid and its view get window
            // handles and can lay out and paint.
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

                // A left press at (8, 8), just inside the view's top-left corner, must land on its
                // first button, whose text is MultiData1.
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 8, 8, 0);
                // OnMouseDown and OnMouseUp are protected on Control, so reflection calls them to
                // send a press and release to the view as a click would.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { click });
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { click });

                Assert.Equal("MultiData1", pressed);
            }
        }

        [Fact]
        public void BumpCellIsGreenForAPassedTestAndRedForAFailedOne()
        {
            using (new TestFolder())
            {
                IAQ cub = new IAQ("Q0102030405060708090A") { BumpDate = new DateTime(2024, 3, 5, 12, 0, 0) };
                foreach (bool passed in new[] { true, false })
                {
                    // Inside the default pass band 95..105, or below it.
                    cub.BumpResult = passed ? 100 : 50;
                    using (BumpView view = new BumpView(null, cub, 1, 1) { Size = new Size(300, 40) })
                    using (Bitmap bmp = new Bitmap(300, 40))
                    {
                        // A pixel counts as green or red only when that channel beats both of the
                        // others by more than 60. Greys, white and pale edges are therefore not
                        // counted.
                        view.DrawToBitmap(bmp, new Rectangle(0, 0, 300, 40));
                        int green = 0, red = 0;
                        for (int x = 0; x < bmp.Width; x++)
                            for (int y = 0; y < bmp.Height; y++)
                            {
                                Color p = bmp.GetPixel(x, y);
                                if (p.G > p.R + 60 && p.G > p.B + 60) green++;
                                if (p.R > p.G + 60 && p.R > p.B + 60) red++;
                            }
                        // A passed test must show some green and no red, and a failed one the
                        // reverse. The message reports both counts when the check fails.
                        Assert.True(passed ? green > 0 && red == 0 : red > 0 && green == 0, "green " + green + ", red " + red);
                    }
                }
            }
        }

        [Theory]
        [InlineData(IAQ.Fields.LogControl)]
        [InlineData(IAQ.Fields.Group)]
        public void ACellDisposedWithItsGridIgnoresItsMonitorsLaterLogState(IAQ.Fields field)
        {
            using (new TestFolder())
            {
                IAQ cub = new IAQ("Q0102030405060708090A");
                using (BaseGrid grid = new BaseGrid())
                {
                    grid.Redim(2, 2);
                    // When the using block ends, the grid and its cell are disposed, but cub lives
                    // on. Record.Exception then captures anything the later setter throws,
                    // including from handlers the cell left on the monitor.
                    grid.CreateExpandableControl(cub, field, 1, 1);
                }
                // The monitor lives on and reports that it has started logging, as a read of its log state does.
                Assert.Null(Record.Exception(() => typeof(IAQ).GetProperty("IsLogging").SetValue(cub, true)));
            }
        }
    }
}
