/*
 * Draws a horizontally scrolling line chart. LinearChartView paints five horizontal grid lines, a
 * centred vertical marker, value labels on the left and a title, and hosts a scroll view that
 * holds a LinesView and a row of month labels. SetData clears the chart and feeds each model to
 * AddLine, which widens the shared _minimum/_maximum range, records the dates and hands the
 * amounts and colour to LinesView. Update then normalises that range, copies it to LinesView,
 * rebuilds the labels and asks LinesView to redraw. Each scroll converts the horizontal offset
 * into a point index by dividing by the point spacing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Color = Android.Graphics.Color;
using Java.Interop;
using EvdeRen.Data;
using EvdeRen.Droid.Statistics.Models;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;

namespace EvdeRen.Droid.Statistics.Chart
{
    public class LinearChartView : RelativeLayout
    {
        private ScrollViewWithEvents _scrollView;
        /// <summary>
        /// Number of horizontal grid bands; it sets the number of grid lines, value labels and the
        /// vertical span of the chart.
        /// </summary>
        private const int _segmentsCount = 5;
        private TextView _titleTextView;
        private decimal _maximum;
        private decimal _minimum;
        private int _selectedIndex;
        private float _segmentHeight;
        private float _pointsDistantion;
        private float _monthLabelsHeight;
        private float _tagHeight;
        private LinearLayout _dateLabelsLayout;
        private RelativeLayout _scrollViewContent;
        private LinesView linesView;
        private Paint _horizontalLinePaint;
        private Paint _verticalLinePaint;
        private Paint _lolPaint;

        private bool volume;
        private List<TextView> valueTextViews = new List<TextView>();
        private List<TextView> dateLabels = new List<TextView>();
        /// <summary>
        /// Replaced by every AddLine call, so the month labels follow the last non-empty series
        /// that was added.
        /// </summary>
        private IEnumerable<DateTime> _dates = new List<DateTime>();

        public String Title { get; set; }
        /// <summary>
        /// Starts with an empty handler so the event can be raised without a null check.
        /// </summary>
        public event Action<DateTime> DateChanged = b => { };

        /// <summary>
        /// The JNI handle constructor skips Initialize, so the child views, paints and label lists
        /// built there are not created on this path.
        /// </summary>
        public LinearChartView(IntPtr dnu, Android.Runtime.JniHandleOwnership jho) : base(dnu, jho)
        {
        }

        public LinearChartView(Context context) : base(context)
        {
            Initialize(context);
        }

        public LinearChartView(Context context, IAttributeSet attr) : base(context, attr)
        {
            Initialize(context);
        }
		
		public LinearChartView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        /// <summary>
        /// InitDimensions must run before InitScrollViewContent, because the label margins, the
        /// label row's Y position and the LinesView spacing are read from the dimension fields.
        /// Value labels and the title are added after the scroll view, so they are drawn on top of
        /// the scrolling content.
        /// </summary>
        private void Initialize(Context context)
        {
            this.SetBackgroundColor(this.Resources.GetColor(Resource.Color.CK_black_75));
            InitDimensions();
            InitPaints();
            InitScrollView();
            InitScrollViewContent();
            // Creates one value label per grid line; index 0 holds the lowest value and is
            // positioned in OnMeasure.
            for (int i = 0; i < _segmentsCount; i++)
            {
                TextView textView = new TextView(Context);
                textView.Typeface = TypeFaces.GetTypeFace(Context, "Roboto-Medium.ttf");
                textView.SetTextAppearance(Context, Resource.Style.HoursAndMinutesText);
                textView.LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
                valueTextViews.Add(textView);
                AddView(textView);
            }

            _titleTextView = new TextView(Context);
            _titleTextView.LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            _titleTextView.SetTextColor(this.Resources.GetColor(Resource.Color.white_100));
            _titleTextView.SetTextSize(ComplexUnitType.Sp, 15);
            _titleTextView.SetPadding(0, (int)(Resources.GetDimension(Resource.Dimension.m1_1)), 0, 0);
            _titleTextView.Typeface = TypeFaces.GetTypeFace(Context, "Roboto-Regular.ttf");
            _titleTextView.Gravity = GravityFlags.Center;
            AddView(_titleTextView);
        }

        private void InitDimensions()
        {
            // All sizes scale with the screen; for example, an available height of 1000 px gives
            // 58 px month labels, 100 px segments and a 500 px grid.
            _monthLabelsHeight = 0.058f * MultipleScreens.AvailableScreenHeight;
            _segmentHeight = 0.1f * MultipleScreens.AvailableScreenHeight;
            _tagHeight = 0.069f * MultipleScreens.AvailableScreenHeight;
            _pointsDistantion = 0.15f * MultipleScreens.ScreenWidth;
            _selectedIndex = 0;

            Trace.Print(string.Format("ScreenHeight px = {0}", MultipleScreens.AvailableScreenHeight));
        }

        private void InitPaints()
        {
            _verticalLinePaint = new Paint();
            _verticalLinePaint.Color = Color.Rgb(64, 64, 64);
            _verticalLinePaint.StrokeWidth = MultipleScreens.DpToPx(1);

            _horizontalLinePaint = new Paint();
            _horizontalLinePaint.Color = Color.Rgb(207, 208, 208);
            _horizontalLinePaint.StrokeWidth = MultipleScreens.DpToPx(1);
        }

        private void InitScrollView()
        {
            _scrollView = new ScrollViewWithEvents(Context);
            _scrollView.LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            _scrollView.SetBackgroundColor(Color.Transparent);
            _scrollView.OverScrollMode = OverScrollMode.Never;
            _scrollView.OnScrolled += OnScrolled;

            this.AddView(_scrollView);
        }

        private void InitScrollViewContent()
        {
            _scrollViewContent = new RelativeLayout(Context);
            _scrollViewContent.SetBackgroundColor(Color.Transparent);
            _scrollViewContent.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            linesView = new LinesView(Context);
            linesView.SetBackgroundColor(Color.Transparent);
            var _dateLabelsLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)_monthLabelsHeight);
            // Inset on each side by half the screen width minus half a point spacing, so that the
            // first label is centred under the screen centre when the scroll offset is zero; width
            // 1080 gives spacing 162 and margins 459, so the first label spans 459 to 621 around
            // 540.
            _dateLabelsLayoutParams.SetMargins((int)(MultipleScreens.ScreenWidth / 2 - _pointsDistantion / 2), 0, (int)(MultipleScreens.ScreenWidth / 2 - _pointsDistantion / 2), 0);

            linesView.Setup(_pointsDistantion);

            _dateLabelsLayout = new LinearLayout(Context);
            _dateLabelsLayout.SetBackgroundColor(Color.Transparent);
            _dateLabelsLayout.LayoutParameters = _dateLabelsLayoutParams;
            // Places the month labels directly under the bottom grid line, which is at five
            // segment heights.
            _dateLabelsLayout.SetY(_segmentHeight * _segmentsCount);
            _dateLabelsLayout.Orientation = Android.Widget.Orientation.Horizontal;

            _scrollViewContent.AddView(_dateLabelsLayout);
            _scrollViewContent.AddView(linesView);
            _scrollView.AddView(_scrollViewContent);
        }

        /// <summary>
        /// Empty data returns before ClearChart, so the previous chart stays visible; the volume
        /// flag is stored even then.
        /// </summary>
        public void SetData(IEnumerable<LinearChartModel> data, bool volume)
        {
            this.volume = volume;

            if (!data.Any())
            {
                return;
            }

            ClearChart();

            foreach (var model in data)
            {
                AddLine(model);
            }

            Update();
        }

        private void Update()
        {
            System.Console.WriteLine(" ChartView :: Update");

            // The range has to be normalised before it reaches LinesView and before the value
            // labels are derived from it.
            UpdateAbsoluteValues();
            linesView.Maximum = _maximum;
            linesView.Minimum = _minimum;
            UpdateValueLabels();
            UpdateDateLabels();
            linesView.Redraw();
        }

        private void UpdateDateLabels()
        {
            DeleteDateLabels();

            // Builds one label per date, each as wide as the point spacing so that labels line up
            // with plotted points; each shows the month abbreviation in the current culture.
            for (int i = 0; i < _dates.Count(); i++)
            {
                TextView label = new TextView(Context);
                label.LayoutParameters = new ViewGroup.LayoutParams((int)_pointsDistantion, (int)_monthLabelsHeight);
                label.Gravity = GravityFlags.Center;
                label.Text = _dates.ElementAt(i).ToString("MMM", Text.CurrentCultureInfo);
                label.SetTextColor(Color.Rgb(117, 117, 117));
                label.SetTextSize(ComplexUnitType.Sp, 12);
                dateLabels.Add(label);
                _dateLabelsLayout.AddView(label);
            }
        }

        /// <summary>
        /// Each label is detached from the layout before its native peer is disposed, and then the
        /// list is emptied for the next rebuild.
        /// </summary>
        private void DeleteDateLabels()
        {
            foreach (var label in dateLabels)
            {
                _dateLabelsLayout.RemoveView(label);
                label.Dispose();
            }

            dateLabels.Clear();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            System.Console.WriteLine(" ChartView :: OnMeasure ");

            // Puts each label's bottom edge on a grid line in reverse order: the highest label,
            // index 4, sits on the top line at one segment height, and index 0 sits on the bottom
            // line at five.
            for (int i = 0; i < _segmentsCount; i++)
            {
                float y = _segmentHeight * (i + 1);

                valueTextViews[_segmentsCount - (i + 1)].SetX(Resources.GetDimension(Resource.Dimension.m1));
                valueTextViews[_segmentsCount - (i + 1)].SetY(y - valueTextViews[_segmentsCount - (i + 1)].MeasuredHeight);
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            System.Console.WriteLine(" ChartView :: OnLayout");

            float horizontalShift = 0.0f;
            // Every layout pass scrolls back to the start, which reselects the first point.
            _scrollView.ScrollTo((int)horizontalShift, 0);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            System.Console.WriteLine(" ChartView :: OnDraw ");

            float y = 0;
            float offset = 0;
            float lineStartX = 0;
            float lineEndX = Width;

            // Draws lines at 1 to 5 segment heights across the full width; the offset and start
            // stay at zero.
            for (int i = 0; i < _segmentsCount; i++)
            {
                y = _segmentHeight * (i + 1);
                lineStartX = offset;
                lineEndX = Width;

                canvas.DrawLine(lineStartX, y, lineEndX, y, _horizontalLinePaint);
            }

            // The vertical marker runs down the screen centre from the first grid line to the
            // last; despite its name, width holds the end Y, which is five segment heights.
            float x = Width / 2;
            float height = _segmentHeight;
            float width = height + _segmentHeight * (_segmentsCount - 1);

            canvas.DrawLine(x, height, x, width, _verticalLinePaint);
        }

        private void UpdateValueLabels()
        {
            // Dividing by 4 spreads five labels from minimum to maximum inclusive; for a range of
            // -200 to 200 the step is 100, which gives -200, -100, 0, 100 and 200.
            decimal stepSegment = (_maximum - _minimum) / 4;
            for (int i = 0; i < _segmentsCount; i++)
            {
                var val = i * stepSegment + _minimum;
                // Formatting goes through the currency service resolved from the IoC container.
                valueTextViews[i].Text = IoCContainer.Container.Resolve<ICurrencyService>().FormatMoney(val, null);
            }
        }

        /// <summary>
        /// The range always contains zero because ClearChart starts both bounds at 0. If both
        /// bounds are zero, the maximum becomes 4 so the labels step by 1. Non-negative data keeps
        /// 0 as the floor. Non-positive data caps the maximum at 0. Mixed data becomes symmetric
        /// around zero, so -30 to 50 turns into -50 to 50 and zero falls on the middle grid line.
        /// </summary>
        private void UpdateAbsoluteValues()
        {
            if (_minimum == 0 && _maximum == 0)
            {
                _maximum += 4;
            }

            if (_minimum >= 0)
            {
                _minimum = 0;
                return;
            }

            if (_maximum <= 0)
            {
                _maximum = 0;
                return;
            }

            decimal resultValue = Math.Max(Math.Abs(_minimum), _maximum);

            _maximum = resultValue;
            _minimum = -resultValue;
        }

        /// <summary>
        /// Series with no values add no line and leave the dates and range unchanged.
        /// </summary>
        private void AddLine(LinearChartModel model)
        {
            if (!model.Values.Any())
            {
                return;
            }

            var originalValues = model.Values.ToList();
            _dates = originalValues.Select(value => value.Period.StartDateInclude).ToList();
            var minValue = originalValues.Min(value => value.Amount);
            var maxValue = originalValues.Max(value => value.Amount);

            // The range accumulates across every series added since the last ClearChart.
            _minimum = _minimum < minValue ? _minimum : minValue;
            _maximum = _maximum > maxValue ? _maximum : maxValue;

            // LinesView keeps the amounts and the colour at the same index, so OnDraw pairs them
            // by position.
            linesView.AddLineValues(originalValues.Select(value => value.Amount), Color.Rgb(model.color.Red, model.color.Green, model.color.Blue));
        }

        /// <summary>
        /// Resets the range to zero so that the next AddLine calls rebuild it from scratch.
        /// </summary>
        public void ClearChart()
        {
            _maximum = 0;
            _minimum = 0;
            linesView.Reset();
        }

        private void OnScrolled(object ojbect, ChartScrollEventArgs args)
        {
            // Banker's rounding maps an offset to the nearest point; with spacing 162, an offset
            // of 250 gives 1.54 and selects index 2. The title changes only when the rounded index
            // changes.
            int oldIndex = (int)Math.Round(args.oldl / _pointsDistantion, MidpointRounding.ToEven);
            int newIndex = (int)Math.Round(args.l / _pointsDistantion, MidpointRounding.ToEven);

            if (oldIndex != newIndex)
            {
                _selectedIndex = newIndex;
                UpdateTitle(newIndex);
            }
        }

        private void UpdateTitle(int index)
        {
            _titleTextView.Text = "Dvornik";
        }
    }

    /// <summary>
    /// Plots one polyline per stored series inside the scroll content. Its width comes from the
    /// longest series, and its vertical scale comes from the Minimum and Maximum set by the owner.
    /// </summary>
    public class LinesView : View
    {
        /// <summary>
        /// Used as the stroke width in dp and as the pixel gap kept below the lowest value in
        /// ValueToPoint.
        /// </summary>
        private const float _verticalShift = 4f;
        protected List<List<decimal>> _pathValuesList = new List<List<decimal>>();
        protected float _pointsDistantion;
        protected List<Color> _colors = new List<Color>();

        public decimal Maximum { get; set; }
        public decimal Minimum { get; set; }
        public float MaxLineWidth { get; set; }

        private Path path;
        private Paint linePaint;
        private List<PointF> points;

        public LinesView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public LinesView(Context context) : base(context)
        {
            Init();
        }

        public LinesView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public LinesView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        private void Init()
        {
            linePaint = new Paint();
            linePaint.AntiAlias = true;
            linePaint.SetStyle(Paint.Style.Stroke);
            linePaint.StrokeWidth = MultipleScreens.DpToPx(_verticalShift);
            path = new Path();
            points = new List<PointF>();
        }

        public void Setup(float pointsDistantion)
        {
            _pointsDistantion = pointsDistantion;
            SetBackgroundColor(Color.Transparent);
        }

        public void Redraw()
        {
            RequestLayout();
            Invalidate();
        }

        public void AddLineValues(IEnumerable<decimal> values, Color withColor)
        {
            _pathValuesList.Add(values.ToList());
            _colors.Add(withColor);
            // Width covers (n - 1) spacings plus 9 px of padding; six values with spacing 162 give
            // 819 px. Only the widest series counts.
            var width = (values.Count() - 1) * _pointsDistantion + 9f;
            MaxLineWidth = width > MaxLineWidth ? width : MaxLineWidth;
        }

        /// <summary>
        /// Maps Minimum to Height - 4 and Maximum to 5, using Height - 9 px of usable height. For
        /// example, with range 0 to 100 and Height 509, the factor is 0.2, so the value 50 becomes
        /// 250 px and y = 255. A zero range falls back to a factor of 1.
        /// </summary>
        protected float ValueToPoint(decimal value)
        {
            value -= Minimum;
            float factor = (float)(Maximum - Minimum) / (Height - 9);
            factor = factor == 0 ? 1 : factor;
            float pixels = (float)value / factor;
            return Height - pixels - _verticalShift;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // Overrides the measured width with MaxLineWidth so the content can be wider than the
            // screen and the parent can scroll it.
            SetMeasuredDimension((int)MaxLineWidth, MeasuredHeight);
        }

        /// <summary>
        /// Clears the series, colours and drawing buffers; MaxLineWidth is kept.
        /// </summary>
        public void Reset()
        {
            _pathValuesList.Clear();
            _colors.Clear();
            path.Reset();
            points.Clear();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // One Path and one point list are reused for every series, so both are reset before
            // each polyline is built.
            for (int j = 0; j < _pathValuesList.Count; j++)
            {
                path.Reset();
                points.Clear();
                List<decimal> values = _pathValuesList[j];
                for (int i = 0; i < values.Count; i++)
                {
                    // Adds 5 px so the first point and its stroke are not clipped at the left
                    // edge.
                    float x = _pointsDistantion * i + 5f;
                    float y = ValueToPoint(values[i]);

                    System.Console.WriteLine(string.Format("X - {0} Y - {1} Value - {2}  j {3}", x, y, values[i], j));

                    var point = new PointF(x, y);

                    // The first point starts a new subpath, and each later point extends it with a
                    // straight segment.
                    if (i == 0)
                    {
                        path.MoveTo(point.X, point.Y);
                    }
                    else
                    {
                        path.LineTo(point.X, point.Y);
                    }

                    points.Add(point);
                }

                linePaint.Color = _colors[j];

                canvas.DrawPath(path, linePaint);
            }
        }
    }
}
