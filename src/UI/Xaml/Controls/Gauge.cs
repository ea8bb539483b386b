/*
 * Implements a templated circular gauge that maps a Value of 0–100 onto an arc whose sweep is
 * Scale degrees and whose position is turned by RotationAngle. Writes to the public dependency
 * properties reach static change callbacks, which forward to virtual handlers. Those handlers
 * clamp the input, write the clamped value back when it differed, and then recompute derived
 * properties such as CurrentRotationAngle, Angle and MainPanelWidth. Geometry is built only after
 * OnApplyTemplate has run, or in the designer. Render then produces the tick collection and new
 * GaugePathSettings for the background and the indicator, and the change callbacks for those
 * settings push the geometry into the template's Path parts.
 */
namespace Microsoft.UI.Xaml.Controls
{
    #region

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Microsoft.UI.Xaml.Controls.Primitives;

    #endregion

    /// <summary>
    /// These attributes name the parts and states a template is expected to supply. The code looks
    /// each part up by name with an `as` cast, so a missing part, or one of another type, is simply
    /// null.
    /// </summary>
    [TemplatePart(Name = "PART_Background", Type = typeof (Ellipse))]
    [TemplatePart(Name = "PART_Scale", Type = typeof (ItemsControl))]
    [TemplatePart(Name = "PART_GaugeBackground", Type = typeof (System.Windows.Shapes.Path))]
    [TemplatePart(Name = "PART_GaugeIndicator", Type = typeof (System.Windows.Shapes.Path))]
    [TemplatePart(Name = "PART_Needle", Type = typeof (Border))]
    [TemplateVisualState(Name = VisualStateScaleVisibleName, GroupName = VisualStateGroupScaleVisibilityName)]
    [TemplateVisualState(Name = VisualStateScaleCollapsedName, GroupName = VisualStateGroupScaleVisibilityName)]
    public class Gauge : Control
    {

        #region VisualState

        /// <summary>
        /// Public mirrors of the internal constants below. The constants are needed because
        /// attribute arguments, such as those on the class, must be compile-time constants.
        /// SetScaleVisibilityState passes these fields to VisualStateManager.
        /// </summary>
        public static string VisualStateGroupScaleVisibility = VisualStateGroupScaleVisibilityName;
        public static string VisualStateScaleVisible = VisualStateScaleVisibleName;
        public static string VisualStateScaleCollapsed = VisualStateScaleCollapsedName;

        internal const string VisualStateGroupScaleVisibilityName = "ScaleVisibility";
        internal const string VisualStateScaleVisibleName = "ScaleVisible";
        internal const string VisualStateScaleCollapsedName = "ScaleCollapsed";

        #endregion

        #region Default values

        /// <summary>
        /// Bounds used by the clamping helpers. ValueMaximumValue (100) also serves as the divisor
        /// in SetAngleFromValue and as the last tick index in GenerateScaleCollection.
        /// RotationAngleMaximumValue is also the amount subtracted when CurrentRotationAngle wraps.
        /// </summary>
        internal const double AngleMaximumValue = 360;
        internal const double AngleMinimumValue = 0;
        internal const double AngleDefaultValue = 90;
        internal const double RotationAngleMaximumValue = 360;
        internal const double RotationAngleMinimumValue = 0;
        internal const double RotationAngleDefaultValue = 0;
        /// <summary>
        /// Doubles as the fixed 180-degree offset inside CalculateCurrentRotationAngle.
        /// </summary>
        internal const double CurrentRotationAngleDefaultValue = 180;
        internal const double ScaleMaximumValue = 360;
        internal const double ScaleMinimumValue = 180;
        internal const double ValueMaximumValue = 100;
        internal const double ValueMinimumValue = 0;        
        internal const double ScaleDefaultValue = 270;
        /// <summary>
        /// Also the lower clamp bound for GaugeStrokeThickness, while RadiusDefaultValue (150) is
        /// its upper bound.
        /// </summary>
        internal const double GaugeStrokeThicknessDefaultValue = 30.0;
        internal const double RadiusDefaultValue = 150;
        internal const Visibility ScaleVisibilityDefaultValue = Visibility.Visible;
        /// <summary>
        /// MainPanelWidth takes the first width when the scale is visible and the second when it is
        /// collapsed; see SetScaleVisibilityState.
        /// </summary>
        internal const double MainPanelWidthDefaultValue = 360.0;
        internal const double GaugePanelWidthDefaultValue = 300.0;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Each property with a callback routes through a static method to a virtual On...Changed
        /// handler. WPF raises these callbacks only when the stored value actually changes, which
        /// is what keeps the clamp-and-write-back pattern in the handlers from looping.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(
           "Scale",
           typeof(double),
           typeof(Gauge),
           new PropertyMetadata(ScaleDefaultValue, OnScalePropertyChanged));

        public static readonly DependencyProperty RotationAngleProperty = DependencyProperty.Register(
            "RotationAngle",
            typeof(double),
            typeof(Gauge),
            new PropertyMetadata(RotationAngleDefaultValue, OnRotationAnglePropertyChanged));

        /// <summary>
        /// The default is written as 0.0 rather than 0 because WPF rejects a default whose type
        /// differs from the registered property type, and a boxed int is not a double.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(double),
            typeof(Gauge),
            new PropertyMetadata(0.0, OnValuePropertyChanged));

        /// <summary>
        /// These panel widths have no callback, and their CLR wrappers have private setters; the
        /// template reads them.
        /// </summary>
        public static readonly DependencyProperty MainPanelWidthProperty = DependencyProperty.Register(
            "MainPanelWidth",
            typeof(double),
            typeof(Gauge),
            new PropertyMetadata(MainPanelWidthDefaultValue));

        public static readonly DependencyProperty GaugePanelWidthProperty = DependencyProperty.Register(
            "GaugePanelWidth",
            typeof(double),
            typeof(Gauge),
            new PropertyMetadata(GaugePanelWidthDefaultValue));

        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register(
            "Radius",
            typeof(double),
            typeof(Gauge),
            new PropertyMetadata(RadiusDefaultValue));

        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register(
            "Angle",
            typeof(double),
            typeof(Gauge),
            new PropertyMetadata(AngleDefaultValue));

        /// <summary>
        /// Derived from Scale and RotationAngle. Its callback ignores the incoming value and
        /// recomputes, so any write settles on CalculateCurrentRotationAngle's result.
        /// </summary>
        public static readonly DependencyProperty CurrentRotationAngleProperty = DependencyProperty.Register(
            "CurrentRotationAngle",
            typeof(double),
            typeof(Gauge),
            new PropertyMetadata(CurrentRotationAngleDefaultValue, OnCurrentRotationAnglePropertyChanged));

        /// <summary>
        /// Registered under the visual-state group constant, whose text equals the CLR property
        /// name ScaleVisibility, so XAML and bindings find it under that name.
        /// </summary>
        public static readonly DependencyProperty ScaleVisibilityProperty = DependencyProperty.Register(
            VisualStateGroupScaleVisibilityName,
            typeof(Visibility),
            typeof(Gauge),
            new PropertyMetadata(ScaleVisibilityDefaultValue, OnScaleVisibilityPropertyChanged));

        /// <summary>
        /// Render fills this with a lazily evaluated iterator of tick items.
        /// </summary>
        public static readonly DependencyProperty ScaleCollectionProperty = DependencyProperty.Register(
            "ScaleCollection",
            typeof(IEnumerable<GaugeScaleItem>),
            typeof(Gauge),
            new PropertyMetadata(null));

        public static readonly DependencyProperty GaugeBackgroundProperty = DependencyProperty.Register(
            "GaugeBackground",
            typeof(Brush),
            typeof(Gauge),
            new PropertyMetadata(
                new SolidColorBrush(SystemColors.ActiveCaptionColor)));

        public static readonly DependencyProperty GaugeForegroundProperty = DependencyProperty.Register(
            "GaugeForeground",
            typeof(Brush),
            typeof(Gauge),
            new PropertyMetadata(
                new SolidColorBrush(SystemColors.HighlightColor)));

        public static readonly DependencyProperty GaugeStrokeThicknessProperty = DependencyProperty.Register(
            "GaugeStrokeThickness",
            typeof(double),
            typeof(Gauge),
            new PropertyMetadata(GaugeStrokeThicknessDefaultValue, OnGaugeStrokeThicknessPropertyChanged));

        /// <summary>
        /// The default instance is built from the default radius, thickness and scale. WPF does not
        /// raise the change callback for a default value, so the background Path gets geometry only
        /// once Render assigns a new instance.
        /// </summary>
        public static readonly DependencyProperty GaugeBackgroundSettingsProperty = DependencyProperty.Register(
            "GaugeBackgroundSettings",
            typeof(GaugePathSettings),
            typeof(Gauge),
            new PropertyMetadata(
                new GaugePathSettings(RadiusDefaultValue, GaugeStrokeThicknessDefaultValue, ScaleDefaultValue),
                OnGaugeBackgroundSettingsPropertyChanged));

        /// <summary>
        /// Same arrangement for the indicator. Its default sweep is AngleDefaultValue (90), not a
        /// value derived from Value.
        /// </summary>
        public static readonly DependencyProperty GaugeIndicatorSettingsProperty = DependencyProperty.Register(
            "GaugeIndicatorSettings",
            typeof(GaugePathSettings),
            typeof(Gauge),
            new PropertyMetadata(
                new GaugePathSettings(RadiusDefaultValue, GaugeStrokeThicknessDefaultValue, AngleDefaultValue),
                OnGaugeIndicatorSettingsPropertyChanged));

        public static readonly DependencyProperty NeedleForegroundProperty = DependencyProperty.Register(
            "NeedleForeground",
            typeof(Brush),
            typeof(Gauge),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(255, 0x00, 0x66, 0xCC))));

        /// <summary>
        /// Written as 3d so the default is a double, for the same type check as Value's default.
        /// </summary>
        public static readonly DependencyProperty NeedleStrokeThicknessProperty = DependencyProperty.Register(
            "NeedleStrokeThickness",
            typeof(double),
            typeof(Gauge),
            new PropertyMetadata(3d));

        public static readonly DependencyProperty NeedleVisibilityProperty = DependencyProperty.Register(
            "NeedleVisibility",
            typeof(Visibility),
            typeof(Gauge),
            new PropertyMetadata(Visibility.Visible));

        #endregion

        /// <summary>
        /// Gate for geometry work: Render and SetAngleFromValue build path settings only when this
        /// is true or the designer is running. Its only assignment, in OnApplyTemplate, sets it to
        /// true.
        /// </summary>
        private bool isApplyTemplate = false;

        #region Constructors

        public Gauge()
        {
            // Makes the theme style keyed by the Gauge type apply, which is where the template
            // with the named parts comes from.
            DefaultStyleKey = typeof (Gauge);
        }

        #endregion

        #region Dependency Property Setters    

        #region Scale
        
        /// <summary>
        /// Every static callback below has this shape: senders that are not a Gauge are ignored,
        /// NewValue is cast to the property type, and the call is forwarded to the virtual handler.
        /// </summary>
        private static void OnScalePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var gaugeControl = sender as Gauge;
            if (gaugeControl == null) return;

            gaugeControl.OnScaleChanged((double)args.NewValue);
        }

        #endregion

        #region Rotation angle

        private static void OnRotationAnglePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var gaugeControl = sender as Gauge;
            if (gaugeControl == null) return;

            gaugeControl.OnRotationAngleChanged((double)args.NewValue);
        }

        #endregion

        #region Value

        private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var gaugeControl = sender as Gauge;
            if (gaugeControl == null) return;

            gaugeControl.OnValueChanged((double)args.NewValue);
        }

        #endregion

        #region Current rotation angle

        private static void OnCurrentRotationAnglePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var gaugeControl = sender as Gauge;
            if (gaugeControl == null) return;

            gaugeControl.OnCurrentRotationAngleChanged((double)args.NewValue);
        }

        #endregion

        #region ScaleVisibility

        private static void OnScaleVisibilityPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var gaugeControl = sender as Gauge;
            if (gaugeControl == null) return;

            gaugeControl.OnScaleVisibilityChanged((Visibility)args.NewValue);
        }

        #endregion

        #region Gauge stroke thickness

        private static void OnGaugeStrokeThicknessPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var gaugeControl = sender as Gauge;
            if (gaugeControl == null) return;

            gaugeControl.OnGaugeStrokeThicknessChanged((double)args.NewValue);
        }

        #endregion

        #region Gauge background settings

        private static void OnGaugeBackgroundSettingsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var gaugeControl = sender as Gauge;
            if (gaugeControl == null) return;

            // The `as` cast yields null for a null or foreign NewValue, and the handler then
            // returns without drawing.
            gaugeControl.OnGaugeBackgroundSettingsChanged(args.NewValue as GaugePathSettings);
        }

        #endregion

        #region Gauge indicator settings

        private static void OnGaugeIndicatorSettingsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var gaugeControl = sender as Gauge;
            if (gaugeControl == null) return;

            gaugeControl.OnGaugeIndicatorSettingsChanged(args.NewValue as GaugePathSettings);
        }

        #endregion

        #endregion

        #region On value property changed

        /// <summary>
        /// Scale property changed event
        /// </summary>
        /// <param name="value">new property value</param>
        protected virtual void OnScaleChanged(double value)
        {
            // Clamps to 180–360. If the clamp changes the value, assigning Scale re-enters this
            // handler with the clamped value, and that nested call does the full update. The outer
            // call then recomputes and renders again. For example, 400 is stored as 360.
            Scale = ValidScaleValue(value);

            // The argument only satisfies the handler's signature. The angle is recomputed from
            // the new Scale, because the centering offset depends on the sweep.
            OnCurrentRotationAngleChanged(CurrentRotationAngle);

            Render();
        }

        /// <summary>
        /// Rotation angle changed event
        /// </summary>
        /// <param name="value">new scale property value</param>
        protected virtual void OnRotationAngleChanged(double value)
        {
            // Clamps to 0–360 the same way Scale is clamped, then recomputes CurrentRotationAngle,
            // which depends on RotationAngle.
            RotationAngle = ValidRotationAngleValue(value);                        

            OnCurrentRotationAngleChanged(CurrentRotationAngle);

            Render();
        }

        /// <summary>
        /// Value changed event
        /// </summary>
        /// <param name="value">new property value</param>
        protected virtual void OnValueChanged(double value)
        {
            // For example, 120 becomes 100 and -5 becomes 0.
            if (value < ValueMinimumValue) value = ValueMinimumValue;
            else if (value > ValueMaximumValue) value = ValueMaximumValue;

            // If clamping changed the value, writing it back re-enters this callback with the
            // in-range value. Only that final pass (or an in-range value at first) reaches
            // SetAngleFromValue, which reads Value and Scale itself.
            if (value != Value)
                Value = value;
            else
                SetAngleFromValue();
        } 

        /// <summary>
        /// Current rotation angle changed event
        /// </summary>
        /// <param name="value">new property value</param>
        protected virtual void OnCurrentRotationAngleChanged(double value)
        {
            // The incoming value is ignored; the angle always comes from Scale and RotationAngle.
            var newValue = CalculateCurrentRotationAngle();

            // Nothing is written when the stored angle already matches. After a write, the nested
            // callback recomputes the same number and stops here.
            if (newValue == CurrentRotationAngle) return;

            CurrentRotationAngle = newValue;
        }

        /// <summary>
        /// Scale visibility changed event
        /// </summary>
        /// <param name="value">new property value</param>
        protected virtual void OnScaleVisibilityChanged(Visibility value)
        {
            // Hidden, or any other value that is not Visible, is treated as Collapsed, so the
            // control knows only two states. Writing the normalized value back re-enters this
            // handler, so both the nested and the outer call update the state and render.
            if (value != Visibility.Visible) value = Visibility.Collapsed;

            if (ScaleVisibility != value)
                ScaleVisibility = value;

            // Switches MainPanelWidth and the visual state. OnApplyTemplate calls this again so
            // that a newly applied template starts in the matching state.
            SetScaleVisibilityState();

            Render();
        }

        /// <summary>
        /// Gauge stroke thickness
        /// </summary>
        /// <param name="value">new property value</param>
        protected virtual void OnGaugeStrokeThicknessChanged(double value)
        {
            // Clamps thickness to 30–150 using the default constants, not the current Radius. For
            // example, 10 becomes 30 and 200 becomes 150. A thickness of 150 with the default
            // radius gives an inner radius of zero.
            if (value < GaugeStrokeThicknessDefaultValue) value = GaugeStrokeThicknessDefaultValue;

            else if (value > RadiusDefaultValue) value = RadiusDefaultValue;

            // The write-back re-enters this handler with the clamped value.
            if (GaugeStrokeThickness != value)
                GaugeStrokeThickness = value;

            Render();
        }

        /// <summary>
        /// Gauge background settings
        /// </summary>
        /// <param name="pathSettings">new property value</param>
        protected virtual void OnGaugeBackgroundSettingsChanged(GaugePathSettings pathSettings)
        {
            if (pathSettings == null) return;

            // The part is fetched here if it is not cached yet. During OnApplyTemplate, Render
            // assigns new settings before SetTemplateParts runs, so this lookup is what lets the
            // first geometry reach the template.
            if (PartGaugeBackground == null)
                PartGaugeBackground = GetTemplateChild("PART_GaugeBackground") as System.Windows.Shapes.Path;

            // A template without this Path is tolerated, and no geometry is drawn.
            if (PartGaugeBackground == null) return;

            // Assigns the geometry and resizes the Path's parent to the arc's bounding square.
            pathSettings.SetPathGeometry(PartGaugeBackground);
        }

        /// <summary>
        /// Gauge indicator settings
        /// </summary>
        /// <param name="pathSettings">new property value</param>
        protected virtual void OnGaugeIndicatorSettingsChanged(GaugePathSettings pathSettings)
        {
            if (pathSettings == null) return;

            // Same lazy lookup as for the background, covering the first Render during
            // OnApplyTemplate.
            if (PartGaugeIndicator == null)
                PartGaugeIndicator = GetTemplateChild("PART_GaugeIndicator") as System.Windows.Shapes.Path;

            if (PartGaugeIndicator == null) return;

            pathSettings.SetPathGeometry(PartGaugeIndicator);            
        }

        #endregion

        #region Template Parts

        /// <summary>
        /// Part for background Ellipse
        /// </summary>
        protected Ellipse PartBackground { get; private set; }

        /// <summary>
        /// Part for gauge scale
        /// </summary>
        protected ItemsControl PartScale { get; private set; }

        /// <summary>
        /// Part for gauge background
        /// </summary>
        protected System.Windows.Shapes.Path PartGaugeBackground { get; private set; }

        /// <summary>
        /// Part for gauge indicator
        /// </summary>
        protected System.Windows.Shapes.Path PartGaugeIndicator { get; private set; }

        /// <summary>
        /// Part for needle
        /// </summary>
        protected Border PartNeedle { get; private set; }

        #endregion     

        #region Private methods

        /// <summary>
        /// Maps Value onto the scale sweep. For example, Value 50 with Scale 270 gives an Angle of
        /// 135 degrees, and Value 100 gives the full sweep.
        /// </summary>
        private void SetAngleFromValue()
        {
            Angle = (Value * Scale) / ValueMaximumValue;

            // Before the template exists, and outside the designer, only Angle is updated.
            // Otherwise a new settings instance is created, which differs by reference from the
            // stored one, so the change callback fires and redraws the indicator.
            if (isApplyTemplate || DesignerProperties.GetIsInDesignMode(this))
                GaugeIndicatorSettings = new GaugePathSettings(Radius, GaugeStrokeThickness, Angle);
        }

        /// <summary>
        /// Keeps MainPanelWidth and the visual state in step with ScaleVisibility, which
        /// OnScaleVisibilityChanged has already reduced to Visible or Collapsed.
        /// </summary>
        private void SetScaleVisibilityState()
        {
            if (ScaleVisibility == Visibility.Visible)
            {
                MainPanelWidth = MainPanelWidthDefaultValue;
                // The final true argument asks VisualStateManager to use transitions.
                VisualStateManager.GoToState(this, VisualStateScaleVisible, true);
            }
            else
            {
                // With the scale collapsed, the main panel shrinks from 360 to the gauge panel's
                // default width of 300.
                MainPanelWidth = GaugePanelWidthDefaultValue;
                VisualStateManager.GoToState(this, VisualStateScaleCollapsed, true);
            }
        }

        /// <summary>
        /// Rebuilds everything drawn from Scale, Radius and GaugeStrokeThickness. It is called by
        /// the handlers for Scale, RotationAngle, ScaleVisibility and GaugeStrokeThickness and by
        /// OnApplyTemplate, but it does nothing before the template is applied unless the designer
        /// is running.
        /// </summary>
        private void Render()
        {
            if (isApplyTemplate || DesignerProperties.GetIsInDesignMode(this))
            {
                // A new iterator object each time, so the property value changes and consumers get
                // a fresh sequence built from the current Scale.
                ScaleCollection = GenerateScaleCollection();

                // The background arc spans the whole Scale sweep; the indicator, built in
                // SetAngleFromValue, spans only Angle.
                GaugeBackgroundSettings = new GaugePathSettings(Radius, GaugeStrokeThickness, Scale);
                SetAngleFromValue();
            }
        }

        /// <summary>
        /// Turns the arc so its unused gap is centered. The result is half of (360 − Scale), plus
        /// RotationAngle, plus a fixed 180. For example, Scale 270 and RotationAngle 0 give 45 + 0
        /// + 180 = 225.
        /// </summary>
        private double CalculateCurrentRotationAngle()
        {
            const double visualOffsetAngle = CurrentRotationAngleDefaultValue;

            var calculatedAngle = ((ScaleMaximumValue - Scale) / 2.0);

            var value = RotationAngle + calculatedAngle + visualOffsetAngle;

            // With the clamped inputs the sum lies between 180 and 630, so one subtraction is
            // enough. For example, RotationAngle 300 with Scale 180 gives 570 − 360 = 210. A sum
            // of exactly 360 is kept as 360.
            if (value > RotationAngleMaximumValue) value -= RotationAngleMaximumValue;

            return value;
        }

        /// <summary>
        /// Keeps the arc covering at least half a circle.
        /// </summary>
        private double ValidScaleValue(double value)
        {
            if (value < ScaleMinimumValue) return ScaleMinimumValue;
            else if (value > ScaleMaximumValue) return ScaleMaximumValue;
            else return value;
        }

        /// <summary>
        /// Clamps rather than wraps, so 400 becomes 360.
        /// </summary>
        private double ValidRotationAngleValue(double value)
        {
            if (value < RotationAngleMinimumValue) return RotationAngleMinimumValue;
            else if (value > RotationAngleMaximumValue) return RotationAngleMaximumValue;
            else return value;
        }

        /// <summary>
        /// Yields 101 ticks, for i = 0 through 100 inclusive. As an iterator, it reads Scale when
        /// it is enumerated, not when Render calls it.
        /// </summary>
        private IEnumerable<GaugeScaleItem> GenerateScaleCollection()
        {
            for (var i = 0; i <= ValueMaximumValue; i++)
            {
                yield return new GaugeScaleItem(i, Scale);
            }
        }

        /// <summary>
        /// Caches the named parts. It runs last in OnApplyTemplate, after Render, which is why the
        /// settings handlers look up their Paths themselves the first time.
        /// </summary>
        private void SetTemplateParts()
        {
            PartBackground = GetTemplateChild("PART_Background") as Ellipse;
            PartScale = GetTemplateChild("PART_Scale") as ItemsControl;
            PartGaugeBackground = GetTemplateChild("PART_GaugeBackground") as System.Windows.Shapes.Path;
            PartGaugeIndicator = GetTemplateChild("PART_GaugeIndicator") as System.Windows.Shapes.Path;
            PartNeedle = GetTemplateChild("PART_Needle") as Border;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets scale of gauge control (180-360)
        /// </summary>
        public double Scale
        {
            get { return (double) GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }        

        /// <summary>
        /// Gets or sets gauge rotation angle (0-360)
        /// </summary>
        public double RotationAngle
        {
            get { return (double)GetValue(RotationAngleProperty); }
            set { SetValue(RotationAngleProperty, value); }
        }

        /// <summary>
        /// Gets or sets gauge value (0-100)
        /// </summary>
        public double Value
        {
            get { return (double) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets a value that indicates current MainPanel width
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double MainPanelWidth
        {
            get { return (double)GetValue(MainPanelWidthProperty); }
            private set { SetValue(MainPanelWidthProperty, value); }
        }

        /// <summary>
        /// Gets a value that indicates current gauge panel width
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double GaugePanelWidth
        {
            get { return (double)GetValue(GaugePanelWidthProperty); }
            private set { SetValue(GaugePanelWidthProperty, value); }
        }

        /// <summary>
        /// Gets a value that indicates current gauge rotation angle
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double CurrentRotationAngle
        {
            get { return (double)GetValue(CurrentRotationAngleProperty); }
            // Any write raises OnCurrentRotationAngleChanged, which replaces the value with the
            // computed one.
            private set { SetValue(CurrentRotationAngleProperty, value); }
        }

        /// <summary>
        /// Gets a value that indicates gauge radius
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            private set { SetValue(RadiusProperty, value); }
        }

        /// <summary>
        /// Gets a value that indicates angle
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            // Within this class, only SetAngleFromValue writes this.
            private set { SetValue(AngleProperty, value); }
        }

        /// <summary>
        /// Gets or sets visibility of gauge scale
        /// </summary>
        public Visibility ScaleVisibility
        {
            get { return (Visibility)GetValue(ScaleVisibilityProperty); }
            set { SetValue(ScaleVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets or sets scale collection to generate 
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<GaugeScaleItem> ScaleCollection
        {
            get { return (IEnumerable<GaugeScaleItem>)GetValue(ScaleCollectionProperty); }
            private set { SetValue(ScaleCollectionProperty, value); }
        }

        /// <summary>
        /// Gets or sets gauge scale background
        /// </summary>
        public Brush GaugeBackground
        {
            get { return (Brush)GetValue(GaugeBackgroundProperty); }
            set { SetValue(GaugeBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets gauge scale indicator background
        /// </summary>
        public Brush GaugeForeground
        {
            get { return (Brush)GetValue(GaugeForegroundProperty); }
            set { SetValue(GaugeForegroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets gauge stroke thickness
        /// </summary>
        public double GaugeStrokeThickness
        {
            get { return (double)GetValue(GaugeStrokeThicknessProperty); }
            set { SetValue(GaugeStrokeThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets gauge path settings
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public GaugePathSettings GaugeBackgroundSettings
        {
            get { return (GaugePathSettings)GetValue(GaugeBackgroundSettingsProperty); }
            // Render assigns this, and each assignment raises the handler that redraws the
            // background Path.
            private set { SetValue(GaugeBackgroundSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets gauge path settings
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public GaugePathSettings GaugeIndicatorSettings
        {
            get { return (GaugePathSettings)GetValue(GaugeIndicatorSettingsProperty); }
            // SetAngleFromValue assigns this to redraw the indicator Path.
            private set { SetValue(GaugeIndicatorSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets needle stroke thickness
        /// </summary>
        public double NeedleStrokeThickness
        {
            get { return (double)GetValue(NeedleStrokeThicknessProperty); }
            set { SetValue(NeedleStrokeThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets needle foreground
        /// </summary>
        public Brush NeedleForeground
        {
            get { return (Brush)GetValue(NeedleForegroundProperty); }
            set { SetValue(NeedleForegroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets needle visibility
        /// </summary>
        public Visibility NeedleVisibility
        {
            get { return (Visibility)GetValue(NeedleVisibilityProperty); }
            set { SetValue(NeedleVisibilityProperty, value); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call ApplyTemplate.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Set first so that Render and SetAngleFromValue, called below and from every later
            // handler, actually build geometry.
            isApplyTemplate = true;

            base.OnApplyTemplate();

            // Puts the newly applied template into the state that matches ScaleVisibility.
            SetScaleVisibilityState();

            // Set directly; the resulting callback recomputes the same number and returns.
            CurrentRotationAngle = CalculateCurrentRotationAngle();

            // Builds the ticks and both arcs. The settings handlers fetch PART_GaugeBackground and
            // PART_GaugeIndicator themselves because SetTemplateParts has not run yet.
            Render();

            // Caches all five parts, replacing the lookups made during Render.
            SetTemplateParts();
        }

        #endregion
    }
}
