using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zaldato.TopologyEditor.Common.Helper
{
    /// <summary>
    /// Makes a mouse cursor that shows an element, e.g. the element being dragged.
    /// </summary>
    public static class CursorHelper
    {
        /// <summary>
        /// Draws the element scaled by zoom into a cursor whose hot spot is hotSpot (element
        /// coordinates). Returns null when the element is empty or larger than a cursor may be
        /// (256 pixels), so the caller keeps the default cursors.
        /// </summary>
        public static Cursor CreateCursor(UIElement element, Point hotSpot, double zoom)
        {
            int width = (int)Math.Ceiling(element.RenderSize.Width * zoom);
            int height = (int)Math.Ceiling(element.RenderSize.Height * zoom);
            if (width <= 0 || height <= 0 || width > 256 || height > 256)
            {
                return null;
            }

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.PushTransform(new ScaleTransform(zoom, zoom));
                context.DrawRectangle(new VisualBrush(element), null, new Rect(element.RenderSize));
            }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            MemoryStream png = new MemoryStream();
            encoder.Save(png);

            // A .cur file with one PNG image: the header (type 2 = cursor, one image), then the
            // image entry (a size of 256 is written as 0) with the hot spot and the data offset 22.
            MemoryStream cursor = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(cursor);
            writer.Write((short)0);
            writer.Write((short)2);
            writer.Write((short)1);
            writer.Write((byte)width);
            writer.Write((byte)height);
            writer.Write((short)0);
            writer.Write((short)(hotSpot.X * zoom));
            writer.Write((short)(hotSpot.Y * zoom));
            writer.Write((int)png.Length);
            writer.Write(22);
            writer.Write(png.ToArray());
            writer.Flush();
            cursor.Position = 0;
            return new Cursor(cursor);
        }
    }
}
