/*
 * Holds a date and time split into 16-bit fields, from year down to milliseconds, with day of week
 * stored before day.
 */
using System;

namespace JalmeBex.Utility.Misc
{
        public struct SYSTEMTIME_INFO
        {
	        public UInt16 wYear; 
	        public UInt16 wMonth; 
	        public UInt16 wDayOfWeek; 
	        public UInt16 wDay; 
	        public UInt16 wHour; 
	        public UInt16 wMinute; 
            public UInt16 wSecond;
	        public UInt16 wMilliseconds; 
       };
}
