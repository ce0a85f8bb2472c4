namespace IAQDevice
{
    /// <summary>
    /// IArchiveDataProvider provides a way to obtain data for an instrument by serial number
    /// </summary>
    public interface IArchiveDataProvider
    {        
        /// <summary>
        /// Gets the data by serial number. 
        /// </summary>
        /// <returns><c>null</c> if no data is available for the selected instrument</returns>
        IData GetData(string serialNumber);
    }
}
