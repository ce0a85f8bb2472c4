/*
 * Wraps two spinners as the ends of a value scale: udTop holds Max and udBottom holds Min, with
 * title and units labels and an image between them. A change to either spinner, whether typed or
 * set through Max or Min, goes through ScaleChanged and raises ScaleChangedEvent with both current
 * values. The Auto Scale button only raises AutoScaleEvent, and its subscribers choose the new
 * limits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Interfaces;
using Language;

namespace IAQUI
{
    public partial class ctlScale : UserControl
    {
        public delegate void AutoScaleDelegate(ctlScale sender);

        public ctlScale()
        {
            InitializeComponent();
            // Both spinners feed one notification, so subscribers get Min and Max together
            // whichever one moved.
            udTop.ValueChanged += udTop_ValueChanged;
            udBottom.ValueChanged += udBottom_ValueChanged;
        }

        private void udBottom_ValueChanged(object sender, EventArgs e)
        {
            ScaleChanged();
        }

        private void udTop_ValueChanged(object sender, EventArgs e)
        {
            ScaleChanged();
        }

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value;}
        }

        public string Units
        {
            get { return lblUnits.Text; }
            set { lblUnits.Text = value;}
        }

        public Image Image
        {
            get { return pbScale.Image; }
            set
            {
                pbScale.Image = value;
            }
        }

        /// <summary>
        /// Writes both spinners' limits but reads back from udTop only, which the Max setter can
        /// widen alone, so the two spinners' limits may differ.
        /// </summary>
        public double RangeMax
        {
            get { return (double)udTop.Maximum; }
            set
            {
                udTop.Maximum = (decimal)value;
                udBottom.Maximum = (decimal)value;
            }
        }

        public double RangeMin
        {
            get { return (double)udTop.Minimum; }
            set
            {
                udTop.Minimum = (decimal)value;
                udBottom.Minimum = (decimal)value;
            }
        }

        public int DecimalPlaces
        {
            get { return udTop.DecimalPlaces; }
            set
            {
                udTop.DecimalPlaces= value;
                udBottom.DecimalPlaces = value;
            }
        }

        public double Max
        {
            get { return (double)udTop.Value; }
            // Widens udTop's range first, because a NumericUpDown rejects a Value outside
            // Minimum..Maximum; with range 0..100, setting 150 raises Maximum to 150 first. NaN or
            // infinity cannot be cast to decimal and throws.
            set
            {
                if (value < (double)udTop.Minimum)
                {
                    udTop.Minimum = (decimal) value;
                }
                if (value > (double)udTop.Maximum)
                {
                    udTop.Maximum = (decimal)value;
                }
                udTop.Value = (decimal) value;
            }    
        }

        public double Min
        {
            get { return (double)udBottom.Value; }
            // Same widening as Max, on udBottom only.
            set
            {
                if (value < (double)udBottom.Minimum)
                {
                    udBottom.Minimum = (decimal)value;
                }
                if (value > (double)udBottom.Maximum)
                {
                    udBottom.Maximum = (decimal)value;
                }
                udBottom.Value = (decimal)value;
            }
        }

        public event AutoScaleDelegate AutoScaleEvent;
        private void btnAuto_Click(object sender, EventArgs e)
        {
            if (AutoScaleEvent != null)
            {
                AutoScaleEvent(this);
            }
        }

        public delegate void ScaleChangedDelegate(ctlScale sender, double min, double max);
        public event ScaleChangedDelegate ScaleChangedEvent;
        /// <summary>
        /// Reads both spinners at call time, so the value just changed is included.
        /// </summary>
        private void ScaleChanged()
        {
            if (ScaleChangedEvent != null)
            {
                ScaleChangedEvent(this, Min, Max);
            }
        }
    }
}
