/*
 * Turns bound values into display strings for one-way bindings. Null and DateTime values are
 * handled before the converter parameter is read. After that, a Func parameter takes over, and a
 * string parameter is used as the format for numbers. Anything else falls back to ToString.
 */
using ns_tools;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ns_wpf_ex
    {
    public class to_value_converter:IValueConverter
        {
        //-----------------------
        public object Convert(object value,Type targetType,object parameter,CultureInfo culture)
            {
            if (value==null)
                return "";

            if (value is DateTime)
                {
                DateTime dt=(DateTime)value;
                // DateTime.MinValue stands for "no date" and shows as an empty string. Other dates
                // use the fixed pattern, and the culture argument is not used.
                return (dt==DateTime.MinValue) ? "" : dt.ToString("dd.MM.yyyy HH:mm");
                }

            // Because this check comes after the date branch, a converter function never receives
            // a DateTime.
            Func<object,string> f_cvt=parameter as Func<object,string>;
            if (f_cvt!=null)
                return f_cvt(value);

            string format=parameter as string;
            if (format!=null)
                {
                if (ts_tools.is_real(value) || ts_tools.is_signed(value) || ts_tools.is_unsigned(value))
                    return ts_tools.format_number(value,format);

                // Dim values skip the plain-string return and reach ToString below.
                if (!(value is Dim))
                    {
                    string text=value as string;
                    if (text!=null)
                        return text;
                    }
                }

            return value.ToString();
            }

        //-----------------------
        public object ConvertBack(object value,Type targetType,object parameter,CultureInfo culture)
            {
            // Only source-to-target conversion is supported, so two-way bindings must not use this
            // converter.
            throw new NotSupportedException();
            }
        }
    }
