/*
 * Holds plain data structs for the helpers: device identification, a register table row with its
 * value range and display settings, and a command table row mapping a function code to its Chinese
 * and English display text.
 */
using System;

namespace HelperDLL
{
    public class StructHelper
    {
        public struct StepDeviceInfo
        {
            //1.当前设备名
            public String CurrentDeviceName;
            public UInt16 CurrentDeviceCode;
            public byte CurrentDeviceAddr;
            public bool Encoder_EN;
        }

        public struct MBTable
        {
            public object[] console;
            public UInt16 addr;
            public UInt16 length;
            public UInt16 valueindex;
            public int Disptype;
            public long Min;
            public long Max;
            public long Default;
            public int sign;
        }

        
        public struct CmdTable
        {
            public UInt16 code;
            public string cmdstring;
            public string cmdstring_en;
        }
    }
}
