/*
 * Empty class in the DockTestJig namespace with no members.
 */
using IAQDevice;

namespace DockTestJig
{
    public class Class1
    {
    }
}
