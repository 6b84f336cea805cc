using log4net;
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace VideoClient.Utils
{
    public class ClientUtils
    {
        private static ILog logger = LogManager.GetLogger("ClientUtils");

        /// <summary>
        /// Reads a text resource embedded in this assembly, e.g.
        /// "VideoClient.Configs.AppConfig.xml"; false when there is none.
        /// </summary>
        public static bool TryReadEmbeddedResource(string name, out string content)
        {
            content = null;
            using (Stream stream = typeof(ClientUtils).Assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    logger.WarnFormat("没有嵌入资源:{0}", name);
                    return false;
                }
                using (StreamReader reader = new StreamReader(stream))
                {
                    content = reader.ReadToEnd();
                }
            }
            return true;
        }

        /// <summary>
        /// 客户端版本, the version of this assembly.
        /// </summary>
        public static Version GetClientVersion()
        {
            return typeof(ClientUtils).Assembly.GetName().Version;
        }

        /// <summary>
        /// Loads an image (a file path or a pack URI) fully, so the file is not kept open; a
        /// decode width or height of 0 keeps the image's own.
        /// </summary>
        public static bool TryCreateBitmapSource(string uri, out BitmapImage bitmapImage, int decodePixelWidth, int decodePixelHeight)
        {
            bitmapImage = null;
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(uri, UriKind.RelativeOrAbsolute);
                image.DecodePixelWidth = decodePixelWidth;
                image.DecodePixelHeight = decodePixelHeight;
                image.EndInit();
                image.Freeze();
                bitmapImage = image;
                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("加载图片失败, uri = {0}, 异常信息为：{1}", uri, ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes a camera snapshot before a new one is captured to the same path; true when no
        /// file is left there.
        /// </summary>
        public static bool DeleteCameraImage(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("删除图片失败, path = {0}, 异常信息为：{1}", path, ex);
                return false;
            }
        }

        /// <summary>
        /// A duration for the time logs, e.g. "1小时2分3秒".
        /// </summary>
        public static string GetTime(TimeSpan ts)
        {
            return string.Format("{0}小时{1}分{2}秒", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
        }
    }
}
