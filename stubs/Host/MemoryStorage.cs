// Stand-in for the project storage of the frame (an OLE structured storage file): a storage that keeps its sub
// storages and streams in memory, with the members the data source calls. Opening a missing element fails with
// STG_E_FILENOTFOUND; creating an element replaces an existing one (the data source always creates with STGM_CREATE).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using COMException = System.Runtime.InteropServices.COMException;
using Microsoft.VisualStudio.OLE.Interop;

namespace Host
{
    public class MemoryStorage : IStorage
    {
        private const int STG_E_FILENOTFOUND = unchecked((int)0x80030002);

        // Sub storages (MemoryStorage) and stream contents (MemoryStream) by name.
        private readonly SortedDictionary<string, object> elements = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public void CreateStorage(string pwcsName, uint grfMode, uint reserved1, uint reserved2, out IStorage ppstg)
        {
            ppstg = (IStorage)Create(pwcsName, new MemoryStorage());
        }

        public void OpenStorage(string pwcsName, IStorage pstgPriority, uint grfMode, IntPtr snbExclude, uint reserved, out IStorage ppstg)
        {
            ppstg = (IStorage)Open(pwcsName);
        }

        public void CreateStream(string pwcsName, uint grfMode, uint reserved1, uint reserved2, out IStream ppstm)
        {
            ppstm = new ElementStream((MemoryStream)Create(pwcsName, new MemoryStream()));
        }

        public void OpenStream(string pwcsName, IntPtr reserved1, uint grfMode, uint reserved2, out IStream ppstm)
        {
            // Each open gets its own position over shared content, and a stream may be opened
            // again while it is open, which a compound file does not support.
            ppstm = new ElementStream((MemoryStream)Open(pwcsName));
        }

        public void EnumElements(uint reserved1, IntPtr reserved2, uint reserved3, out IEnumSTATSTG ppEnum)
        {
            // Only name and type are filled in. A compound file's enumeration also reports size,
            // times and class, which stay zero here.
            ppEnum = new Enumerator(elements.Select(element => new STATSTG
            {
                pwcsName = element.Key,
                type = (uint)(element.Value is MemoryStorage ? STGTY.STGTY_STORAGE : STGTY.STGTY_STREAM),
            }).ToList());
        }

        /// <summary>
        /// Everything is written at once (direct mode).
        /// </summary>
        public void Commit(uint grfCommitFlags)
        {
        }

        private object Create(string name, object element)
        {
            elements[name] = element;
            return element;
        }

        private object Open(string name)
        {
            object element;
            // Names are matched case-sensitively (ordinal), unlike a compound file, which compares
            // element names without regard to case.
            if (!elements.TryGetValue(name, out element))
                throw new COMException(name, STG_E_FILENOTFOUND);
            return element;
        }

        /// <summary>
        /// These members throw here, where a real storage carries them out.
        /// </summary>
        public void DestroyElement(string pwcsName) { throw new NotImplementedException(); }
        public void CopyTo(uint ciidExclude, Guid[] rgiidExclude, IntPtr snbExclude, IStorage pstgDest) { throw new NotImplementedException(); }
        public void MoveElementTo(string pwcsName, IStorage pstgDest, string pwcsNewName, uint grfFlags) { throw new NotImplementedException(); }
        public void RenameElement(string pwcsOldName, string pwcsNewName) { throw new NotImplementedException(); }
        public void Revert() { throw new NotImplementedException(); }
        public void SetClass(ref Guid clsid) { throw new NotImplementedException(); }
        public void SetElementTimes(string pwcsName, FILETIME[] pctime, FILETIME[] patime, FILETIME[] pmtime) { throw new NotImplementedException(); }
        public void SetStateBits(uint grfStateBits, uint grfMask) { throw new NotImplementedException(); }
        public void Stat(STATSTG[] pstatstg, uint grfStatFlag) { throw new NotImplementedException(); }

        /// <summary>
        /// An opened stream: its own seek position over the stream's content.
        /// </summary>
        private class ElementStream : IStream
        {
            private readonly MemoryStream content;
            private long position;

            public ElementStream(MemoryStream content)
            {
                this.content = content;
            }

            public void Read(byte[] pv, uint cb, out uint pcbRead)
            {
                content.Position = position;
                pcbRead = (uint)content.Read(pv, 0, (int)cb);
                position = content.Position;
            }

            public void Write(byte[] pv, uint cb, out uint pcbWritten)
            {
                content.Position = position;
                content.Write(pv, 0, (int)cb);
                pcbWritten = cb;
                position = content.Position;
            }

            public void Commit(uint grfCommitFlags) { throw new NotImplementedException(); }
            public void Clone(out IStream ppstm) { throw new NotImplementedException(); }
            public void CopyTo(IStream pstm, ULARGE_INTEGER cb, ULARGE_INTEGER[] pcbRead, ULARGE_INTEGER[] pcbWritten) { throw new NotImplementedException(); }
            public void LockRegion(ULARGE_INTEGER libOffset, ULARGE_INTEGER cb, uint dwLockType) { throw new NotImplementedException(); }
            public void Revert() { throw new NotImplementedException(); }
            public void Seek(LARGE_INTEGER dlibMove, uint dwOrigin, ULARGE_INTEGER[] plibNewPosition) { throw new NotImplementedException(); }
            public void SetSize(ULARGE_INTEGER libNewSize) { throw new NotImplementedException(); }
            public void Stat(STATSTG[] pstatstg, uint grfStatFlag) { throw new NotImplementedException(); }
            public void UnlockRegion(ULARGE_INTEGER libOffset, ULARGE_INTEGER cb, uint dwLockType) { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Hands out the elements one after the other; S_FALSE when fewer than asked are left.
        /// </summary>
        private class Enumerator : IEnumSTATSTG
        {
            private readonly List<STATSTG> items;
            private int next;

            public Enumerator(List<STATSTG> items)
            {
                this.items = items;
            }

            public int Next(uint celt, STATSTG[] rgelt, out uint pceltFetched)
            {
                pceltFetched = 0;
                while (pceltFetched < celt && next < items.Count)
                    rgelt[pceltFetched++] = items[next++];
                return pceltFetched == celt ? 0 : 1;
            }

            public int Reset() { throw new NotImplementedException(); }
            public int Skip(uint celt) { throw new NotImplementedException(); }
            public void Clone(out IEnumSTATSTG ppEnum) { throw new NotImplementedException(); }
        }
    }
}
