/*
 * Draws a translucent dark layer over the screen with a circular hole cut out of it, and reports
 * whether a touch lands inside that hole. Setup stores the hole centre and radius without drawing
 * anything. Each UpdateRadius call rebuilds a path from a full-screen rectangle plus the circle,
 * and even-odd filling leaves the circle unpainted. Size comes from the display metrics rather
 * than from the view's own bounds.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Content;
using Android.Util;
using System.Collections.Generic;
using Android.Views;

namespace EvdeRen.Droid
{
	public class FogView : View
	{
		private float _xc, _yc;
		private Paint _circlePaint;
		private Path _path;
		private float _screenWidth;
		private float _screenHeight;

		public float Radius { get; private set; }

		public event Action TouchInsideHole = () => { };

		public FogView (Context context) : base (context)
		{ 
			Initialize ();
		}

		public FogView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize ();
		}

		public FogView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{ 
			Initialize ();
		}

		void Initialize ()
		{
			_circlePaint = new Paint ();
			_circlePaint.AntiAlias = true;
			_circlePaint.SetStyle (Paint.Style.Fill);
			// Alpha 214 of 255 lets the content below show faintly through the fog.
			_circlePaint.Color = Color.Argb (214, 0, 0, 0);

			_screenWidth = Resources.DisplayMetrics.WidthPixels;
			_screenHeight = Resources.DisplayMetrics.HeightPixels;

			_path = new Path ();
			// Even-odd filling treats the area inside both rectangle and circle as outside, which
			// is what turns the circle into a hole.
			_path.SetFillType (Path.FillType.EvenOdd);
		}

		protected override void OnDraw (Canvas canvas)
		{
			canvas.DrawPath (_path, _circlePaint);
			base.OnDraw (canvas);
		}

		/// <summary>
		/// Only stores values; the path stays empty, so nothing is drawn until UpdateRadius
		/// rebuilds it.
		/// </summary>
		public void Setup (float x, float y, float radius)
		{
			_xc = x;
			_yc = y;
			Radius = radius;
		}

		void UpdateContent ()
		{
			UpdatePath ();
			Invalidate ();
			RequestLayout ();
		}

		void UpdatePath ()
		{
			_path.Reset ();
			_path.AddRect (new RectF (0, 0, _screenWidth, _screenHeight), Path.Direction.Ccw);
			_path.Close ();
			_path.AddCircle (_xc, _yc, Radius, Path.Direction.Ccw);
			_path.Close ();
			_path.SetFillType (Path.FillType.EvenOdd);
		}
			
		/// <summary>
		/// Returns the largest of the four distances below, which the overlay uses as the starting
		/// radius so the hole opens wide before shrinking. Example: centre (300, 400) gives 500 for
		/// the top-left term.
		/// </summary>
		public float MaxDistanceToCorner ()
		{
			double a = Math.Sqrt (Math.Pow (_xc, 2) + Math.Pow (_yc, 2));
			double b = Math.Sqrt (Math.Pow (_screenWidth - _xc, 2) + Math.Pow (_yc, 2));
			double c = Math.Sqrt (Math.Pow (_xc, 2) + Math.Pow (MeasuredHeight - _yc, 2));
			double d = Math.Sqrt (Math.Pow (_screenWidth - _xc, 2) + Math.Pow (_screenHeight - _yc, 2));
			return (float)(new List<double>() { a, b, c, d }.Max ());
		}

		public void UpdateRadius (float r)
		{
			Radius = r;
			UpdateContent ();
		}

		/// <summary>
		/// The hole centre is in view coordinates, so the view's screen offset is added before
		/// comparing with the raw screen touch. Example: centre (100,200), view at (0,50), touch
		/// (130,290): squared distance 2500 equals 50², so it counts as inside.
		/// </summary>
		public bool IsTouchInsideHole (MotionEvent e)
		{
			int[] locationOnScreen = new int[2];
			GetLocationOnScreen (locationOnScreen);
			float x = _xc + locationOnScreen [0];
			float y = _yc + locationOnScreen [1];

			if (Math.Pow (e.RawX - x, 2) + Math.Pow (e.RawY - y, 2) > Math.Pow (Radius, 2)) {
				return false;
			}
			return true;
		}
	}
}
