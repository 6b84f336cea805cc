using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace JalmeBex.Utility.Misc
{
    public struct MEMORY_INFO
    {
            public UInt32 dwLength;	
            public UInt32 dwMemoryLoad;
            public UInt32 dwTotalPhys;                // In Bytes
            public UInt32 dwAvailPhys;                // In Bytes
            public UInt32 dwTotalPageFile;            // In Bytes
            public UInt32 dwAvailPageFile;            // In Bytes
            public UInt32 dwTotalVirtual;             // In Bytes
            public UInt32 dwAvailVirtual;             // In Bytes        
    }
}
