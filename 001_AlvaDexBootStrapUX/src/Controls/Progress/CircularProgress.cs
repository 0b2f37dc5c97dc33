/*
 * Draws a ring-shaped percentage indicator entirely in OnRender, without a template: a background
 * rectangle, a thin outline circle, a thick arc sized by the bound model's Completed value, and
 * that value as centred text. Centre and radius are computed in the Loaded handler. That handler
 * also runs on SizeChanged and again whenever the DataContext changes while the control is loaded.
 * When the DataContext is a ProgressViewModel, the control subscribes to its PropertyChanged so
 * that each change forces a redraw. It unsubscribes on Unloaded and when the context is replaced.
 * ControlTheme picks the four brushes through SetTheme.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlvaDex.BootStrap.UX.Controls.Progress
{
    /// <summary>
    /// A circular progress indicator
    /// </summary>
    /// <remarks>
    /// USAGE:
    ///            <controls:CircularProgress Height="200" Width="200" ControlTheme="TransBlue" >
    ///                  <controls:ProgressViewModel Completed="25" />
    ///            </controls:CircularProgress>
    /// </remarks>
    public class CircularProgress : Control
    {
        #region member fields
        private Point _start = new Point(0, 0);
        private Point _center = new Point(0, 0);
        private Size _size = new Size(0, 0);
        /// <summary>
        /// Half of the smaller dimension less a 2-pixel margin on each side; it stays zero until
        /// the first Loaded or SizeChanged.
        /// </summary>
        private double _radius;
        /// <summary>
        /// Written only by GetGeometry; true when the arc covers more than 180 degrees.
        /// </summary>
        private bool _islargearc = false;
        /// <summary>
        /// Starts at the enum's zero value, which the constructor's SetTheme call turns into
        /// brushes.
        /// </summary>
        private CircularProgressStyle _theme;

        /// <summary>
        /// Initial brushes; the constructor's SetTheme call replaces all four before the first
        /// render.
        /// </summary>
        private Brush _backcolor = Brushes.DarkGray;
        private Brush _forecolor = Brushes.White;
        private Brush _progressclr = Brushes.DarkOrchid;
        private Brush _progressout = Brushes.LightGray;

        #endregion

        #region ctor

        /// <summary>ctor</summary>
        public CircularProgress()
        {
            // Runs with the default ControlTheme, so the control has theme colours even if the
            // property is never set.
            SetTheme();

            // ActualWidth and ActualHeight are still zero in the constructor, so the real centre
            // is only set on Loaded and on each later size change.
            _center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);

            this.Loaded += new RoutedEventHandler(CircularProgress_Loaded);
            // The same handler serves resizes, so the centre and radius are recomputed from the
            // new ActualWidth and ActualHeight on every size change.
            this.SizeChanged += new SizeChangedEventHandler(CircularProgress_Loaded);
            this.Unloaded += new RoutedEventHandler(CircularProgress_Unloaded);
            // A new DataContext must be re-subscribed while the control is loaded, or its changes
            // would not redraw the ring.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(CircularProgress_DataContextChanged);
        }

        #endregion

        #region public

        /// <summary>progress style chosen from the CircularProgressStyle enumeration</summary>
        public CircularProgressStyle ControlTheme
        {
            get { return _theme; }
            // Swaps the brushes and then forces a redraw; Dispatcher.Invoke runs the invalidation
            // synchronously on the control's own thread.
            set { _theme = value; SetTheme(); Dispatcher.Invoke(new Action(() => { InvalidateVisual(); })); }
        }

        #endregion

        #region private: properties

        /// <summary>background color for this control</summary>
        Brush ProgressBackColor { get { return _backcolor; } set { _backcolor = value; } }

        /// <summary>fore color in the center of this control</summary>
        Brush ProgressForeColor { get { return _forecolor; } set { _forecolor = value; } }

        /// <summary>color of the outline of this control</summary>
        Brush ProgressColor { get { return _progressclr; } set { _progressclr = value; } }

        /// <summary>outline color of the interior for this control</summary>
        Brush ProgressOutline { get { return _progressout; } set { _progressout = value; } }

        #endregion

        #region private: methods

        /// <summary>provide control color values based on selected theme</summary>
        void SetTheme()
        {
            // Any value without its own case falls to the default branch and gets the LightOrange
            // colours. Every theme uses a LightGray outline, and the Trans themes differ from the
            // matching Dark ones only in having a transparent background.
            switch (ControlTheme)
            {
                case CircularProgressStyle.TransOrchid:
                    ProgressColor = Brushes.DarkOrchid;
                    ProgressBackColor = Brushes.Transparent;
                    ProgressForeColor = Brushes.White;
                    ProgressOutline = Brushes.LightGray;
                    break;
                case CircularProgressStyle.TransBlue:
                    ProgressColor = Brushes.DodgerBlue;
                    ProgressBackColor = Brushes.Transparent;
                    ProgressForeColor = Brushes.White;
                    ProgressOutline = Brushes.LightGray;
                    break;
                case CircularProgressStyle.DarkBlue:
                    ProgressColor = Brushes.DodgerBlue;
                    ProgressBackColor = Brushes.DarkGray;
                    ProgressForeColor = Brushes.White;
                    ProgressOutline = Brushes.LightGray;
                    break;
                case CircularProgressStyle.DarkOrange:
                    ProgressColor = Brushes.Orange;
                    ProgressBackColor = Brushes.DarkGray;
                    ProgressForeColor = Brushes.White;
                    ProgressOutline = Brushes.LightGray;
                    break;
                case CircularProgressStyle.DarkOrchid:
                    ProgressColor = Brushes.DarkOrchid;
                    ProgressBackColor = Brushes.DarkGray;
                    ProgressForeColor = Brushes.White;
                    ProgressOutline = Brushes.LightGray;
                    break;
                case CircularProgressStyle.LightBlue:
                    ProgressColor = Brushes.DodgerBlue;
                    ProgressBackColor = Brushes.White;
                    ProgressForeColor = Brushes.DimGray;
                    ProgressOutline = Brushes.LightGray;
                    break;
                case CircularProgressStyle.LightOrchid:
                    ProgressColor = Brushes.DarkOrchid;
                    ProgressBackColor = Brushes.White;
                    ProgressForeColor = Brushes.DimGray;
                    ProgressOutline = Brushes.LightGray;
                    break;
                case CircularProgressStyle.LightOrange:
                default:
                    ProgressColor = Brushes.Orange;
                    ProgressBackColor = Brushes.White;
                    ProgressForeColor = Brushes.DimGray;
                    ProgressOutline = Brushes.LightGray;
                    break;
            }
        }

        /// <summary>Remove Static Styles</summary>
        static CircularProgress()
        {
            // Makes WPF look up a default style keyed by CircularProgress instead of the one
            // inherited from Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CircularProgress),
                new FrameworkPropertyMetadata(typeof(CircularProgress)));
        }


        #region Events

        /// <summary>Event Handling</summary>
        private void CircularProgress_Unloaded(object sender, RoutedEventArgs e)
        {
            // The model is released on unload; a control that is loaded again subscribes again.
            ProgressViewModel _progressModel = DataContext as ProgressViewModel;
            // Removing a handler that was never added does nothing, so this is harmless when no
            // model was attached.
            if (_progressModel != null) _progressModel.PropertyChanged -= new PropertyChangedEventHandler(Model_PropertyChanged);
        }

        /// <summary>Event Handling</summary>
        private void CircularProgress_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The replaced model is released; a loaded control follows the new one at once.
            ProgressViewModel _oldModel = e.OldValue as ProgressViewModel;
            if (_oldModel != null) _oldModel.PropertyChanged -= new PropertyChangedEventHandler(Model_PropertyChanged);
            // The Loaded handler never reads its event args, so passing null just subscribes to
            // the new model and recomputes the geometry.
            if (IsLoaded) CircularProgress_Loaded(sender, null);
        }

        /// <summary>Event Handling</summary>
        private void CircularProgress_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ProgressViewModel _progressModel = DataContext as ProgressViewModel;

                if (_progressModel != null)
                {
                    // Removed first, so a resize or a second load does not subscribe twice.
                    _progressModel.PropertyChanged -= new PropertyChangedEventHandler(Model_PropertyChanged);
                    // Removing a delegate that is absent is a no-op, so the remove-then-add pair
                    // leaves exactly one subscription however often this runs.
                    _progressModel.PropertyChanged += new PropertyChangedEventHandler(Model_PropertyChanged);
                }

                _start = new Point(2, ActualHeight / 2);
                // Example: at 200 by 150 the height is smaller, so the radius is (150 - 4) / 2 =
                // 73.
                _radius = (ActualWidth <= ActualHeight ? (ActualWidth - 4) / 2 : (ActualHeight - 4) / 2);
                _size = new Size(ActualWidth - 4, ActualHeight - 4);
                _center = new Point(ActualWidth / 2, ActualHeight / 2);

                // Redraws at once so the ring matches the new size or model.
                Dispatcher.Invoke(new Action(() => { InvalidateVisual(); }));
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>Event Handling</summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Every property change on the model triggers a full redraw, not only changes to
                // Completed. Invoke marshals the call when the event is raised on a worker thread.
                Dispatcher.Invoke(new Action(() => { InvalidateVisual(); }));
            }
            catch (Exception)
            {
                // ignore
            }
        }

        #endregion

        /// <summary>Calculates the geometry for the arc</summary>
        public static Point ComputeCartesianCoordinate(double angle, double radius)
        {
            // convert to radians
            double angleRad = (Math.PI / 180.0) * (angle - 90);

            // The 90-degree shift puts angle 0 at twelve o'clock. Angle 0 gives (0, -radius),
            // which is above the origin because screen y grows downward. Angle 90 gives (radius,
            // 0), to the right, so angles increase clockwise.
            double x = radius * Math.Cos(angleRad);
            double y = radius * Math.Sin(angleRad);

            return new Point(x, y);
        }

        /// <summary>compute the arc by percentage</summary>
        PathGeometry GetGeometry(double _percentage)
        {
            // Converts percent to degrees: 25 gives 90 and 50 gives 180.
            double _angle = 360 * (_percentage / 100);

            Point starting = ComputeCartesianCoordinate(0, _radius);
            // The result is relative to the origin, so it is shifted by the centre; the start is
            // always the top of the circle.
            starting.Offset(_center.X, _center.Y);

            Point ending = ComputeCartesianCoordinate(_angle, _radius);
            ending.Offset(_center.X, _center.Y);

            var sweep = SweepDirection.Clockwise;

            // Two points fit two possible arcs, and this flag picks the long one. For example, 75%
            // (270 degrees) sets it, while 25% (90 degrees) does not.
            _islargearc = _angle > 180.0;

            var seg = new List<PathSegment>(1);
            seg.Add(new ArcSegment(ending, new Size(_radius, _radius), 0,
            _islargearc, sweep, true));

            var figs = new List<PathFigure>(1);
            var figure = new PathFigure(starting, seg, true);
            // The figure stays open and OnRender passes a null fill brush, so only the pen stroke
            // of the arc is drawn.
            figure.IsClosed = false;

            figs.Add(figure);
            var g = new PathGeometry(figs, FillRule.EvenOdd, null);
            // Freezing makes the geometry immutable, so WPF can render it without tracking
            // changes.
            g.Freeze();

            return g;
        }

        /// <summary>glyph</summary>
        double GetFontSize
        {
            get
            {
                // adjust font size lower if we're small
                double fontSize = 18;
                // The checks run from large to small, so the last matching one wins: a width of
                // 150 gives 12 and a width of 40 gives 6.
                if (ActualWidth < 200) { fontSize = 12; }
                if (ActualWidth < 100) { fontSize = 8; }
                if (ActualWidth < 50) { fontSize = 6; }
                return fontSize;
            }
        }

        #region ==== override Render 

        /// <summary>Drawing</summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            try
            {
                // general canvas background
                drawingContext.DrawRectangle(ProgressBackColor, null, new Rect(0, 0, ActualWidth, ActualHeight));

                // inner round background
                drawingContext.DrawEllipse(null, new Pen(ProgressOutline, 1), _center, _radius - 2, _radius - 2);

                var progressmodel = DataContext as ProgressViewModel;

                if (progressmodel != null)
                {
                    // At 100 or more, the arc's start and end points coincide, and an ArcSegment
                    // between equal points draws nothing. A full ellipse with the same radius and
                    // pen is drawn instead.
                    if (progressmodel.Completed < 100)
                    {
                        // progress arc
                        drawingContext.DrawGeometry(null, new Pen() { Thickness = 5.0, Brush = ProgressColor },
                                GetGeometry(progressmodel.Completed));
                    }
                    else
                    {
                        // progress arc
                        drawingContext.DrawEllipse(null, new Pen() { Thickness = 5.0, Brush = ProgressColor }, _center, _radius, _radius);
                    }

                    // percentage text display
                    var percentText = string.Format("{0}%", progressmodel.Completed.ToString("N1", CultureInfo.InvariantCulture));
                    // N1 with the invariant culture gives one decimal and a dot separator, so 25
                    // becomes "25.0%".
                    var stringValue = new FormattedText(percentText,
                        CultureInfo.CurrentUICulture,
                        System.Windows.FlowDirection.LeftToRight,
                        new Typeface(new FontFamily("Century Gothic"), FontStyles.Normal, FontWeights.Light, FontStretches.Normal),
                        GetFontSize, ProgressForeColor);
                    // Subtracting half the measured text size centres the text on the ring's
                    // centre.
                    var textPoint = new Point(_center.X - (stringValue.Width / 2), _center.Y - (stringValue.Height / 2));
                    drawingContext.DrawText(stringValue, textPoint);
                }
                else
                {
                    // show 0.0% while we wait for real data
                    var percentText = string.Format("{0}%", 0.0.ToString("N1", CultureInfo.InvariantCulture));
                    // Without a ProgressViewModel, no arc is drawn and a fixed 0.0% label is drawn
                    // in the same style.
                    var stringValue = new FormattedText(percentText,
                        CultureInfo.CurrentUICulture,
                        System.Windows.FlowDirection.LeftToRight,
                        new Typeface(new FontFamily("Century Gothic"), FontStyles.Normal, FontWeights.Light, FontStretches.Normal),
                        GetFontSize, ProgressForeColor);
                    var textPoint = new Point(_center.X - (stringValue.Width / 2), _center.Y - (stringValue.Height / 2));
                    drawingContext.DrawText(stringValue, textPoint);
                }
            }
            catch (Exception ex)
            {
                // Any failure while drawing is shown to the user in a message box instead of being
                // thrown from OnRender.
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #endregion
    }
}
