/*
 * Builds the outline of a ring segment that starts at the top of a circle and sweeps clockwise by
 * a given angle; Gauge uses it for its background and indicator Paths. All the work happens in the
 * constructor. It derives the bounding size, the margin and the large-arc flag, computes four
 * corner points, and assembles one closed PathGeometry. The inputs are kept in readonly fields, so
 * new inputs mean a new instance. SetPathGeometry then copies the result onto a Path and its
 * parent.
 */
namespace Microsoft.UI.Xaml.Controls.Primitives
{
    #region

    using System;
    using System.Windows;
    using System.Windows.Media;

    #endregion

    public sealed class GaugePathSettings
    {
        #region Private Fields

        private readonly double radius;
        private readonly double strokeThickness;
        private readonly double angle;
        private readonly double margin;

        #endregion

        public GaugePathSettings(double radius, double strokeThickness, double angle)
        {
            // Half the stroke thickness, used only for Margin.
            margin = strokeThickness/2;

            this.radius = radius;
            this.strokeThickness = strokeThickness;

            this.angle = angle;            

            Initialize();
        }

        #region Private methods

        private void Initialize()
        {
            Margin = new Thickness(margin, margin, 0, 0);
            // The circle's center sits at (radius, radius), so the bounding box is a square of 2 ×
            // radius; for example, radius 150 gives 300 × 300.
            Height = Width = radius*2;

            // Arcs over 180 degrees need the large-arc flag, otherwise ArcSegment takes the
            // shorter way between the same endpoints.
            IsLargeArc = angle > 180.0;

            InitializeGeometry();
        }

        private void InitializeGeometry()
        {
            // p1 and p4 are the outer corners and p2 and p3 the inner ones, at the start (0) and
            // end (angle) of the sweep. With radius 150, thickness 30 and angle 90, they are p1
            // (150,0), p2 (150,30), p3 (270,150) and p4 (300,150).
            var p1 = CalculateSegmentPoint(radius, 0);
            var p2 = CalculateSegmentPoint(radius - strokeThickness, 0);
            var p3 = CalculateSegmentPoint(radius - strokeThickness, angle);
            var p4 = CalculateSegmentPoint(radius, angle);

            // When start and end coincide, as at angle 0 or 360, an arc between equal points draws
            // nothing. Shifting the end by 0.001 on X means that at 360 a nearly full ring appears
            // instead of an empty one.
            if (p2.X == p3.X && p2.Y == p3.Y)
                p3.X -= Math.Pow(10, -3);

            if (p1.X == p4.X && p1.Y == p4.Y)
                p4.X -= Math.Pow(10, -3);

            DrawSegment(p1, p2, p3, p4, radius, radius - strokeThickness);
        }

        #endregion

        public void SetPathGeometry(System.Windows.Shapes.Path control)
        {
            // When the Path has a FrameworkElement parent, it is sized to the bounding box so the
            // geometry's coordinates fit.
            var parentControl = control.Parent as FrameworkElement;

            if (parentControl != null)
            {
                parentControl.Width = Width;
                parentControl.Height = Height;
            }

            control.Data = Geometry;
        }

        /// <summary>
        /// Calculates point for cartesian coordinate system
        /// </summary>
        /// <param name="radius">Radius</param>
        /// <param name="angle">Angle</param>
        private Point CalculateSegmentPoint(double radius, double angle)
        {
            // The radius parameter sets the distance from the center. The field this.radius shifts
            // the point so the center lands at (radius, radius) instead of the origin.
            var calculatedPoint = ComputeCartesianCoordinate(radius, angle);

            calculatedPoint.X += this.radius;
            calculatedPoint.Y += this.radius;

            return new Point(Math.Round(calculatedPoint.X, 3), Math.Round(calculatedPoint.Y, 3));
        }

        /// <summary>
        /// Computes cartesian coordinate
        /// </summary>
        /// <param name="radius">Radius</param>
        /// <param name="angle">Angle</param>
        /// <returns>Point</returns>
        public static Point ComputeCartesianCoordinate(double radius, double angle)
        {
            // Subtracting 90 puts angle 0 at the top. Because screen Y grows downward, angles
            // increase clockwise; for example, angle 90 with radius 10 gives (10, 0). Rounding to
            // 3 decimals lets the equal-point checks compare exactly.
            var angleRad = (Math.PI/180.0)*(angle - 90);

            return new Point(
                Math.Round(radius*Math.Cos(angleRad), 3),
                Math.Round(radius*Math.Sin(angleRad), 3));
        }

        /// <summary>
        /// Draws PathGeometry
        /// </summary>
        /// <param name="p1">P1</param>
        /// <param name="p2">P2</param>
        /// <param name="p3">P3</param>
        /// <param name="p4">P4</param>
        /// <param name="outerRadius">Outer Radius</param>
        /// <param name="innerRadius">Inner Radius</param>
        private void DrawSegment(Point p1, Point p2, Point p3, Point p4, double outerRadius, double innerRadius)
        {
            // Outline order: move in to the inner radius, sweep along the inner arc clockwise to
            // the end angle, move out, then sweep the outer arc counterclockwise back to p1.
            var pathSegmentCollection = new PathSegmentCollection
                                            {
                                                new LineSegment {Point = p2},
                                                new ArcSegment
                                                    {
                                                        Size = new Size(innerRadius, innerRadius),
                                                        Point = p3,
                                                        SweepDirection = SweepDirection.Clockwise,
                                                        IsLargeArc = IsLargeArc
                                                    },
                                                new LineSegment { Point = p4 },
                                                new ArcSegment
                                                    {
                                                        Size = new Size(outerRadius, outerRadius),
                                                        Point = p1,
                                                        SweepDirection = SweepDirection.Counterclockwise,
                                                        IsLargeArc = IsLargeArc
                                                    }
                                            };

            // A single closed figure starting at p1. Both arcs span the same angle, so they share
            // one IsLargeArc flag.
            Geometry = new PathGeometry
                           {
                               Figures = new PathFigureCollection
                                             {
                                                 new PathFigure
                                                     {
                                                         IsClosed = true,
                                                         StartPoint = p1,
                                                         Segments = pathSegmentCollection
                                                     }
                                             }
                           };
        }

        #region Public properties

        public double Width { get; set; }
        public double Height { get; set; }
        public Thickness Margin { get; set; }
        public bool IsLargeArc { get; set; }

        public PathGeometry Geometry { get; set; }

        #endregion
    }
}
