/*
 * Exception type adding nothing beyond a constructor that passes its message on.
 */
using System;

namespace IAQDevice
{
    public class LampFailException : Exception
    {
        public LampFailException(string message) : base(message)
        {
        }
    }
}
