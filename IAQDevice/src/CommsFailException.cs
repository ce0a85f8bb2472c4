/*
 * Exception type adding nothing beyond a constructor that passes its message on.
 */
using System;

namespace IAQDevice
{
    public class CommsFailException : Exception
    {
        public CommsFailException(string message) : base(message)
        {
        }
    }
}
