/*
 * Shows a list of recurrence options and stores the last tapped one in RecurringType, which starts
 * as Never. The list shows _typeNames, and the tapped row's position selects the matching entry in
 * _types.
 */
using Android.Content;
using Android.Util;
using EvdeRen.Data;
using Android.Widget;
using Android.Views;

namespace EvdeRen.Droid
{
    public class ChooseRecurringView : LinearLayout
    {
        public RecurringType RecurringType { get; set; }

        private ListView _listView;
        /// <summary>
        /// Parallel to _typeNames, so the order must match. For example, tapping the third row
        /// (position 2) sets Weekly.
        /// </summary>
        private readonly RecurringType[] _types = { RecurringType.Never, RecurringType.Daily, RecurringType.Weekly, RecurringType.BiWeekly, RecurringType.OnceInFourWeeks,
            RecurringType.Monthly, RecurringType.Quarterly, RecurringType.Annualy };
        private readonly string[] _typeNames = { Text.Current.Never, Text.Current.Daily, Text.Current.Weekly, Text.Current.BiWeekly, Text.Current.OnceInFourWeeks, Text.Current.Monthly,
            Text.Current.Quarterly, Text.Current.Annualy };

        public ChooseRecurringView(Context context) : base(context)
        {
            Initialize();
        }

        public ChooseRecurringView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ChooseRecurringView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.view_choose_recurring, this);

            RecurringType = RecurringType.Never;
            _listView = FindViewById<ListView>(Resource.Id.lvRecurringTypes);
            var adapter = new ArrayAdapter<string>(this.Context, Android.Resource.Layout.SimpleListItem1, _typeNames);
            _listView.Adapter = adapter;
            // No event is raised; callers read RecurringType when they need it. Setting the
            // property from outside does not change anything shown in the list.
            _listView.ItemClick += (sender, e) => RecurringType = _types[e.Position];
        }
    }
}
