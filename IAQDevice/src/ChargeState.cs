/*
 * Decodes a charge-state payload: byte 0 is the state, bytes 1-2 are a signed battery count and
 * bytes 3-4 are an unsigned current count.
 */
using System;

namespace IAQDevice
{
    public class ChargeState
    {
        public enum ChargeStates
        {
            Off = 0,
            Low,
            High,
            Charged
        };

        public double Battery { get; private set; }
        public double Current { get; private set; }

        public ChargeStates State;
 
        public ChargeState(byte[] d)
        {
            State = (ChargeStates)Enum.ToObject(typeof(ChargeStates), d[0]); 

            Battery = BitConverter.ToInt16(d, 1) * 1.25 / 1000;
            // For example, a raw 2048 gives 880*2048/4096 = 440.
            Current = 880 * BitConverter.ToUInt16(d, 3) / 4096.0;
        }
    }
}
