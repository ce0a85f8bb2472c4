/*
 * Holds the state of a button painted inside a grid cell rather than a real control, and draws it
 * and reports its natural size. Draw fills the background, adds a bevel and centred text when
 * there is text, then stretches any image over the rectangle. SizeButton gives text priority over
 * the image.
 */
using System;
using System.Drawing;

namespace GridExtensions {
    public class GridButton {
        public Rectangle ClientRectangle { get; set; }
        public bool Pressed { get; set; }
        public string Text { get; set; }
        public Bitmap Image { get; set; }
        public string ID { get; set; }
        public bool Enabled { get; set; }
        public Font Font { get; set; }
        public Color BackColor { get; set; }
        public Color TextColor { get; set; }
        public Color DisabledTextColor { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// Defaults make a fresh button visible, light gray and black-texted. Enabled starts false
        /// and Font starts null, so Font must be set before text is drawn or measured.
        /// </summary>
        public GridButton() {
            BackColor = Color.LightGray;
            TextColor = Color.Black;
            DisabledTextColor = Color.DarkGray;
            Visible = true;
        }

        public void Draw(Graphics g) {
            if(!Visible) return;

            using(Brush back = new SolidBrush(BackColor)) g.FillRectangle(back, ClientRectangle);

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            sf.Trimming = StringTrimming.None;
            sf.FormatFlags = StringFormatFlags.NoWrap;
            Rectangle r = this.ClientRectangle;
           
            if(!String.IsNullOrEmpty(Text)) {
                // Pressed draws black top and left edges with white bottom and right edges for a
                // sunken look, and shifts the text one pixel down and right. Unpressed swaps the
                // colours for a raised look.
                if(Pressed) {
                    g.DrawLine(Pens.Black, r.X, r.Y, r.X + r.Width, r.Y);
                    g.DrawLine(Pens.Black, r.X, r.Y + r.Height, r.X, r.Y);
                    g.DrawLine(Pens.White, r.X + r.Width, r.Y, r.X + r.Width, r.Y + r.Height);
                    g.DrawLine(Pens.White, r.X, r.Y + r.Height, r.X + r.Width, r.Y + r.Height);
                    r.X += 1;
                    r.Y += 1;
                }
                else {
                    g.DrawLine(Pens.White, r.X, r.Y, r.X + r.Width, r.Y);
                    g.DrawLine(Pens.White, r.X, r.Y + r.Height, r.X, r.Y);
                    g.DrawLine(Pens.Black, r.X + r.Width, r.Y, r.X + r.Width, r.Y + r.Height);
                    g.DrawLine(Pens.Black, r.X, r.Y + r.Height, r.X + r.Width, r.Y + r.Height);
                }
                if(Enabled) {
                    using(Brush text = new SolidBrush(TextColor)) g.DrawString(Text, Font, text, r, sf);
                }
                else {
                    using(Brush text = new SolidBrush(DisabledTextColor)) g.DrawString(Text, Font, text, r, sf);
                }
            }
            // The image is stretched to the rectangle, shifted too when pressed with text. When
            // disabled, it is washed out with light gray at alpha 150 of 255.
            if(Image!=null){
                if(Enabled) {
                    g.DrawImage(Image, r);
                }
                else {
                    g.DrawImage(Image, r);

                    Brush brush = new SolidBrush(Color.FromArgb(150, Color.LightGray));
                    g.FillRectangle(brush, r);
                    brush.Dispose();
                }
            }
            sf.Dispose();

        }

        /// <summary>
        /// Text is padded with a space on each side and wins even when an image exists. An image
        /// alone uses its pixel size, and a button with neither measures 0 by 0.
        /// </summary>
        public SizeF SizeButton(Graphics g) {
            if(!String.IsNullOrEmpty(Text)) {
                return g.MeasureString(" " + Text + " ", Font);
            }
            else if(Image != null)
                return new SizeF(Image.Width,Image.Height);

            return new SizeF(0, 0);
        }
    }
}
