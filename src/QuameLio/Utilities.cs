using System.IO;
using System.Windows;
using System.Windows.Documents;

namespace QuameLio
{
    public static class Utilities
    {
        /// <summary>
        /// Reads an RTF file into a document, as the licence page shows and prints it.
        /// </summary>
        public static FlowDocument LoadRtf(string path)
        {
            FlowDocument document = new FlowDocument();
            using (FileStream stream = File.OpenRead(path))
            {
                new TextRange(document.ContentStart, document.ContentEnd).Load(stream, DataFormats.Rtf);
            }
            return document;
        }
    }
}
