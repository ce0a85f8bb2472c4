/*
 * Decodes a store-info payload: bytes 0-3 give StoreUsed and bytes 4-7 give StoreSize, both as
 * unsigned 32-bit values.
 */
using System;

namespace IAQDevice
{
    public class StoreInfo
    {
        public UInt32 StoreUsed { get; private set; }
        public UInt32 StoreSize { get; private set; }

        public StoreInfo(byte[] data)
        {
            StoreUsed = BitConverter.ToUInt32(data, 0);
            StoreSize = BitConverter.ToUInt32(data, 4);
        }
    }
}
