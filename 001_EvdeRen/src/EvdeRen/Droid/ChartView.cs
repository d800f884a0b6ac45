/*
 * Line chart of monthly values. Each AddLine call turns one series into an income-coloured or
 * expense-coloured line, can replace the earlier lines, and hands all accumulated lines to the
 * base chart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using EvdeRen.Data;
using EvdeRen.Droid.Statistics.Chart;
using EvdeRen.Droid.Statistics.Models;
using Evderen.Services.CommonLogic.Common;
using DataColor = EvdeRen.Data.Common.Color;

namespace EvdeRen.Droid
{
    public class ChartView : LinearChartView
    {
        private static readonly DataColor IncomeColor = new DataColor(136, 187, 85);
        private static readonly DataColor ExpenseColor = new DataColor(223, 55, 51);

        /// <summary>
        /// Kept across calls so an income series and an expense series can share one chart. SetData
        /// always receives the whole list.
        /// </summary>
        private readonly List<LinearChartModel> _lines = new List<LinearChartModel>();

        public bool TitleWithText { get; set; }

        public ChartView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho)
        {
        }

        public ChartView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void AddLine(IList<OneValueStatistics> values, LineType type, bool clearPreviousLines, bool fitByYear)
        {
            if (clearPreviousLines)
            {
                _lines.Clear();
            }

            var points = values.OrderBy(value => value.PeriodStartDate).ToList();
            // Keeps only the points in the year of the latest point. For example, points from
            // November of one year to February of the next leave only January and February.
            if (fitByYear && points.Count > 0)
            {
                var lastYear = points.Last().PeriodStartDate.Year;
                points = points.Where(value => value.PeriodStartDate.Year == lastYear).ToList();
            }

            // Each point is treated as covering one month from its PeriodStartDate. It is labelled
            // with the short month name and year in the app's culture.
            _lines.Add(new LinearChartModel
            {
                color = type == LineType.Income ? IncomeColor : ExpenseColor,
                Values = points.Select(value => new LinearChartValue(
                    value.Value,
                    DateInterval.Create2(value.PeriodStartDate, value.PeriodStartDate.AddMonths(1)),
                    value.PeriodStartDate.ToString("MMM yyyy", Text.CurrentCultureInfo))).ToList()
            });

            SetData(_lines, false);
        }
    }
}
