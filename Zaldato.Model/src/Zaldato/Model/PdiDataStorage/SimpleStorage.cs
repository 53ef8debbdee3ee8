namespace Zaldato.Model.PdiDataStorage
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Text;
    using Microsoft.VisualStudio.OLE.Interop;
    using Zaldato.Model.PdiDataStorage.Constants;
    using Zaldato.XML.ProcessData;

    /// <summary>
    /// Wraps an OLE storage of the project: opens or creates sub storages and reads and writes compressed streams.
    /// A stream holds its text as UTF-8, compressed with GZip. A child device's stream is named by the child's
    /// system tag, a GUID, as base64url: its 16 bytes and one byte for its text form (braces, case), so that the
    /// name keeps within the 31 characters of an element name and gives back the very same tag.
    /// </summary>
    public class SimpleStorage
    {
        private const uint STGM_READ = 0x0;
        private const uint STGM_WRITE = 0x1;
        private const uint STGM_READWRITE = 0x2;
        private const uint STGM_SHARE_EXCLUSIVE = 0x10;
        private const uint STGM_CREATE = 0x1000;

        // The text forms of a GUID; the forms in capitals follow with the index plus their count.
        private static readonly string[] UuidFormats = { "D", "B", "P", "N" };

        public SimpleStorage(IStorage storage)
        {
            this.Store = storage;
        }

        public IStorage Store { get; private set; }

        /// <summary>
        /// Opens the sub storage; returns null when it is missing. With create, an existing one is replaced by an
        /// empty one.
        /// </summary>
        public IStorage OpenStorage(string name, bool create)
        {
            IStorage storage = null;
            if (create)
            {
                this.Store.CreateStorage(name, STGM_CREATE | STGM_READWRITE | STGM_SHARE_EXCLUSIVE, ZaldatoConstants.Reserved, ZaldatoConstants.Reserved, out storage);
                return storage;
            }

            try
            {
                this.Store.OpenStorage(name, null, STGM_READ | STGM_SHARE_EXCLUSIVE, IntPtr.Zero, ZaldatoConstants.Reserved, out storage);
            }
            catch (Exception)
            {
                // STG_E_FILENOTFOUND
            }
            return storage;
        }

        public void LoadDeCompressedStream(string streamName, ref string value)
        {
            IStream stream;
            this.Store.OpenStream(streamName, IntPtr.Zero, STGM_READ | STGM_SHARE_EXCLUSIVE, ZaldatoConstants.Reserved, out stream);

            using (MemoryStream compressed = new MemoryStream())
            {
                byte[] buffer = new byte[4096];
                uint read;
                do
                {
                    stream.Read(buffer, (uint)buffer.Length, out read);
                    compressed.Write(buffer, 0, (int)read);
                } while (0 < read);

                compressed.Position = 0;
                using (StreamReader reader = new StreamReader(new GZipStream(compressed, CompressionMode.Decompress), Encoding.UTF8))
                    value = reader.ReadToEnd();
            }
        }

        public void StoreCompressedStream(string streamName, string value)
        {
            MemoryStream compressed = new MemoryStream();
            using (GZipStream zip = new GZipStream(compressed, CompressionMode.Compress))
            {
                byte[] text = Encoding.UTF8.GetBytes(value);
                zip.Write(text, 0, text.Length);
            }
            byte[] data = compressed.ToArray();

            IStream stream;
            this.Store.CreateStream(streamName, STGM_CREATE | STGM_WRITE | STGM_SHARE_EXCLUSIVE, ZaldatoConstants.Reserved, ZaldatoConstants.Reserved, out stream);
            uint written;
            stream.Write(data, (uint)data.Length, out written);
            this.Store.Commit((uint)TagSTGC.STGC_DEFAULT);
        }

        /// <summary>
        /// The stream name of a GUID system tag (23 base64url characters).
        /// </summary>
        public static string UuidToBase64url(string systemTag)
        {
            Guid uuid = Guid.Parse(systemTag);
            int form = Enumerable.Range(0, 2 * UuidFormats.Length).First(index => FormatUuid(uuid, index) == systemTag);
            byte[] bytes = uuid.ToByteArray().Concat(new[] { (byte)form }).ToArray();
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// The system tag that UuidToBase64url made the name of.
        /// </summary>
        public static string Base64urlToUuid(string name)
        {
            byte[] bytes = Convert.FromBase64String(name.Replace('-', '+').Replace('_', '/') + "=");
            return FormatUuid(new Guid(bytes.Take(16).ToArray()), bytes[16]);
        }

        /// <summary>
        /// Finds the property by id and gives its value as int; false when the property is absent.
        /// </summary>
        public static bool GetPropertyValue(Property[] props, uint id, out int value)
        {
            Property property = props.FirstOrDefault(p => p.id == id);
            value = null == property ? 0 : Convert.ToInt32(property.Value);
            return null != property;
        }

        private static string FormatUuid(Guid uuid, int form)
        {
            string text = uuid.ToString(UuidFormats[form % UuidFormats.Length]);
            return form < UuidFormats.Length ? text : text.ToUpperInvariant();
        }
    }
}
