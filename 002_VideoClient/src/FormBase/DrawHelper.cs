/*
 * Draws a background image stretched over a rectangle while keeping its edges or corners at source
 * size, and builds rounded outlines as GraphicsPath objects. The flag on the first
 * RendererBackground chooses between a three-column horizontal stretch and the nine-cell overload
 * with a fixed 5-pixel border. All drawing goes through Graphics.DrawImage with
 * GraphicsUnit.Pixel, so source regions are measured in image pixels. Returned paths belong to the
 * caller, who disposes them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace VideoClient.FormBase
{
    public class DrawHelper
    {
 /// <summary>
 /// 绘制背景
 /// </summary>
 /// <param name="g"></param>
 /// <param name="rect"></param>
 /// <param name="method">False从左到右,True等比缩放</param>
 /// <param name="backgroundImage"></param>
        public static void RendererBackground(Graphics g, Rectangle rect,
            Image backgroundImage, bool method)
        {
            // When method is false, only the left and right 5-pixel columns of the image keep
            // their width, and the middle is stretched to rect.Width - 10; every column is
            // stretched vertically to rect.Height. For example, a 40x20 image drawn into a 200x30
            // rect maps source x 5..35 (30 px) onto 190 px.
            if (!method)
            {
                g.DrawImage(backgroundImage, new Rectangle(rect.X, rect.Y, 5, rect.Height),
                    0, 0, 5, backgroundImage.Height, GraphicsUnit.Pixel);
                g.DrawImage(backgroundImage, new Rectangle(rect.X + 5, rect.Y, rect.Width - 10, rect.Height),
                    5, 0, backgroundImage.Width - 10, backgroundImage.Height, GraphicsUnit.Pixel);
                g.DrawImage(backgroundImage, new Rectangle(rect.X + rect.Width - 5, rect.Y, 5, rect.Height),
                    backgroundImage.Width - 5, 0, 5, backgroundImage.Height, GraphicsUnit.Pixel);
            }
            else
                RendererBackground(g, rect, 5, backgroundImage);
        }

 /// <summary>
 /// Nine-cell stretch: the four cut×cut corners are copied unscaled, the top and bottom edges
 /// stretch only horizontally, the left and right edges stretch only vertically, and the center
 /// stretches both ways. With a 20x20 image, a 100x40 rect and cut 5, the center's 10x10 source
 /// becomes 90x30. Both rect and image must be at least 2*cut in each dimension for the middle
 /// pieces to have a positive size.
 /// </summary>
 public static void RendererBackground(Graphics g, Rectangle rect,
            int cut, Image backgroundImage)
        {
            
            //左上角
            g.DrawImage(backgroundImage, new Rectangle(rect.X, rect.Y, cut, cut),
                0, 0, cut, cut, GraphicsUnit.Pixel);
            //中上
            g.DrawImage(backgroundImage, new Rectangle(rect.X + cut, rect.Y, rect.Width - cut * 2, cut),
                cut, 0, backgroundImage.Width - cut * 2, cut, GraphicsUnit.Pixel);
            //右上
            g.DrawImage(backgroundImage, new Rectangle(rect.X + rect.Width - cut, rect.Y, cut, cut),
                backgroundImage.Width - cut, 0, cut, cut, GraphicsUnit.Pixel);
            //左中
            g.DrawImage(backgroundImage, new Rectangle(rect.X, rect.Y + cut, cut, rect.Height - cut * 2),
                0, cut, cut, backgroundImage.Height - cut * 2, GraphicsUnit.Pixel);
            //左下
            g.DrawImage(backgroundImage, new Rectangle(rect.X, rect.Y + rect.Height - cut, cut, cut),
                0, backgroundImage.Height - cut, cut, cut, GraphicsUnit.Pixel);
            //右中
            g.DrawImage(backgroundImage, new Rectangle(rect.X + rect.Width - cut, rect.Y + cut, cut, rect.Height - cut * 2),
                backgroundImage.Width - cut, cut, cut, backgroundImage.Height - cut * 2, GraphicsUnit.Pixel);
            //右下
            g.DrawImage(backgroundImage, new Rectangle(rect.X + rect.Width - cut, rect.Y + rect.Height - cut, cut, cut),
                backgroundImage.Width - cut, backgroundImage.Height - cut, cut, cut, GraphicsUnit.Pixel);
            //中下
            g.DrawImage(backgroundImage, new Rectangle(rect.X + cut, rect.Y + rect.Height - cut, rect.Width - cut * 2, cut),
                cut, backgroundImage.Height - cut, backgroundImage.Width - cut * 2, cut, GraphicsUnit.Pixel);
            //中心
            g.DrawImage(backgroundImage,new Rectangle(rect.X + cut, rect.Y + cut, rect.Width - cut * 2, rect.Height - cut * 2),
                cut, cut, backgroundImage.Width - cut * 2, backgroundImage.Height - cut * 2, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// 绘制图
        /// </summary>
        /// <param name="g"></param>
        /// <param name="image"></param>
        public static void DrawImage(Graphics g, Image image, int x1, int y1, int width1, int height1,
            int x2, int y2, int width2, int height2)
        {             
            // Copies the source region (x2, y2, width2, height2), given in image pixels, scaled
            // into the destination rectangle (x1, y1, width1, height1).
            g.DrawImage(image,new Rectangle(x1,y1,width1,height1),
                x2, y2, width2, height2, GraphicsUnit.Pixel);
        }


        /// <summary>
        /// 圆角矩形
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="cornerRadius"></param>
        /// <returns></returns>
        public static GraphicsPath CreateRoundPath(Rectangle rect, int cornerRadius)
        {
            // Traces the outline clockwise from the top-left corner. Each corner is a 90-degree
            // arc inside a square of side cornerRadius * 2, and straight edges join the arcs;
            // GraphicsPath also links each new segment to the end of the previous one. For a
            // radius of 4, each corner arc is bounded by an 8x8 square.
            GraphicsPath roundRect = new GraphicsPath();

            roundRect.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
            roundRect.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y);
            roundRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
            roundRect.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2);
            roundRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90);
            roundRect.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom);
            roundRect.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90);
            roundRect.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2);
            // Joins the end back to the first arc, so that filling or stroking treats the outline
            // as one closed shape.
            roundRect.CloseFigure();


            return roundRect;
        }

        /// <summary>
        /// 圆角矩形
        /// </summary>
        /// <param name="r"></param>
        /// <param name="r1">左上角切掉的距离</param>
        /// <param name="r2">右上角切掉的距离</param>
        /// <param name="r3">右下角切掉的距离</param>
        /// <param name="r4">左下角切掉的距离</param>
        /// <returns></returns>
        public static GraphicsPath CreateRoundRect(System.Drawing.RectangleF r,float r1,float r2,float r3, float r4)
        {
            float l = r.X;
            float t = r.Y;
            float w = r.Width;
            float h = r.Height;

            GraphicsPath gp = new GraphicsPath();
            // Each corner is a cubic Bezier whose two control points both sit on the rectangle's
            // true corner, so this curve runs from r1 below the top-left corner to r1 right of it.
            // A value of 0 leaves a square corner, and the same pattern repeats clockwise with r2,
            // r3 and r4.
            gp.AddBezier(l, t + r1, l, t, l + r1, t, l + r1, t);
            gp.AddLine(l + r1, t, l + w - r2, t);
            gp.AddBezier(l + w - r2, t, l + w, t, l + w, t + r2, l + w, t + r2);
            gp.AddLine(l + w, t + r2, l + w, t + h - r3);
            gp.AddBezier(l + w, t + h - r3, l + w, t + h, l + w - r3, t + h, l + w - r3, t + h);
            gp.AddLine(l + w - r3, t + h, l + r4, t + h);
            gp.AddBezier(l + r4, t + h, l, t + h, l, t + h - r4, l, t + h - r4);
            // This edge ends at (l, t + r1), where the first curve starts; no CloseFigure call is
            // made on this path.
            gp.AddLine(l, t + h - r4, l, t + r1);

            return gp;
        }
    }

    
}
