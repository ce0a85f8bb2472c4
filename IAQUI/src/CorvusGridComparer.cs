using System;
using System.Collections;
using IAQDevice;

namespace IAQUI
{
    /// <summary>
    /// Orders the monitor grid's rows by the serials in its key column (column 0): by group, the
    /// group's master first, then by serial. Serials with no monitor and empty cells go last.
    /// </summary>
    public class CorvusGridComparer : IComparer
    {
        public CorvusGridComparer(SourceGrid.Grid grid)
        {
        }

        public int Compare(object x, object y)
        {
            string a = Serial(x);
            string b = Serial(y);
            IAQ ia = (a == null) ? null : IAQs.Get().GetIAQ(a);
            IAQ ib = (b == null) ? null : IAQs.Get().GetIAQ(b);
            if (ia == null || ib == null)
                return (ia == null ? 1 : 0) - (ib == null ? 1 : 0);

            int result = String.CompareOrdinal(ia.Group, ib.Group);
            if (result == 0)
                result = ib.IsMaster.CompareTo(ia.IsMaster);
            if (result == 0)
                result = String.CompareOrdinal(a, b);
            return result;
        }

        private static string Serial(object cell)
        {
            SourceGrid.Cells.Cell c = cell as SourceGrid.Cells.Cell;
            return (c == null) ? null : c.Value as string;
        }
    }
}
