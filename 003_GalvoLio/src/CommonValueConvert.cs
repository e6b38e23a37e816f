using MoreFoundClass.Data;
using System;
using System.Windows;
using System.Windows.Data;

namespace GalvoLio
{
    [System.Windows.Data.ValueConversion(typeof(bool?), typeof(Visibility))]
    public class VisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Three-way mapping: null gives Collapsed, true gives Visible and false gives Hidden.
        /// ConvertBack reverses it, with Collapsed going back to null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            bool? flag = (bool?)value;

            if (!flag.HasValue)
                return Visibility.Collapsed;

            if (flag ?? false)
                return Visibility.Visible;

            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            Visibility visible = (Visibility)value;
            switch (visible)
            {
                case Visibility.Visible:
                    return true;
                case Visibility.Hidden:
                    return false;
                default:
                    return null;
            }
        }
    }
    [ValueConversion(typeof(WatchState), typeof(bool?))]
    public class WatchStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Any state other than Watch converts to false, so only Watch shows as checked.
            return (WatchState)value == WatchState.Watch;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return ((bool)value == true) ? WatchState.Watch : WatchState.Unwatch;
        }
    }

    public class UrlInput : System.Windows.Controls.ValidationRule
    {
        public override System.Windows.Controls.ValidationResult Validate(object value,
            System.Globalization.CultureInfo cultureInfo)
        {
            string url = (string)value;
            if (MoreFoundClass.Data.RegularExps.UrlReg(url))
                return new System.Windows.Controls.ValidationResult(true, null);
            url = "http://" + url;
            if (MoreFoundClass.Data.RegularExps.UrlReg(url))
                return new System.Windows.Controls.ValidationResult(true, null);
            return new System.Windows.Controls.ValidationResult(false, "Url Not Match");
        }
    }

    public class UrlInput2 : System.Windows.Controls.ValidationRule
    {
        public override System.Windows.Controls.ValidationResult Validate(object value,
            System.Globalization.CultureInfo cultureInfo)
        {
            // Unlike UrlInput, a null value is accepted as valid, which lets an empty field pass.
            if (value == null)
                return new System.Windows.Controls.ValidationResult(true, null);
            string url = (string)value;
            if (MoreFoundClass.Data.RegularExps.UrlReg(url))
                return new System.Windows.Controls.ValidationResult(true, null);
            url = "http://" + url;
            if (MoreFoundClass.Data.RegularExps.UrlReg(url))
                return new System.Windows.Controls.ValidationResult(true, null);
            return new System.Windows.Controls.ValidationResult(false, "Url Not Match");
        }
    }

    [ValueConversion(typeof(string), typeof(int))]
    public class TimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            int seconds;
            // Text that is not a whole number gives null instead of throwing. For example, "90"
            // becomes 90 seconds before conversion, while "abc" gives null.
            if (!int.TryParse(value.ToString(),out seconds))
                return null;
            return CommonMethod.SecondsToDateTime(seconds);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            return CommonMethod.DateTimeToSeconds((string)value);
        }
    }

    [ValueConversion(typeof(bool), typeof(string))]
    public class KeyWordMarkConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if ((bool)value == false)
                return "不过滤";
            return "过滤";
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Only the exact filter label converts back to true; any other string, including the
            // no-filter label, gives false.
            if ((string)value == "过滤")
                return true;
            return false;
        }
    }

    [ValueConversion(typeof(int), typeof(bool))]
    public class PriorityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object param,
            System.Globalization.CultureInfo culture)
        {
            // Any non-zero number shows as true. Converting back yields -1 or 0, so a value of 5
            // that is toggled off and on again becomes -1.
            return (int)value != 0;
        }

        public object ConvertBack(object value, Type target, object param, System.Globalization.CultureInfo info)
        {
            return ((bool)value == false) ? 0 : -1;
        }
    }

    [ValueConversion(typeof(string), typeof(string))]
    public class ImageCacher : IValueConverter
    {
        public object Convert(object value, Type targetType, object param, System.Globalization.CultureInfo culture)
        {
            // URLs that fail UrlReg2, including null, are returned unchanged. The local path is
            // built from GetBasePath(url) plus the file extension of the URL path, so "…/pic.png"
            // is stored with ".png".
            string url = value as string;
            if (MoreFoundClass.Data.RegularExps.UrlReg2(url))
            {
                var uri = new Uri(url);
                var file = new System.IO.FileInfo(uri.LocalPath);
                string path = MoreFoundClass.Data.PathAndFileName.GetBasePath(url) + file.Extension;
                // An existing file is reused without any network request, so each URL is
                // downloaded at most once while its file remains.
                if (!System.IO.File.Exists(path))
                {
                    try
                    {
                        var request = System.Net.WebRequest.Create(uri);
                        using (var response = request.GetResponse())
                        {
                            // A response whose content type is not an image, or any failure while
                            // downloading or saving, falls back to the original URL.
                            if (response.ContentType.StartsWith("image") == false)
                                return url;
                            using (var image = System.Drawing.Image.FromStream(response.GetResponseStream()))
                                image.Save(path);
                        }
                    }
                    catch
                    {
                        return url;
                    }
                }
                return path;
            }
            else
                return url;
        }

        public object ConvertBack(object value, Type target, object param, System.Globalization.CultureInfo info)
        {
            // One-way converter: nothing is converted back.
            return null;
        }
    }
}
