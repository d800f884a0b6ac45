using System;

namespace EvdeRen.Logic
{
    /// <summary>
    /// Statistics grouped under one period name.
    /// </summary>
    public class PeriodData
    {
        public string PeriodName { get; set; }

        public System.Collections.Generic.IEnumerable<Data.CategoryPeriodStatistics> Statistics { get; set; }
    }

    /// <summary>
    /// Класс который определяет принцип фильтрации транзакций по времени создания транзакции
    /// </summary>
    public class TimePeriodFilter : ITimePeriodFilter
    {
        /// <summary>
        /// Возвращяет признак возможности фильтрации транзакций по периоду
        /// </summary>
        public bool IsCustomPeriodEnabled { get; protected set; }

        /// <summary>
        /// Возвращяет дату и время начала выбранного периода для фильтрации
        /// </summary>
        public DateTime CustomPeriodStartDateInclusive { get; protected set; }

        /// <summary>
        /// Возвращяет дату и время конца выбранного периода для фильтрации
        /// </summary>
        public DateTime CustomPeriodEndDateInclusive { get; protected set; }

        /// <summary>
        /// Создает экземпляр класса TimePeriodFilter
        /// </summary>
        public TimePeriodFilter()
        {
            // Both dates stay at DateTime.MinValue until set.
            IsCustomPeriodEnabled = false;
        }

        /// <summary>
        /// Создает фильтр для транзакций по периоду. Фильтры по статусу, категориям, контрагентам
        /// не затрагивается.
        /// </summary>
        /// <param name="startDateInclusive">Дата и время начала периода для фильтрации</param>
        /// <param name="endDateInclusive">Дата и время конца периода для фильтрации</param>
        public void SetTimePeriodFilter(DateTime startDateInclusive, DateTime endDateInclusive)
        {
            // Start is not checked to be before end.
            CustomPeriodStartDateInclusive = startDateInclusive;
            CustomPeriodEndDateInclusive = endDateInclusive;
            IsCustomPeriodEnabled = true;
        }

        /// <summary>
        /// Устанавливает только дату начала выбранного периода.
        /// </summary>
        /// <param name="startDateInclusive">Дата и время начала периода для фильтрации</param>
        public void SetTimePeriodFilterStartDate(DateTime startDateInclusive)
        {
            // Enables the filter while the end keeps its previous value, or DateTime.MinValue if
            // it was never set.
            CustomPeriodStartDateInclusive = startDateInclusive;
            IsCustomPeriodEnabled = true;
        }

        /// <summary>
        /// Устанавливает только дату окнончания выбранного периода.
        /// </summary>
        /// <param name="endDateInclusive">Дата и время окончания периода для фильтрации</param>
        public void SetTimePeriodFilterEndDate(DateTime endDateInclusive)
        {
            // Enables the filter while the start keeps its previous value, or DateTime.MinValue if
            // it was never set.
            CustomPeriodEndDateInclusive = endDateInclusive;
            IsCustomPeriodEnabled = true;
        }

        /// <summary>
        /// Сбрасывает период фильтрации транзакций. В следующий раз будет запрошен полный список
        /// транзакций. Фильтры по статусу, категориям, контрагентам не затрагивается.
        /// </summary>
        public void ResetTimePeriodFilter()
        {
            // Only the flag is cleared. The dates remain, so a later one-sided set reuses the old
            // other bound.
            IsCustomPeriodEnabled = false;
        }
    }
}
