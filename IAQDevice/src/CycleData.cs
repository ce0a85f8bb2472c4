/*
 * Decodes a 10-byte cycle status record from the device and works out, from its State code,
 * whether the lamp is on and whether a burn phase is running.
 */
using System;

namespace IAQDevice
{
    public class CycleData
    {
        public int State { get; private set; }
        public int Counter { get; private set; }
        public int CycleTime { get; private set; }
        public int LampTime { get; private set; }
        public int BurninTime { get; private set; }
        public int PreburnCount { get; private set; }

        public CycleData(byte[] d)
        {
            // Layout, in BitConverter's byte order: bytes 0-1 state, 2-3 counter, 4 cycle time, 5
            // lamp time (single bytes each), 6-7 preburn count, 8-9 burn-in time.
            State = BitConverter.ToUInt16(d, 0);
            Counter = BitConverter.ToUInt16(d, 2);
            CycleTime = d[4];
            LampTime = d[5];
            PreburnCount = BitConverter.ToUInt16(d, 6);
            BurninTime = BitConverter.ToUInt16(d, 8);
        }

        public bool isLampSwitchedOn
        {
            get
            {
                // States 1, 7 and 8 count both as lamp on and as burning. States 3 and 4 are lamp
                // on but not burning, and 6 and 9 are burning with the lamp off. For example,
                // State 9 gives isLampSwitchedOn false and isBurning true.
                switch (State)
                {
                    case 1: // case BURNIN_START:
                    case 3 : // case WARMUP:
                    case 4 : // case WARMUP_START:
                    case 7 : // case WARMED:
                    case 8 : // case CYCLE_LAMP_ON:
                         return true;
                    default: 
                        return false;
                }
            }
        }

        public bool isBurning
        {
            get
            {
                switch(State)
                {
                    case 1: // case BURNIN_START:
                    case 6: // case BURNIN:
                    case 7: // case WARMED:
                    case 8: // case CYCLE_LAMP_ON:
                    case 9: // case CYCLE_WAIT:
                        return true;
                    default:
                        return false;
                }
            }
        }
    }
}
