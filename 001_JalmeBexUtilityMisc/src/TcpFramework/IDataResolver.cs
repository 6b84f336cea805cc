/*
 * Parses headers from received bytes: ResolveHeader reads one at an offset, and HeaderScan returns
 * the HeaderPos entries found in a buffer.
 */
using System;
using System.Collections.Generic;

namespace JalmeBex.Utility.Misc.TcpFramework
{
    public interface IDataResolver
    {
        int ResolveHeader(Byte[] headerBuffer, int offset);

        int HeaderSize { get; }
        int HeaderScanBufferSize { get; }
        List<HeaderPos> HeaderScan(Byte[] buffer);
    }
}
