/*
 * Owner-drawn tooltip that paints with its own Font, BackColor and ForeColor. Both constructors
 * turn on owner drawing and hook two events: Popup sizes the window by measuring the text, and
 * Draw renders it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace IAQUI
{
	class MyToolTip : System.Windows.Forms.ToolTip
	{

		public MyToolTip() : base()
		{
			 OwnerDraw = true;
			 Draw += OnDraw;
			 Popup += OnPopup;

		}
		/// <summary>
		/// Passes the container to the base class, which adds this tooltip to it.
		/// </summary>
		public MyToolTip(System.ComponentModel.IContainer Cont) : base(Cont)
		{
			
			OwnerDraw = true;
			Draw += OnDraw;
			Popup += OnPopup;
		}

		private void OnDraw(object sender, DrawToolTipEventArgs e)
		{

			// Rebuilds the event args so the background, border and text use this tooltip's colors
			// and Font rather than the values passed in.
			DrawToolTipEventArgs args = new DrawToolTipEventArgs(e.Graphics, e.AssociatedWindow, e.AssociatedControl, e.Bounds, e.ToolTipText, this.BackColor, this.ForeColor, this.Font);
			args.DrawBackground();
			args.DrawBorder();
			args.DrawText(TextFormatFlags.TextBoxControl);
		}

		private void OnPopup(object sender, PopupEventArgs e)
		{
			if (IsBalloon)
			{
				throw new Exception("The class MyTooltip does not support balloon tooltips.");
			}

			SizeF sizeRect;
			using (Graphics g = e.AssociatedControl.CreateGraphics())
				sizeRect = g.MeasureString(base.GetToolTip(e.AssociatedControl), this.Font);

			// Width and height are rounded to whole pixels.
			e.ToolTipSize = new Size(Convert.ToInt32(sizeRect.Width), Convert.ToInt32(sizeRect.Height)); 
		}

		public System.Drawing.Font Font { get; set; }
	}

}
