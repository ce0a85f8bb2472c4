/*
 * Plain settable holder for a progress report: a stage label, an offset against a total, and an
 * IAQ instance.
 */
namespace IAQDevice
{
    public class ProgressEventArgs
    {
        public int Total { get; set; }
        public int Offset { get; set; }

        public IAQ TheCub { get; set; }

        public string Stage { get; set; }

        /// <summary>
        /// Stores values as given, with no check that offset stays within total.
        /// </summary>
        public ProgressEventArgs(IAQ cub, int offset, int total, string stage)
        {
            Total = total;
            Offset = offset;
            TheCub = cub;
            Stage = stage;

        }
    }
}
