/*
 * Sizes a gauge tick mark by its value, then computes the offsets and the angle that place it.
 */
using System.Windows;
using System.Windows.Controls;


namespace Microsoft.UI.Xaml.Controls.Primitives
{
    public partial class GaugeScaleItem
    {
        public double Height { get; private set; }
        public double Width { get; private set; }

        public double TransformX { get; private set; }
        public double TransformY { get; private set; }

        public GaugeScaleItem(double value, double scale)
        {
            // Test 10 before 5, because every multiple of 10 is also a multiple of 5.
            if (value % 10 == 0)
            {
                this.Height = 30;
                this.Width = 3;
            }
            else if (value % 5 == 0)
            {
                this.Height = 15;
                this.Width = 2;
            }
            else
            {
                this.Height = 7.5;
                this.Width = 1;
            }

            // Centers the mark horizontally; a width of 3 gives -1.5.
            this.TransformX = this.Width / 2 * -1;
            // Shifts the mark up by its height plus 150; a height of 30 gives -180.
            this.TransformY = (this.Height + 150) * -1;

            // A value of 50 with a scale of 270 gives 135.
            this.Angle = value / 100 * scale;
        }
    }
}
