/*
 * A panel placed below the top layout, holding an SmsItemsContainer that fills it. When an SMS
 * icon closes and the container is left empty, it raises ClosePanel. Touches are offered to the
 * container first.
 */
using System;
using Ids = EvdeRen.Data.Ids;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace EvdeRen.Droid
{
    public class SmsDistributionPanelView : PanelView
    {
        /// <summary>
        /// Starts with an empty handler, so the panel can raise it with no subscribers.
        /// </summary>
        public event Action ClosePanel = () => { };

        private SmsItemsContainer _container;

        public SmsDistributionPanelView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho)
        {
        }

        public SmsDistributionPanelView(Context context) : base(context)
        {
            Initialize();
        }

        private void Initialize()
        {
            Id = Ids.SmsDistributionPanel;

            Height = MultipleScreens.IncomePanelHeight;
            _container = new SmsItemsContainer(Context);

            _container.LayoutParameters = new RelativeLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.MatchParent);

            _container.SmsIconClosed += () =>
            {
                // Closes only when the last item is gone. Closing an icon while others remain
                // keeps the panel open.
                if (_container.Count == 0)
                    ClosePanel();
            };

            AddView(_container);
        }

        protected override RelativeLayout.LayoutParams GenerateLayoutParams()
        {
            var layoutParams = base.GenerateLayoutParams();

            // Adds the rule that puts the panel below the view with id TopLinearLayout.
            layoutParams.AddRule(LayoutRules.Below, Resource.Id.TopLinearLayout);

            return layoutParams;
        }

        public virtual void Update()
        {
            _container.Update();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            System.Console.WriteLine($"********** SmsDistributionPanelView :: OnTouchEvent ");

            // When the container consumes the touch, the base handling is skipped.
            if (_container.OnTouchEvent(e))
                return true;

            return base.OnTouchEvent(e);
        }


    }
}
