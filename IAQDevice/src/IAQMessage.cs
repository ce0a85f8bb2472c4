/*
 * Defines the command, reply and error byte codes for device messages, plus a DeviceMessage
 * subclass that builds a request from a command byte. Each reply constant is its request code with
 * the 0x80 bit set, so 0x01 pairs with 0x81 and 0x29 with 0xA9.
 */
using CDCComms;

namespace IAQDevice
{
    /// <summary>
    /// Adds no fields of its own; it only sets Command and Timeout inherited from DeviceMessage.
    /// </summary>
    public class IAQMessage : DeviceMessage
    {
        /// <summary>
        /// Every MSG_ pair below follows the rule reply = request | 0x80, so clearing that bit in a
        /// reply code gives its request code.
        /// </summary>
        public const byte MSG_ENVIRONMENTAL = 0x01;
        public const byte MSG_ENVIRONMENTALREPLY = 0x81;

        public const byte MSG_PIDSIGNAL = 0x02;
        public const byte MSG_PIDSIGNALREPLY = 0x82;

        public const byte MSG_CODEINFO = 0x06;
        public const byte MSG_CODEINFOREPLY = 0x86;

        public const byte MSG_ERASEFLASH = 0x04;
        public const byte MSG_ERASEFLASHREPLY = 0x84;

        public const byte MSG_WRITEFLASH = 0x05;
        public const byte MSG_WRITEFLASHREPLY = 0x85;

        public const byte MSG_READFLASH = 0x07;
        public const byte MSG_READFLASHREPLY = 0x87;

        public const byte MSG_READMEMORY = 0x08;
        public const byte MSG_READMEMORYREPLY = 0x88;

        public const byte MSG_WRITEMEMORY = 0x09;
        public const byte MSG_WRITEMEMORYREPLY = 0x89;

        public const byte MSG_ERASEMEMORY = 0x0A;
        public const byte MSG_ERASEMEMORYREPLY = 0x8A;

        public const byte MSG_STOREINFO = 0x0B;
        public const byte MSG_STOREINFOREPLY = 0x8B;

        public const byte MSG_READLOGSTATE = 0x0C;
        public const byte MSG_READLOGSTATEREPLY = 0x8C;

        public const byte MSG_WRITELOGSTATE = 0x0D;
        public const byte MSG_WRITELOGSTATEREPLY = 0x8D;

        public const byte MSG_LOGCONTROL = 0x0E;
        public const byte MSG_LOGCONTROLREPLY = 0x8E;

        public const byte MSG_CLEARSTORE = 0x0F;
        public const byte MSG_CLEARSTOREREPLY = 0x8F;

        public const byte MSG_PIDCONTROL = 0x10;
        public const byte MSG_PIDCONTROLREPLY = 0x90;

        public const byte MSG_FLUSHMEMORY = 0x11;
        public const byte MSG_FLUSHMEMORYREPLY = 0x91;

        public const byte MSG_UPGRADE = 0x12;
        public const byte MSG_UPGRADEREPLY = 0x92;
        
        public const byte MSG_SETCLOCK = 0x13;
        public const byte MSG_SETCLOCKREPLY = 0x93;
        public const byte MSG_GETCLOCK = 0x14;
        public const byte MSG_GETCLOCKREPLY = 0x94;

        public const byte MSG_CHARGECTRL = 0x15;
        public const byte MSG_CHARGECTRLREPLY = 0x95;

        public const byte MSG_CHARGESTATE = 0x16;
        public const byte MSG_CHARGESTATEREPLY = 0x96;

        public const byte MSG_RESETRADIO = 0x1B;
        public const byte MSG_RESETRADIOREPLY = 0x9B;

        public const byte MSG_UPGRADERADIO = 0x20;
        public const byte MSG_UPGRADERADIOREPLY = 0xA0;

        public const byte MSG_LASTFLASHREAD = 0x1D;
        public const byte MSG_LASTFLASHREADREPLY = 0x9D;

        public const byte MSG_SETUIMODE = 0x22;
        public const byte MSG_SETUIMODEREPLY = 0xA2;

        public const byte MSG_EMCTEST = 0x23;
        public const byte MSG_EMCTESTREPLY = 0xA3;

        public const byte MSG_KILLRADIO = 0x24;
        public const byte MSG_KILLRADIOREPLY = 0xA4;

        public const byte MSG_REMOTEBATTERY = 0x25;
        public const byte MSG_REMOTEBATTERYREPLY = 0xA5;
        
        public const byte MSG_REMOTEBATTERYVALUE = 0x26;
        public const byte MSG_REMOTEBATTERYVALUEREPLY = 0xA6;

        public const byte MSG_PCVERSION = 0x29;
        public const byte MSG_PCVERSIONREPLY = 0xA9;

        /// <summary>
        /// MSG_LAMPADC, MSG_CALMODE, MSG_CALDATA and MSG_CYCLE have no reply constant here.
        /// </summary>
        public const byte MSG_LAMPADC = 0x2A;

        /// <summary>
        /// RPLY_NETWORKEVENT and RPLY_NETWORKTABLE carry the reply bit but have no request
        /// constant; 0x2B and 0x2C are not defined.
        /// </summary>
        public const byte RPLY_NETWORKEVENT = 0xAB;

        public const byte RPLY_NETWORKTABLE = 0xAC;

        public const byte MSG_CALMODE = 0x2D;

        public const byte MSG_CALDATA = 0x2E;

        public const byte MSG_CYCLE = 0x2F;

        /// <summary>
        /// 128 is 0x80, the reply bit alone, which equals the reply code for a request code of 0.
        /// </summary>
        public const byte RPLY_ERROR = 128;
        /// <summary>
        /// 0xFF lies far above the small ERR_ numbers below and ERR_NONE at 0, so it does not
        /// overlap them.
        /// </summary>
        public const byte ERR_TIMEOUT = 0xFF;

        public const byte ERR_INVALIDLENGTH = 1;
        public const byte ERR_MEMFAIL = 10;
        public const byte ERR_BADCSUM = 12;
        public const byte ERR_I2CFAIL = 13;
        public const byte ERR_BADCAL = 14;
        public const byte ERR_BADLOGCONTROL = 16;
        public const byte ERR_PIDLAMPFAIL = 17;

        public const byte ERR_NONE = 0;

        /// <summary>
        /// Leaves Command and Timeout as DeviceMessage initialises them.
        /// </summary>
        public IAQMessage()
        {}

        /// <summary>
        /// Every message built here gets the same Timeout of 5000, whatever the command.
        /// </summary>
        public IAQMessage(byte command)
        {
            Command = command;
            Timeout = 5000;
        }
    }
}
