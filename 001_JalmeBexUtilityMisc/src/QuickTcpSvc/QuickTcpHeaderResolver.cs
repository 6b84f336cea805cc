/*
 * Reads the fixed 36-byte packet header for the TCP framework. ResolveHeader checks a 4-byte
 * marker at the given offset and returns the payload length stored right after it, or -1 when the
 * marker differs. Header scanning is not supported: its buffer size is 0 and HeaderScan returns
 * null.
 */
using System;
using System.Collections.Generic;
using JalmeBex.Utility.Misc.TcpFramework;

namespace JalmeBex.Utility.Misc.QuickTcpSvc
{
    public class QuickTcpHeaderResolver : IDataResolver
    {

        public const int HEADER_LEN = 36;
        /// <summary>
        /// Offsets count bytes from the header start; ResolveHeader reads only the marker and the
        /// length at offset + 4.
        /// </summary>
        public const int HEADER_DATA_LEN_OFFSET = 4;
        public const int HEADER_MSG_TYPE_OFFSET = 8;
        public const int HEADER_CALL_SEQ_OFFSET = 12;
        public const int HEADER_KEY_IDX_OFFSET  = 16;
        public const int PACKAGE_HEADER = 0x4A53534A;

        #region IDataResolver Members

        /// <summary>
        /// Resolve the package data size
        /// </summary>
        public int ResolveHeader(byte[] headerBuffer, int offset)
        {
            // BitConverter uses the machine's byte order and throws if fewer than four bytes
            // remain after the index it reads from.
            int packageHeader = BitConverter.ToInt32(headerBuffer, offset);
            if (packageHeader != PACKAGE_HEADER)
            {
                return -1;
            }
            return BitConverter.ToInt32(headerBuffer, offset + HEADER_DATA_LEN_OFFSET);
        }

        /// <summary>
        /// Header size
        /// </summary>
        public int HeaderSize
        {
            get { return HEADER_LEN; }
        }

        /// <summary>
        /// This is not used
        /// </summary>
        public int HeaderScanBufferSize
        {
            get { return 0; }
        }

        /// <summary>
        /// This is not used
        /// </summary>
        public List<HeaderPos> HeaderScan(byte[] buffer)
        {
            return null;
        }


        #endregion
    }
}
