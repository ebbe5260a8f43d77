// Stand-in for Xamarin.Mac's CoreGraphics (CGRect, CGSize): not Xamarin's code; plain value types.
namespace CoreGraphics
{
    public struct CGSize
    {
        public CGSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width;
        public double Height;
    }

    public struct CGRect
    {
        public CGRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Size = new CGSize(width, height);
        }

        public double X;
        public double Y;
        public CGSize Size;
    }
}
