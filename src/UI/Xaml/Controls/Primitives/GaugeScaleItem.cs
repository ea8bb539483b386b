/*
 * Describes one scale tick: a radial line from radius 160 to 180 around (160, 160), placed at
 * value × scale / 100 degrees, with every tenth tick fully opaque.
 */
namespace Microsoft.UI.Xaml.Controls.Primitives
{
    #region

    using System.ComponentModel;
    using System.Windows;

    #endregion

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed partial class GaugeScaleItem
    {
        public GaugeScaleItem(int value, double scale)
        {
            // For example, scale 270 and value 50 give 135 degrees.
            double angle = scale / 100 * value;
            double lineStart = 160;
            double lineEnd = lineStart + 20;

            var startPoint = GaugePathSettings.ComputeCartesianCoordinate(lineStart, angle);
            startPoint.X += 160.0;
            startPoint.Y += 160.0;
            LineStart = startPoint;

            var endPoint = GaugePathSettings.ComputeCartesianCoordinate(lineEnd, angle);
            endPoint.X += 160.0;
            endPoint.Y += 160.0;
            LineEnd = endPoint;

            Angle = angle;

            const int step = 10;

            // Values 0, 10, …, 100 get opacity 1 and the rest 0.4, so within 0–100 there are 11
            // major ticks.
            if (value % step == 0)
                Opacity = 1;
            else
                Opacity = 0.4;
        }

        public Point LineStart { get; set; }
        public Point LineEnd { get; set; }
        public double Angle { get; set; }
        public double Opacity { get; set; }
    }
}
