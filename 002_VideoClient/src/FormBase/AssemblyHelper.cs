using System.Drawing;
using System.IO;
using System.Reflection;

namespace VideoClient.FormBase
{
    public class AssemblyHelper
    {
        /// <summary>
        /// Loads an image embedded in this assembly, named after the assembly, e.g.
        /// "Images.FormBaseMI.CloseButtonNormal.png" is VideoClient.Images.FormBaseMI.CloseButtonNormal.png.
        /// Each call returns a new image, which the caller may dispose.
        /// </summary>
        public static Image GetImage(string imageName)
        {
            Assembly assembly = typeof(AssemblyHelper).Assembly;
            using (Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + "." + imageName))
            using (Image image = Image.FromStream(stream))
            {
                // A copy, because an image read from a stream needs the stream for its lifetime.
                return new Bitmap(image);
            }
        }
    }
}
