/*
 * Binding converter that turns a deposit period code into its display label. It works one way
 * only: ConvertBack throws. A null value stays null, and an unlisted code is passed through as its
 * own string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Data;

namespace RALTAVIO
{
    public class cdPeriodTpye : IValueConverter
    {

        public object Convert(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // Matching is on the string form, so "1" (one-day notice deposit) and "01" (one
                // month) are different codes, as are "0" (none) and "00" (no fixed term).
                switch (value.ToString())
                {
                    case "0": value = "无"; break;
                    case "1": value = "1天通知存款"; break;
                    case "7": value = "7天通知存款"; break;
                    case "01": value = "1个月"; break;
                    case "3": value = "3个月"; break;
                    case "6": value = "6个月"; break;
                    case "12": value = "1年"; break;
                    case "24": value = "2年"; break;
                    case "36": value = "3年"; break;
                    case "60": value = "5年"; break;
                    case "72": value = "6年"; break;
                    case "00": value = "不固定期限"; break;
                    default:
                        break;
                }
            }

            return value != null ? value.ToString() : null;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {

            // Any binding that tries to write back through this converter fails here.
            throw new NotImplementedException();
        }
    }
}
