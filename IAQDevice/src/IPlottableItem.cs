namespace IAQDevice
{
    /// <summary>
    /// The common interface required for anything to be plotted on the graph displays.
    /// </summary>
    public interface IPlottableItem
    {   
        bool PlotPID { get; set; }

        bool PlotTemperature { get; set; }

        bool PlotHumidity { get; set; }

        bool PlotPressure { get; set; }

        /// <summary>
        /// Read-only; expected to reflect whether any plot flag is set.
        /// </summary>
        bool PlotAny { get; }

        string NameOrId { get; }

        string ItemSerial { get; }

        bool hasData { get; }

        /// <summary>
        /// Data used for graphs; check hasData before use.
        /// </summary>
        IData PlotData { get; }
    }
}
