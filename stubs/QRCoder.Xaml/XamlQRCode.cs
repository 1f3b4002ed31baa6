// Stand-in for QRCoder.Xaml.XamlQRCode, which the served QRCoder versions no longer hold: draws
// the module matrix of QRCoder's QRCodeData as a WPF DrawingImage.
using System.Windows;
using System.Windows.Media;

namespace QRCoder.Xaml
{
    public class XamlQRCode
    {
        private readonly QRCodeData m_Data;

        public XamlQRCode(QRCodeData data)
        {
            m_Data = data;
        }

        /// <summary>
        /// Dark modules in black on a white square, each module pixelsPerModule units wide.
        /// </summary>
        public DrawingImage GetGraphic(int pixelsPerModule)
        {
            var matrix = m_Data.ModuleMatrix;
            double size = matrix.Count * pixelsPerModule;
            var modules = new GeometryGroup();
            for (int row = 0; row < matrix.Count; row++)
            {
                for (int column = 0; column < matrix[row].Count; column++)
                {
                    if (matrix[row][column])
                    {
                        modules.Children.Add(new RectangleGeometry(new Rect(column * pixelsPerModule, row * pixelsPerModule, pixelsPerModule, pixelsPerModule)));
                    }
                }
            }
            var drawing = new DrawingGroup();
            drawing.Children.Add(new GeometryDrawing(Brushes.White, null, new RectangleGeometry(new Rect(0, 0, size, size))));
            drawing.Children.Add(new GeometryDrawing(Brushes.Black, null, modules));
            var image = new DrawingImage(drawing);
            image.Freeze();
            return image;
        }
    }
}
