using System;
using System.Windows.Data;

namespace QuameLio.Converters
{
    /// <summary>
    /// Shows an RTF file, given by its path, as a document.
    /// </summary>
    class RtfFileToDocumentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Utilities.LoadRtf((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
