/*
 * Lets the user set the minimum and maximum of four Y axes on a ZedGraph graph supplied by the
 * caller. On load it finds each axis by its title text ("RH", "Atm", "Temp", "PID") and copies the
 * axis range into the matching ctlScale control. It also takes pressure and temperature units from
 * the first plotted item that has data, then subscribes the handlers. Range edits are pushed back
 * to the axis and the graph is redrawn, while auto-scale requests let ZedGraph recompute the range
 * and copy it back into the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IAQDevice;
using ZedGraph;

namespace IAQUI
{
    public partial class frmScales : Form
    {
        /// <summary>
        /// Scanned in Load, so it must be assigned before the form is shown or the foreach throws.
        /// </summary>
        public List<IAQDevice.IPlottableItem> Items { get; set; }
        /// <summary>
        /// Must be assigned before the form loads, because every handler reads
        /// Graph.GraphPane.YAxisList.
        /// </summary>
        public ZedGraphControl Graph { get; set; }
        public frmScales()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base call runs first so that Closing subscribers can still set Cancel, and focus
        /// returns to the owner only when the close goes ahead.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
            {
                if (Owner != null)
                    Owner.Focus();
            }
        }

        /// <summary>
        /// Applies the user's range to the axis titled "PID". AxisChange recalculates the pane
        /// layout and Invalidate(true) repaints the control and its children. If no axis has that
        /// title, the edit is ignored.
        /// </summary>
        private void ctlScale4_ScaleChangedEvent(ctlScale sender, double min, double max)
        {
            var ax = Graph.GraphPane.YAxisList.FirstOrDefault(f => f.Title.Text == "PID");

            if (ax != null)
            {
                ax.Scale.Min = min;
                ax.Scale.Max = max;
                Graph.AxisChange();
                Graph.Invalidate(true);
            }
        }

        /// <summary>
        /// The axis is matched on "Temp", not on the control's own title "Temperature".
        /// </summary>
        private void ctlScale3_ScaleChangedEvent(ctlScale sender, double min, double max)
        {
            var ax = Graph.GraphPane.YAxisList.FirstOrDefault(f => f.Title.Text == "Temp");

            if (ax != null)
            {
                ax.Scale.Min = min;
                ax.Scale.Max = max;
                Graph.AxisChange();
                Graph.Invalidate(true);
            }
        }

        /// <summary>
        /// The pressure control drives the axis titled "Atm".
        /// </summary>
        private void ctlScale2_ScaleChangedEvent(ctlScale sender, double min, double max)
        {
            var ax = Graph.GraphPane.YAxisList.FirstOrDefault(f => f.Title.Text == "Atm");

            if (ax != null)
            {
                ax.Scale.Min = min;
                ax.Scale.Max = max;
                Graph.AxisChange();
                Graph.Invalidate(true);
            }

        }

        /// <summary>
        /// The humidity control drives the axis titled "RH".
        /// </summary>
        private void ctlScale1_ScaleChangedEvent(ctlScale sender, double min, double max)
        {
            var ax = Graph.GraphPane.YAxisList.FirstOrDefault(f => f.Title.Text == "RH");

            if (ax != null)
            {
                ax.Scale.Min = min;
                ax.Scale.Max = max;
                Graph.AxisChange();
                Graph.Invalidate(true);
            }
        }

        /// <summary>
        /// ResetAutoScale needs a Graphics to measure the axis, and the using block disposes it
        /// afterwards. After AxisChange has recomputed the scale, the resulting Min and Max are
        /// copied back so the control shows the range ZedGraph chose.
        /// </summary>
        private void ctlScale4_AutoScaleEvent(ctlScale sender)
        {
            using (Graphics g = CreateGraphics())
            {
                var ax = Graph.GraphPane.YAxisList.FirstOrDefault(f => f.Title.Text == "PID");
                if (ax != null)
                {
                    ax.ResetAutoScale(Graph.GraphPane, g);
                    Graph.AxisChange();
                    Graph.Invalidate(true);
                    ctlScale4.Min = ax.Scale.Min;
                    ctlScale4.Max = ax.Scale.Max;
                }
            }
        }

        /// <summary>
        /// Auto-scales the "Temp" axis in the same way as the PID handler.
        /// </summary>
        private void ctlScale3_AutoScaleEvent(ctlScale sender)
        {
            using (Graphics g = CreateGraphics())
            {
                var ax = Graph.GraphPane.YAxisList.FirstOrDefault(f => f.Title.Text == "Temp");
                if (ax != null)
                {
                    ax.ResetAutoScale(Graph.GraphPane, g);
                    Graph.AxisChange();
                    Graph.Invalidate(true);
                    ctlScale3.Min = ax.Scale.Min;
                    ctlScale3.Max = ax.Scale.Max;
                }
            }
        }

        /// <summary>
        /// Auto-scales the "Atm" axis in the same way as the PID handler.
        /// </summary>
        private void ctlScale2_AutoScaleEvent(ctlScale sender)
        {
            using (Graphics g = CreateGraphics())
            {
                var ax = Graph.GraphPane.YAxisList.FirstOrDefault(f => f.Title.Text == "Atm");
                if (ax != null)
                {
                    ax.ResetAutoScale(Graph.GraphPane, g);
                    Graph.AxisChange();
                    Graph.Invalidate(true);
                    ctlScale2.Min = ax.Scale.Min;
                    ctlScale2.Max = ax.Scale.Max;
                }
            }

        }

        /// <summary>
        /// Auto-scales the "RH" axis in the same way as the PID handler.
        /// </summary>
        private void ctlScale1_AutoScaleEvent(ctlScale sender)
        {
            using (Graphics g = CreateGraphics())
            {
                var ax = Graph.GraphPane.YAxisList.FirstOrDefault(f => f.Title.Text == "RH");
                if (ax != null)
                {
                    ax.ResetAutoScale(Graph.GraphPane, g);
                    Graph.AxisChange();
                    Graph.Invalidate(true);
                    ctlScale1.Min = ax.Scale.Min;
                    ctlScale1.Max = ax.Scale.Max;
                }
            }
        }

        private void frmScales_Load(object sender, EventArgs e)
        {
            IPlottableItem item = null;

            // Picks the first item that is both plotted and has data. If none qualifies, item
            // stays null and the units set in the designer remain.
            foreach (var itm in Items)
                if (itm.PlotAny && (itm.hasData))
                    {
                        item = itm;
                        break;
                }

            // Each control starts from the graph's current axis range. A missing axis leaves the
            // control at its designer value of 0 to 0.
            var ax = Graph.GraphPane.YAxisList.FirstOrDefault(f => f.Title.Text == "RH");
            if (ax != null)
            {
                ctlScale1.Min = ax.Scale.Min;
                ctlScale1.Max = ax.Scale.Max;
            }

            ax = Graph.GraphPane.YAxisList.FirstOrDefault(f => f.Title.Text == "Atm");
            if (ax != null)
            {
                ctlScale2.Min = ax.Scale.Min;
                ctlScale2.Max = ax.Scale.Max;
                // Only pressure and temperature take their units from the data; humidity and PID
                // keep the units set in the designer.
                if (item != null)
                    ctlScale2.Units = item.PlotData.PressureUnits;
            }

            ax = Graph.GraphPane.YAxisList.FirstOrDefault(f => f.Title.Text == "Temp");
            if (ax != null)
            {
                ctlScale3.Min = ax.Scale.Min;
                ctlScale3.Max = ax.Scale.Max;
                if (item != null)
                    ctlScale3.Units = item.PlotData.TemperatureUnits;
            }

            ax = Graph.GraphPane.YAxisList.FirstOrDefault(f => f.Title.Text == "PID");
            if (ax != null)
            {
                ctlScale4.Min = ax.Scale.Min;
                ctlScale4.Max = ax.Scale.Max;
            }

            // The handlers are attached only after the controls have been filled from the graph.
            ctlScale1.AutoScaleEvent += new ctlScale.AutoScaleDelegate(ctlScale1_AutoScaleEvent);
            ctlScale2.AutoScaleEvent += new ctlScale.AutoScaleDelegate(ctlScale2_AutoScaleEvent);
            ctlScale3.AutoScaleEvent += new ctlScale.AutoScaleDelegate(ctlScale3_AutoScaleEvent);
            ctlScale4.AutoScaleEvent += new ctlScale.AutoScaleDelegate(ctlScale4_AutoScaleEvent);

            ctlScale1.ScaleChangedEvent +=new ctlScale.ScaleChangedDelegate(ctlScale1_ScaleChangedEvent);
            ctlScale2.ScaleChangedEvent += new ctlScale.ScaleChangedDelegate(ctlScale2_ScaleChangedEvent);
            ctlScale3.ScaleChangedEvent += new ctlScale.ScaleChangedDelegate(ctlScale3_ScaleChangedEvent);
            ctlScale4.ScaleChangedEvent += new ctlScale.ScaleChangedDelegate(ctlScale4_ScaleChangedEvent);
        }

        /// <summary>
        /// Hide keeps the instance and its control values alive for the caller after OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            Hide();
        }

        /// <summary>
        /// Mirrors OK but reports Cancel. Changes already pushed to the graph are not undone.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Hide();
        }
    }
}
