/*
 * Declares asynchronous CSV export. The date interval and the category list are optional and
 * default to null, and progress and completion arrive through events.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evderen.Services.CommonLogic.Common;
using EvdeRen.Data;

namespace EvdeRen.Logic
{
    public interface IExportService
    {
        event Action<string> ExportToCSVCompleted;

        event Action<string> ShowProgress;

        event Action HideProgress;

        Task GetCSVExportAsync(DateInterval? dateInterval = null, IList<Category> categories = null);
    }
}
