/*
 * Backs the expandable list on the incomes page. Groups 0, 1 and 2 are fixed rows for net income,
 * net worth and all income; the remaining groups are income categories from the statistics
 * service. Only groups 0 and 1 have a child: a panel holding a forecast switch and two settings
 * that each open an option dialog. Each of those two groups keeps its own switch state, past-data
 * basis and forecast length. Every change to them is reported through ForecastValueChanged
 * together with the matching IncomeType. The checked group, set through ToggleLine, decides which
 * row shows a tick and which forecast settings a dialog choice reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using Data.Statistics;
using AndroidX.Fragment.App;

namespace EvdeRen.Droid
{
    public class IncomesDataAdapter : BaseExpandableListAdapter
    {
        private Activity _context;
        /// <summary>
        /// Forecast switch states for group 0 and group 1. While one is off, GetBaseLength and
        /// GetLength report Undefined for that group.
        /// </summary>
        private bool _netIncomeForecast;
        private bool _netWorthForecast;
        private List<HistoryStatisticItem> _statisticItems;
        private int _checkedPosition;

        /// <summary>
        /// Options offered in the two dialogs. Dialog positions index into these lists in
        /// OnForecastLengthChoosen.
        /// </summary>
        private List<ForecastLength> _baseForecastLengths;
        private List<ForecastLength> _forecastLengths;
        
        /// <summary>
        /// Starts with an empty handler, so the event can be raised without a null check even when
        /// nothing subscribes.
        /// </summary>
        public event Action<ForecastLength, ForecastLength, IncomeType> ForecastValueChanged = (b, c, d) => { };

        /// <summary>
        /// Both groups start with unlimited basis and length until a dialog choice replaces them.
        /// </summary>
        private ForecastLength _forecastBaseLengthNetWorth = ForecastLength.Unlim;
        private ForecastLength _forecastLengthNetWorth = ForecastLength.Unlim;
        
        private ForecastLength _forecastBaseLengthNetIncome = ForecastLength.Unlim;
        private ForecastLength _forecastLengthNetIncome = ForecastLength.Unlim;

        public IncomesDataAdapter(Activity newContext, StatisticType type)
        {
            _context = newContext;
            InitData(type);

            _baseForecastLengths = IoCContainer.Container.Resolve<IOldStatisticsService>().GetAvailableForecastBasis();
            _forecastLengths = IoCContainer.Container.Resolve<IOldStatisticsService>().GetAvailableForecastLengths();
        }

        public void InitData(StatisticType type)
        {
            _statisticItems = IoCContainer.Container.Resolve<IOldStatisticsService>().CategoriesToDisplayInHistoryStatistic(type).ToList();
            // Three placeholders reserve groups 0 to 2 for the fixed rows, so categories start at
            // group 3.
            _statisticItems.Insert(0, new HistoryStatisticItem(null, null));
            _statisticItems.Insert(1, new HistoryStatisticItem(null, null));
            _statisticItems.Insert(2, new HistoryStatisticItem(null, null));

            // Group 2, the all-income row, is checked after every reload.
            _checkedPosition = 2;
        }

        public void UpdateData(StatisticType type)
        {
            InitData(type);
            NotifyDataSetChanged();
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = _context.LayoutInflater.Inflate(Resource.Layout.checkableItem, null);
            }
            
            var txt = convertView.FindViewById<TextView>(Resource.Id.checkableItemTextView);
            var checkBox = convertView.FindViewById<CheckBox>(Resource.Id.checkableItemCheckbox);
            txt.Typeface = TypeFaces.GetTypeFace(_context, "Roboto-Medium.ttf");

            // The fixed rows take their labels from Text; only groups from 3 on read a name from
            // the item list.
            if (groupPosition == 0)
            {
                txt.Text = Text.Current.NetIncome;
            }
            else 
            if (groupPosition == 1)
            {
                txt.Text = Text.Current.NetWorth;
            }
            else
            if (groupPosition == 2)
            {
                txt.Text = Text.Current.AllIncome;
            }
            else
            {
                txt.Text = _statisticItems[groupPosition].Name;
            }

            if (_checkedPosition == groupPosition)
            {
                checkBox.Visibility = ViewStates.Visible;
                checkBox.Checked = true;
            }
            else
            {
                checkBox.Visibility = ViewStates.Gone;
                checkBox.Checked = false;
            }
            return convertView;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // A new view is inflated on every call, without using convertView, so the handlers
            // attached below belong to this view alone and capture this groupPosition.
            var headersChildView = _context.LayoutInflater.Inflate(Resource.Layout.headerChildItem, null);
            var baseForecastLayout = headersChildView.FindViewById<RelativeLayout>(Resource.Id.baseForecastLayout);
            var forecastLengthLayout = headersChildView.FindViewById<RelativeLayout>(Resource.Id.forecastLengthLayout);

            var baseForecastTitle = headersChildView.FindViewById<TextView>(Resource.Id.baseForecastTitle);
            var baseForecastValue = headersChildView.FindViewById<TextView>(Resource.Id.baseForecastValue);

            var forecastLengthTitle = headersChildView.FindViewById<TextView>(Resource.Id.forecastLengthTitle);
            var forecastLengthValue = headersChildView.FindViewById<TextView>(Resource.Id.forecastLengthValue);

            var forecastTitle = headersChildView.FindViewById<TextView>(Resource.Id.forecastTitle);
            baseForecastTitle.Typeface = forecastLengthTitle.Typeface = forecastTitle.Typeface = TypeFaces.GetTypeFace(_context, "Roboto-Medium.ttf");
            baseForecastValue.Typeface = forecastLengthValue.Typeface = TypeFaces.GetTypeFace(_context, "Roboto-Regular.ttf");

            baseForecastTitle.Text = Text.Current.ConsiderDataFromPast;
            forecastLengthTitle.Text = Text.Current.ShowForecastFor;
            forecastTitle.Text = Text.Current.Forecast;

            var toggle = headersChildView.FindViewById<SwitchCompat>(Resource.Id.childFutureSwitch);

            // Only groups 0 and 1 have a child (see GetChildrenCount), so these two branches cover
            // every panel.
            if (groupPosition == 0)
            {
                toggle.Checked = _netIncomeForecast;
                baseForecastValue.Text = _forecastBaseLengthNetIncome.ToLocalString();
                forecastLengthValue.Text = _forecastLengthNetIncome.ToLocalString();
            }

            if (groupPosition == 1)
            {
                toggle.Checked = _netWorthForecast;
                baseForecastValue.Text = _forecastBaseLengthNetWorth.ToLocalString();
                forecastLengthValue.Text = _forecastLengthNetWorth.ToLocalString();
            }

            // Tapping anywhere on the panel flips the switch, which then runs the CheckedChange
            // handler below.
            headersChildView.FindViewById<CheckableRelativeLayout>(Resource.Id.clickableHeaderChildItem).Click += (sender, e) =>
            {
                toggle.Toggle();
            };

            if (groupPosition == 0)
            {
                // The two setting rows are visible only while that group's forecast is on.
                baseForecastLayout.Visibility = _netIncomeForecast ? ViewStates.Visible : ViewStates.Gone;
                forecastLengthLayout.Visibility = _netIncomeForecast ? ViewStates.Visible : ViewStates.Gone;
            }
            else
            if (groupPosition == 1)
            {
                baseForecastLayout.Visibility = _netWorthForecast ? ViewStates.Visible : ViewStates.Gone;
                forecastLengthLayout.Visibility = _netWorthForecast ? ViewStates.Visible : ViewStates.Gone;
            }

            toggle.CheckedChange += (sender, e) =>
            {
                System.Console.WriteLine(" *************** DataAdapter :: Switch CheckedChange");
                if (groupPosition == 0)
                {
                    _netIncomeForecast = e.IsChecked;
                }

                if (groupPosition == 1)
                {
                    _netWorthForecast = e.IsChecked;
                }

                // Visibility follows the new switch state directly, without waiting for a redraw.
                baseForecastLayout.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
                forecastLengthLayout.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;

                // Raised after the flag is updated, so switching off sends Undefined for both
                // lengths. For example, turning group 1 off raises (Undefined, Undefined,
                // NetWorth).
                ForecastValueChanged(GetBaseLength(groupPosition), GetLength(groupPosition), GetTypeByPosition(groupPosition));
            };

            baseForecastLayout.Click += (sender, e) =>
            {
                System.Console.WriteLine(" *************** DataAdapter :: ConsiderPast click");

                var dialogTag = string.Empty;
                int selectedPosition = 0;

                // Any group other than 0 uses the net worth tag; only group 1 can reach that
                // branch here.
                if (groupPosition == 0)
                {
                    dialogTag = "dialog_net_income_base_length_forecast";
                    // IndexOf yields -1 when the current value is not one of the offered options.
                    selectedPosition = _baseForecastLengths.IndexOf(_forecastBaseLengthNetIncome);
                }
                else
                {
                    dialogTag = "dialog_net_worth_base_length_forecast";
                    selectedPosition = _baseForecastLengths.IndexOf(_forecastBaseLengthNetWorth);
                }

                // The dialog tag is passed back to OnForecastLengthChoosen, which uses it to pick
                // the field to overwrite.
                DialogHelper.ShowOptionDialogWithoutButtons((FragmentActivity)_context,
                    Text.Current.ConsiderDataFromPast,
                    GetForecastLengthsStringArray(_baseForecastLengths),
                    selectedPosition,
                    OnForecastLengthChoosen,
                    dialogTag);
            };

            // Both branches offer the same forecast length list; only the tag and the preselected
            // option differ.
            forecastLengthLayout.Click += (sender, e) =>
            {
                System.Console.WriteLine(" *************** DataAdapter :: ConsiderFor click");

                var dialogTag = string.Empty;
                var selectedPosition = 0;
                List<ForecastLength> lengths;

                if (groupPosition == 0)
                {
                    dialogTag = "dialog_net_income_length_forecast";
                    selectedPosition = _forecastLengths.IndexOf(_forecastLengthNetIncome);
                    lengths = _forecastLengths;
                }
                else
                {
                    dialogTag = "dialog_net_worth_length_forecast";
                    selectedPosition = _forecastLengths.IndexOf(_forecastLengthNetWorth);
                    lengths = _forecastLengths;
                }
                
                DialogHelper.ShowOptionDialogWithoutButtons((FragmentActivity)_context, Text.Current.ShowForecastFor, GetForecastLengthsStringArray(lengths), selectedPosition, OnForecastLengthChoosen, dialogTag);
            };
            return headersChildView;
        }

        /// <summary>
        /// Shared callback for all four dialogs. The tag decides which field receives the chosen
        /// option, and position must be a valid index into the list that dialog showed.
        /// </summary>
        private void OnForecastLengthChoosen(string tag, int position)
        {
            switch (tag)
            {
                case "dialog_net_income_base_length_forecast":
                    _forecastBaseLengthNetIncome = _baseForecastLengths[position];
                    break;
                case "dialog_net_worth_base_length_forecast":
                    _forecastBaseLengthNetWorth = _baseForecastLengths[position];
                    break;
                case "dialog_net_income_length_forecast":
                    _forecastLengthNetIncome = _forecastLengths[position];
                    break;
                case "dialog_net_worth_length_forecast":
                    _forecastLengthNetWorth = _forecastLengths[position];
                    break;
            }
            // Redraws the groups so the child panels show the new option text.
            NotifyDataSetChanged();

            // The reported values follow the checked group: checked group 0 reports the net income
            // settings, and any other checked group reports the net worth settings. These are the
            // stored values, reported even while the forecast switch is off.
            var isNetIncome = _checkedPosition == 0;
            var type = isNetIncome? IncomeType.NetIncome : IncomeType.NetWorth;
            var baseLength = isNetIncome ? _forecastBaseLengthNetIncome : _forecastBaseLengthNetWorth;
            var length = isNetIncome ? _forecastLengthNetIncome : _forecastLengthNetWorth;
            ForecastValueChanged(baseLength, length, type);
        }

        /// <summary>
        /// Turns each option into its localized label, keeping the list order so dialog positions
        /// match list indexes.
        /// </summary>
        private string[] GetForecastLengthsStringArray(List<ForecastLength> lengths)
        {
            string[] result = new string[lengths.Count];
            for (var i = 0; i < lengths.Count; i++)
            {
                result[i] = lengths[i].ToLocalString();
            }
            return result;
        }

        /// <summary>
        /// Only net income and net worth expand, each to a single forecast panel.
        /// </summary>
        public override int GetChildrenCount(int groupPosition)
        {
            if (groupPosition == 0 || groupPosition == 1)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Includes the three fixed rows, so after InitData it is at least 3.
        /// </summary>
        public override int GroupCount => _statisticItems.Count;

        /// <summary>
        /// No child or group objects are exposed; items are read through GetHistoryItemAtIndex
        /// instead.
        /// </summary>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return null;
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return null;
        }

        public int GetGroupInfo(int groupPosition)
        {
            return groupPosition;
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// Ids equal positions. These stay fixed for a given data set but shift when UpdateData
        /// reloads a different category list.
        /// </summary>
        public override bool HasStableIds => true;

        public void ToggleLine(int position)
        {
            _checkedPosition = position;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Groups 0 to 2 return the placeholder items, which have a null uid and name.
        /// </summary>
        public HistoryStatisticItem GetHistoryItemAtIndex(int index)
        {
            return _statisticItems[index];
        }

        /// <summary>
        /// Position 0 means net income and every other position means net worth, matching
        /// GetTypeByPosition. Undefined is returned while that forecast is off.
        /// </summary>
        public ForecastLength GetBaseLength(int position)
        {
            switch (position)
            {
                case 0:
                    if (_netIncomeForecast)
                    {
                        return _forecastBaseLengthNetIncome;
                    }
                    break;
                
                default:
                    if (_netWorthForecast)
                    {
                        return _forecastBaseLengthNetWorth;
                    }
                    break;
            }

            return ForecastLength.Undefined;
        }

        /// <summary>
        /// Same mapping as GetBaseLength, applied to the forecast length.
        /// </summary>
        public ForecastLength GetLength(int position)
        {
            switch (position)
            {
                case 0:
                    if (_netIncomeForecast)
                    {
                        return _forecastLengthNetIncome;
                    }
                    break;
                
                default:
                    if (_netWorthForecast)
                    {
                        return _forecastLengthNetWorth;
                    }
                    break;
            }

            return ForecastLength.Undefined;
        }

        /// <summary>
        /// For example, position 1 and position 5 both give NetWorth; only 0 gives NetIncome.
        /// </summary>
        public static IncomeType GetTypeByPosition(int position)
        {
            return position != 0 ? IncomeType.NetWorth : IncomeType.NetIncome;
        }
    }
}
