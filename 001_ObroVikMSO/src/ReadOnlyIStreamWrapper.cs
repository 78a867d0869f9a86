/*
 * Presents a .NET Stream to COM as a read-only IStream. Read, Seek, Stat and CopyTo go straight to
 * the wrapped stream, and they write their optional out-values only when the caller passes a
 * non-null pointer. Write and SetSize fail with STG_E_ACCESSDENIED, while Commit, Revert and the
 * region locks do nothing. The wrapped stream is shared, so every read moves its position.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace ObroVik.MSO
{
    /// <summary>
    /// A .NET stream seen as a COM IStream that can only be read (the PNG image OneNote's ribbon
    /// takes). The stream is read from its start.
    /// </summary>
    [ComVisible(true)]
    internal class ReadOnlyIStreamWrapper : IStream
    {
        private const int STG_E_ACCESSDENIED = unchecked((int)0x80030005);
        private readonly Stream stream;

        public ReadOnlyIStreamWrapper(Stream stream)
        {
            this.stream = stream;
            // Rewinds the stream when the wrapper is built, so the stream must be seekable.
            stream.Position = 0;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int read = stream.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, read);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // The COM origin values 0, 1 and 2 (set, current, end) match SeekOrigin Begin, Current
            // and End, so the cast maps them directly.
            long position = stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, position);
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new STATSTG();
            pstatstg.type = 2; // STGTY_STREAM
            pstatstg.cbSize = stream.Length;
            pstatstg.grfMode = 0; // STGM_READ
        }

        public void Clone(out IStream ppstm)
        {
            // The clone gets its own in-memory copy of the whole content and starts at offset 0,
            // because the constructor rewinds it.
            ppstm = new ReadOnlyIStreamWrapper(new MemoryStream(ToArray()));
        }

        private byte[] ToArray()
        {
            MemoryStream copy = new MemoryStream();
            // Saves and restores the position, so copying the content does not disturb this
            // wrapper's reads.
            long position = stream.Position;
            stream.Position = 0;
            stream.CopyTo(copy);
            stream.Position = position;
            return copy.ToArray();
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            throw new COMException("The stream is read-only.", STG_E_ACCESSDENIED);
        }

        public void SetSize(long libNewSize)
        {
            throw new COMException("The stream is read-only.", STG_E_ACCESSDENIED);
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            // Reads at most cb bytes or whatever remains: with 100 bytes left and cb 4096, the
            // buffer is 100 bytes.
            byte[] buffer = new byte[Math.Min(cb, stream.Length - stream.Position)];
            int read = stream.Read(buffer, 0, buffer.Length);
            pstm.Write(buffer, read, pcbWritten);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt64(pcbRead, read);
        }

        public void Commit(int grfCommitFlags)
        {
        }

        public void Revert()
        {
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
        }
    }
}
