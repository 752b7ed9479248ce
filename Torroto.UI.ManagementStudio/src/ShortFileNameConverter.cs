/*
 * Shortens long file names for display by trimming the name part, adding an ellipsis and keeping
 * the extension visible. Names of 60 characters or fewer pass through unchanged, and input that is
 * not a string becomes an empty string.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio
{
    class ShortFileNameConverter : IValueConverter
    {
        #region Private Fields

        const int c_iNameSize = 60;
        const string c_sElipsis = "...";

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string name = null;
            string ext = null;
            string resultName = null;
            int size = 0;

            if (!(value is string))
                return string.Empty;

            name = (string)value;
            if (name.Length <= c_iNameSize)
                return name;

            ext = FileService.GetExtension(name);


            resultName = FileService.GetFileNameWithoutExtension(name);
            if (ext == null)
                ext = string.Empty;
            else
                ext = string.Format(".{0}", ext);
            if (resultName == null)
                resultName = string.Empty;


            // With the 60-character limit and the three-character ellipsis, the stem is cut to 57
            // characters. For example, a 66-character stem with extension txt becomes 57
            // characters plus ... plus .txt, 64 characters in all, because the extension is added
            // after the cut.
            size = c_iNameSize - c_sElipsis.Length;
            if (resultName.Length >= size)
            {
                resultName = resultName.Substring(0, size);
                resultName = string.Format("{0}{1}", resultName, c_sElipsis);
            }

            return string.Format("{0}{1}", resultName, ext);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
