/*
 * Shows recognised SMS messages as coins on single-line pages. Update asks the SMS service for the
 * recognised messages and rebuilds every coin. OnSmsDelete declines one message, rebuilds, then
 * raises SmsIconClosed, so listeners already see the new Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using EvdeRen.Logic;
using EvdeRen.Logic.Sms;

namespace EvdeRen.Droid
{
    public class SmsItemsContainer : BaseItemsContainer
    {
        /// <summary>
        /// With one line, a page holds ItemsPerLine coins, so each new line also starts a new page.
        /// </summary>
        private const int LinesCount = 1;

        private readonly List<SmsCoinItemView> _items = new List<SmsCoinItemView>();

        public event Action SmsIconClosed = () => { };

        public SmsItemsContainer(Context context) : base(context)
        {
        }

        public int Count => _items.Count;

        public void Update()
        {
            ClearLayout();
            _items.Clear();

            foreach (var sms in IoCContainer.Container.Resolve<ISmsService>().GetRecognizedSms())
            {
                var item = new SmsCoinItemView(Context);
                item.SetMetaInfo(sms);
                _items.Add(item);
            }

            var itemsPerPage = ItemsPerLine * LinesCount;
            // For example, with 4 per line, coins 0 to 3 fill page 0 and coin 4 opens page 1.
            for (var index = 0; index < _items.Count; index++)
            {
                var page = Pages.GetAt(index / itemsPerPage);
                var line = Lines.GetAt(index / ItemsPerLine);
                if (index % itemsPerPage == 0)
                {
                    PagesHolder.AddView(page);
                }
                if (index % ItemsPerLine == 0)
                {
                    page.AddView(line);
                }
                line.AddView(_items[index]);
            }
        }

        public void OnSmsDelete(string smsId)
        {
            IoCContainer.Container.Resolve<ISmsService>().Decline(smsId);
            Update();
            SmsIconClosed();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // A copy is iterated so a touch that deletes a message and rebuilds _items does not
            // break the loop.
            foreach (var item in _items.ToList())
            {
                if (TouchHelper.OnTouchIfInside(e, item))
                {
                    return true;
                }
            }
            return base.OnTouchEvent(e);
        }
    }
}
