/*
 * Holds a map layout for XML storage: a background image, a colour limit and plotted items with
 * their positions. XmlSerializer skips the image itself; it travels instead as JPEG bytes through
 * LargeIconSerialized under the LargeIcon element. Each MapItem keeps only its serial and point in
 * XML, and its PlotItem link stays null after loading until it is set again from the serial.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Serialization;

namespace IAQUI
{
   

    public class MapData
    {
        public double ColourLimit { get; set; }
        public List<MapItem> Items { get; set; }
        [XmlIgnore]
        public Image Image { get; set; }

        [XmlElement("LargeIcon")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public Byte[] LargeIconSerialized
        {
            get
            {
                if (this.Image != null)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // JPEG is lossy, so each save re-encodes the picture and a round trip
                        // through XML does not give back identical pixels.
                        this.Image.Save(stream, ImageFormat.Jpeg);
                        return stream.ToArray();
                    }
                }
                return null;
            }
            set
            {
                // A null value clears the image instead of passing null to FromStream.
                if (value == null)
                    Image = null;
                else
                {
                    // An image loaded from a stream needs that stream kept open for its lifetime.
                    Image = Image.FromStream(new MemoryStream(value));
                }
            }
        }

    }

    public class MapItem
    {
        [XmlIgnore]
        public IAQDevice.IPlottableItem PlotItem { get; set; }
        public string ItemSerial { get; set; }
        public Point Location { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to rebuild items when loading.
        /// </summary>
        public MapItem() { }
        public MapItem(IAQDevice.IPlottableItem iaq, Point p) 
        {
            PlotItem = iaq; 
            ItemSerial = iaq.ItemSerial; 
            Location = p;
        }
        public MapItem(IAQDevice.IAQ iaq, Point p)
        {
            PlotItem = iaq; 
            ItemSerial = iaq.SerialNo; 
            Location = p;
        }
        public MapItem(IAQDevice.CorvusInfo iaq, Point p)
        {
            PlotItem = iaq;
            ItemSerial = iaq.SerialNumber;
            Location = p;
        }
    }
}
