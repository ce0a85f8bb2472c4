namespace Interfaces
{
    /// <summary>
    /// Receives the progress of a long job (download, upgrade): a message and how far through
    /// the total it is.
    /// </summary>
    public interface IProgress
    {
        void Progress(string message, int offset, int total);
    }
}
