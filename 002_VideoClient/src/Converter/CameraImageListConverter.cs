/*
 * Turns an image file path from a WPF binding into an ImageSource, and works in that direction
 * only. Convert reads the whole file into memory so the file handle is released at once. It then
 * builds a GDI+ Bitmap from those bytes and hands it to ChangeBitmapToImageSource, which copies it
 * into a WPF bitmap through a GDI handle. Any failure while reading or decoding gives null instead
 * of an exception.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using System.IO;
using System.Runtime.InteropServices;

namespace VideoClient.Converter
{  
    public class CameraImageListConverter : IValueConverter
    {

        [System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "DeleteObject", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        #region IValueConverter Members

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {

            System.Drawing.Bitmap bitmap;
            try
            {
                // FileShare.ReadWrite lets the open succeed even while another handle has the file
                // open for reading or writing.
                FileStream fileOnDisk = new FileStream(value as string, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] binaryData = new Byte[fileOnDisk.Length];
                fileOnDisk.Read(binaryData, 0, (int)fileOnDisk.Length);
                fileOnDisk.Close();
                MemoryStream memoryStream = new MemoryStream(binaryData);
                bitmap = new System.Drawing.Bitmap(memoryStream);
                // The bitmap reads its stream until it is converted, so both are closed after.
                ImageSource imageSource = ChangeBitmapToImageSource(bitmap);
                bitmap.Dispose();
                memoryStream.Close();
                return imageSource;
            }
            catch (Exception)
            {                
                // A null or missing path, an unreadable file, or bytes GDI+ cannot decode all end
                // here, and the binding then shows no image.
                return null;
            }
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target binding is supported, so writing back always gives null.
            return null;
        }

        #endregion

        private BitmapImage GetBitmapImage(string imagePath)
        {
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.UriSource = new Uri(imagePath);
            bitmapImage.EndInit();
            bitmapImage.Freeze();
            return bitmapImage;
        }


        public ImageSource ChangeBitmapToImageSource(System.Drawing.Bitmap bitmap)
        {

            #region InteropServices

            // GetHbitmap allocates an unmanaged GDI bitmap that the WPF copy does not own, so it
            // has to be freed with DeleteObject.
            IntPtr hBitmap = bitmap.GetHbitmap();
            ImageSource wpfBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                 hBitmap, IntPtr.Zero, Int32Rect.Empty,
                 System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

            // If freeing the handle fails, null is returned even though the WPF image was already
            // created.
            if (!DeleteObject(hBitmap))
            {
                return null;
            }
            return wpfBitmap;

            #endregion
        }
    }
}
