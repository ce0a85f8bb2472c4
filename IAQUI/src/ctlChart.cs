using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IAQDevice;
using log4net;
using ZedGraph;

namespace IAQUI
{
    /// <summary>
    /// Plots the records of a list of monitors or archived monitors over time, one curve per
    /// quantity each item has checked. Every quantity has its own Y axis, titled as frmScales
    /// looks them up ("PID", "Temp", "RH", "Atm").
    /// </summary>
    public partial class ctlChart : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ctlChart));

        private List<IPlottableItem> _items = new List<IPlottableItem>();

        private static readonly Color[] _colours = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange,
            Color.Purple, Color.Brown, Color.Teal, Color.Magenta, Color.Olive, Color.Black };

        public ctlChart()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the graph with the items' data. Items with nothing checked or no data are left
        /// out; temperature and pressure are shown in the units of the first item plotted.
        /// </summary>
        public void Reset(string title, List<IPlottableItem> items)
        {
            _items = items;
            GraphPane pane = zedGraphControl1.GraphPane;
            pane.CurveList.Clear();
            pane.YAxisList.Clear();
            pane.Title.Text = title;
            pane.XAxis.Title.Text = Language.Language.Date;
            pane.XAxis.Type = AxisType.Date;

            int pid = -1, temp = -1, rh = -1, atm = -1;
            int tempUnits = -1, pressUnits = -1;
            int colour = 0;
            foreach (IPlottableItem item in items)
            {
                if (!item.PlotAny || !item.hasData)
                    continue;

                IData data = item.PlotData;
                if (tempUnits < 0)
                {
                    // As in the group CSV export: any units other than degC / mBar are the second form.
                    tempUnits = (data.TemperatureUnits == "degC") ? 0 : 1;
                    pressUnits = (data.PressureUnits == "mBar") ? 0 : 1;
                }

                PointPairList pidList = new PointPairList();
                PointPairList tempList = new PointPairList();
                PointPairList rhList = new PointPairList();
                PointPairList atmList = new PointPairList();
                foreach (DataStoreRecord r in data.Records)
                {
                    double x = new XDate(r.TimeStamp);
                    if (r.IsValidSignal)
                        pidList.Add(x, r.Value);
                    if (r.IsValidTemperature)
                        tempList.Add(x, r.GetTemperatureValue(tempUnits));
                    if (r.IsValidHumidity)
                        rhList.Add(x, r.Humidity);
                    if (r.IsValidPressure)
                        atmList.Add(x, r.GetPressureValue(pressUnits));
                }

                Color c = _colours[colour++ % _colours.Length];
                if (item.PlotPID)
                    AddCurve(pane, ref pid, "PID", item.NameOrId + " " + Language.Language.PID, pidList, c, SymbolType.None);
                if (item.PlotTemperature)
                    AddCurve(pane, ref temp, "Temp", item.NameOrId + " " + Language.Language.Temperature, tempList, c, SymbolType.Circle);
                if (item.PlotHumidity)
                    AddCurve(pane, ref rh, "RH", item.NameOrId + " " + Language.Language.Humidity, rhList, c, SymbolType.Triangle);
                if (item.PlotPressure)
                    AddCurve(pane, ref atm, "Atm", item.NameOrId + " " + Language.Language.Pressure, atmList, c, SymbolType.Square);
            }

            // The pane needs one Y axis to draw, even with nothing to plot.
            if (pane.YAxisList.Count == 0)
                pane.AddYAxis("");

            log.Debug("Chart " + title + ": " + pane.CurveList.Count + " curves");
            zedGraphControl1.AxisChange();
            zedGraphControl1.Invalidate();
        }

        /// <summary>
        /// Adds a curve on the axis with the given title, creating that axis on first use.
        /// </summary>
        private void AddCurve(GraphPane pane, ref int axis, string axisTitle, string label, PointPairList points, Color colour, SymbolType symbol)
        {
            if (axis < 0)
            {
                axis = pane.AddYAxis(axisTitle);
                pane.YAxisList[axis].MajorGrid.IsVisible = (axis == 0);
            }
            LineItem curve = pane.AddCurve(label, points, colour, symbol);
            curve.Symbol.Size = 4;
            curve.YAxisIndex = axis;
        }

        private void btnScales_Click(object sender, EventArgs e)
        {
            using (frmScales scales = new frmScales())
            {
                scales.Items = _items;
                scales.Graph = zedGraphControl1;
                scales.ShowDialog(this);
            }
        }
    }
}
