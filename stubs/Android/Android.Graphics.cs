// Stand-in for Mono.Android (no Android workload here): only the members this app calls.

namespace Android.Graphics
{
    public readonly struct Color
    {
        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }

    public enum ShapeType
    {
        Rectangle = 0,
    }

    // A shape with a fill, a border and rounded corners; the stand-in stores what it is given.
    public class GradientDrawable : Drawable
    {
        public ShapeType Shape { get; private set; }

        public Color? FillColor { get; private set; }

        // In pixels.
        public int StrokeWidth { get; private set; }

        public Color? StrokeColor { get; private set; }

        // In pixels.
        public float CornerRadius { get; private set; }

        public void SetShape(ShapeType shape)
        {
            Shape = shape;
        }

        public void SetColor(Color color)
        {
            FillColor = color;
        }

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public void SetCornerRadius(float radius)
        {
            CornerRadius = radius;
        }
    }
}
