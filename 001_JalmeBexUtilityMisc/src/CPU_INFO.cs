using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace JalmeBex.Utility.Misc
{
        public struct CPU_INFO
        {
            public UInt32 dwOemId;			// OEM ID; obsolete, use wProcessorArchitecture StructureWord value
            public UInt32 dwPageSize;				    // Page size and granularity
            public UInt32 lpMinimumApplicationAddress;      // Pointer to lowest memory address accessible to applications and DLLs 
            public UInt32 lpMaximumApplicationAddress;      // Pointer to highest memory address accessible to applications and DLLs 
            
            public UInt32 dwActiveProcessorMask;		    // Mask representing the set of processors configured into the system. 
            public UInt32 dwNumberOfProcessors;		        // Number of processors in the system.
            public UInt32 dwProcessorType;		 	        // Obsolete. Use wProcessorArchitecture, wProcessorLevel, wProcessorRevision	
            public UInt32 dwAllocationGranularity;		    // Granularity with which virtual memory is allocated
            public UInt32 dwProcessorLevel;		 	        // Architecture-dependent processor level (max 65535)
            public UInt32 dwProcessorRevision;		        // Architecture-dependent processor revision
        };
}
