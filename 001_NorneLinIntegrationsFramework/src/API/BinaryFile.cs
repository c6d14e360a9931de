using System;
using System.IO;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Holds file bytes and a name for upload. ContentType is never set by either constructor.
    /// </summary>
    public class BinaryFile
    {
        /// <summary>
        /// Gets or sets the binary data of the file.
        /// </summary>
        public Byte[] Data { get; set; }

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        public String FileName { get; set; }

        /// <summary>
        /// Gets or sets the content type of the file.
        /// </summary>
        public ContentType ContentType { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="path">The path to the file on disk.</param>
        public BinaryFile(string path)
        {
            // The whole file is read into memory. A missing file throws here.
            this.Data = File.ReadAllBytes(path);
            this.FileName = Path.GetFileName(path);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="data">The data of the file.</param>
        /// <param name="fileName">The file name of the file.</param>
        public BinaryFile(byte[] data, string fileName)
        {
            this.Data = data;
            this.FileName = fileName;
        }
    }
}
