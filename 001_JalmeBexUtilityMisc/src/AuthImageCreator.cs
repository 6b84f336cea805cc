/*
 * Draws an image showing a random code and returns it as a JPEG stream, with the code as an out
 * value. Each character is drawn in its own slot with a random font style, size, offset, shear and
 * dark colour. Noise points, noise lines and a black border are drawn after the characters. The
 * code's characters are drawn from CharSeed with a cryptographic random generator. Layout, colours
 * and noise use a System.Random instead. NoiseLineNum and NoisePointNum start at zero and CharSeed
 * at the ten digits; they can be set between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace JalmeBex.Utility.Misc
{
    public class AuthImageCreator
    {
        private const string DefaultCharSeed = "0123456789";

        private const string DEFAULT_FONT = "Arial";
        private const int DEFAULT_FONT_BASE_COLOR = 100;

        private const double RANDOM_X_PERCETAGE = 0.1;
        private const double RANDOM_Y_PERCETAGE = 0.1;

        /// <summary>
        /// Turns a pixel height into a font size in points, because Font takes points by default
        /// and one pixel is 0.75 point at 96 DPI.
        /// </summary>
        private const double PIXEL_2_EM = 0.75;

        private const int CHAR_BASE_COLOR = 50;

        private const int NOISE_LINE_BASE_COLOR = 20;

        private const int DEFAULT_RANDOM_LINE_NUM = 0;

        private const int NOISE_PT_BASE_COLOR = 20;

        private const int DEFAULT_NOISE_PT_NUM = 0;

        private List<FontStyle> fontStyles;
        private Random rand;
        private Color backgroundColor;

        public AuthImageCreator()
        {
            // The seed is the millisecond part of the clock, 0 to 999. This generator drives only
            // styles, sizes, offsets, shear, colours and noise, never the code's characters.
            rand = new Random(DateTime.Now.Millisecond);
            backgroundColor = Color.White;
            NoiseLineNum = DEFAULT_RANDOM_LINE_NUM;
            NoisePointNum = DEFAULT_NOISE_PT_NUM;
            fontStyles = new List<FontStyle>();
            // Holds every FontStyle value; each character gets one of them at random, so a
            // character may come out bold, italic, underlined or struck out.
            fontStyles.AddRange(Enum.GetValues(typeof(FontStyle)) as IEnumerable<FontStyle>);
            CharSeed = DefaultCharSeed;
        }

        public int NoiseLineNum { get; set; }
        public int NoisePointNum { get; set; }
        public string CharSeed { get; set; }

        /// <summary>
        /// The caller owns the returned stream and should dispose it. The stream stays readable
        /// after the bitmap and Graphics are disposed, because the JPEG bytes are already written
        /// into it.
        /// </summary>
        public MemoryStream GetImgWithValidateCode(int numChars, 
            int imageWidth, int imageHeight, out string code)
        {
            code = this.GetRandomText(numChars);

            using (Bitmap image = new Bitmap(imageWidth, imageHeight))
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(this.backgroundColor);

                // Width of one character slot. Character i starts at x = dx * i, and the extra
                // slot leaves room for the last character's offset and shear. Example: width 100
                // with 4 characters gives dx = 20, so x = 0, 20, 40, 60.
                int dx = imageWidth / (numChars + 1);
                // code.Length equals numChars, because GetRandomText appends exactly that many
                // characters.
                for (int i = 0; i < code.Length; i++) //逐个加入字符
                {
                    FontStyle style = this.fontStyles[rand.Next(this.fontStyles.Count)];
                    // The factor NextDouble()/3 + 0.5 lies in [0.5, 0.833), and the result is
                    // truncated to int. Example: height 40 gives 0.75 * 40 = 30 points scaled to
                    // between 15 and 24.
                    int charH = (int)(PIXEL_2_EM * imageHeight*(rand.NextDouble()/3+0.5));
                    Font font = new Font(DEFAULT_FONT, charH, style);

                    //随机偏移字符
                    float offsetX = (float)(rand.NextDouble() * RANDOM_X_PERCETAGE * dx);
                    // Shifts the character by up to 10% of its slot width and 10% of the image
                    // height. Example: dx 20 and height 40 allow up to 2 px right and 4 px down.
                    float offsetY = (float)(rand.NextDouble() * RANDOM_Y_PERCETAGE * imageHeight);
                    g.TranslateTransform(offsetX, offsetY);

                    //随机 Shear
                    float shear = Convert.ToSingle((rand.NextDouble() - 0.5) * 0.8);
                    // Graphics.Transform returns a copy of the matrix, so the shear (factor in
                    // [-0.4, 0.4)) is applied to that copy and assigned back. The shear stacks on
                    // the translation just applied.
                    Matrix transform = g.Transform;
                    transform.Shear(shear, 0.001f);
                    g.Transform = transform;

                    //定画刷
                    SolidBrush brush = new SolidBrush(this.GetControllableColor(colorBase: CHAR_BASE_COLOR));
                    //画字符
                    g.DrawString(code.Substring(i, 1), font, brush, dx * i, 0);
                    brush.Dispose();
                    font.Dispose();
                    // Clears the translation and shear so the next character starts from the
                    // identity transform and not from this one's accumulated offsets.
                    g.ResetTransform();
                }//end for

                //画噪点
                for (int j = 0; j < NoisePointNum; j++)
                {
                    // Noise points are set straight on the bitmap pixels, on top of the
                    // characters. Their colours come from base 20, so each channel is 20 to 74.
                    int x = rand.Next(imageWidth);
                    int y = rand.Next(imageHeight);
                    image.SetPixel(x, y, this.GetControllableColor(colorBase: NOISE_PT_BASE_COLOR));
                }//end for
                //画噪线
                for (int i = 0; i < NoiseLineNum; i++)
                {
                    // Each noise line is 2 px wide, with random end points anywhere in the image
                    // and the same dark colour range as the points.
                    Pen pen = new Pen(this.GetControllableColor(colorBase: NOISE_LINE_BASE_COLOR), 2f);
                    g.DrawLine(pen, rand.Next(imageWidth), rand.Next(imageHeight), rand.Next(imageWidth), rand.Next(imageHeight));
                    pen.Dispose();
                }

                using (Pen border = new Pen(Color.Black, 2f))
                {
                    // The border is drawn last, so noise never covers it. Width - 1 and Height - 1
                    // keep the right and bottom edges inside the bitmap.
                    g.DrawRectangle(border, 0, 0, image.Width - 1, image.Height - 1);
                }

                MemoryStream ms = new MemoryStream();
                image.Save(ms, ImageFormat.Jpeg);
                // Rewinds the stream so a reader starts at the first JPEG byte and not at the end
                // where Save left it.
                ms.Position = 0;

                return ms;
            }
        }

        /// <summary>
        /// Each channel is colorBase plus Next(randRange), so it lies in colorBase to colorBase +
        /// randRange - 1. The defaults give 200 to 254, a light colour; base 50 gives 50 to 104.
        /// colorBase + randRange - 1 must stay at or below 255, or Color.FromArgb throws.
        /// </summary>
        private Color GetControllableColor(int colorBase = 200, int randRange = 55)
        {
            return Color.FromArgb(rand.Next(randRange) + colorBase,
                rand.Next(randRange) + colorBase,
                rand.Next(randRange) + colorBase);
        }

        /// <summary>
        /// 对图片进行扭曲处理
        /// </summary>
        private Bitmap TwistImage(Bitmap srcBmp, bool bXDir, double dMultValue, double dPhase)
        {
            int leftTrim = 0;
            int rightTrim = 0;
            int bottomTrim = 0;
            int topTrim = 0;
            float twoPi = (float)(Math.PI * 2);

            System.Drawing.Bitmap destBmp = new System.Drawing.Bitmap(srcBmp.Width, srcBmp.Height);

            double dBaseAxisLen = bXDir ? Convert.ToDouble(destBmp.Height) : Convert.ToDouble(destBmp.Width);

            for (int i = 0; i < destBmp.Width; i++)
            {
                for (int j = 0; j < destBmp.Height; j++)
                {
                    double dx = 0;
                    dx = bXDir ? twoPi * Convert.ToDouble(j) / dBaseAxisLen : twoPi * Convert.ToDouble(i) / dBaseAxisLen;
                    dx += dPhase;
                    double dy = Math.Sin(dx);

                    int nOldX = 0;
                    int nOldY = 0;

                    nOldX = bXDir ? i + Convert.ToInt32(dy * dMultValue) : i;
                    nOldY = bXDir ? j : j + Convert.ToInt32(dy * dMultValue);

                    System.Drawing.Color color = srcBmp.GetPixel(i, j);
                    if (nOldX >= leftTrim && nOldX < destBmp.Width - rightTrim && nOldY >= topTrim && nOldY < destBmp.Height - bottomTrim)
                    {
                        destBmp.SetPixel(nOldX, nOldY, color);
                    }
                }
            }

            return destBmp;
        }

        /// <summary>
        /// Each character costs four fresh cryptographic bytes, read as a uint and reduced modulo
        /// the CharSeed length to pick an index. A length of 0 gives an empty string. An empty
        /// CharSeed makes the modulo divide by zero.
        /// </summary>
        private string GetRandomText(int length = 4)
        {
            StringBuilder sb = new StringBuilder();
            int ln = this.CharSeed.Length;
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int j = 0; j < length; j++)
                {
                    rng.GetBytes(buffer);
                    sb.Append(this.CharSeed[(int)(BitConverter.ToUInt32(buffer, 0) % (uint)ln)]);
                }
            }

            return sb.ToString();
        }
    }
}
