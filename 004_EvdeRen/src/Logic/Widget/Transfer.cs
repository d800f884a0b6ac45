/*
 * Serializable description of a transfer between a source and a destination, each with a name,
 * uid, currency and category type, plus a priority. The Serializable attribute lets a
 * QuickTransaction that holds a Transfer be serialized along with it.
 */
using Evderen.Services.CommonLogic.Enums;
using System;

namespace Logic.Widget
{
    [Serializable]
    public class Transfer
    {
        public string SourceName { get; set; }

        public string DestinationName { get; set; }

        public string SourceUid { get; set; }

        public string DestinationUid { get; set; }

        public string SourceCurrency { get; set; }
        
        public string DestinationCurrency { get; set; }
        
        public CategoryType SourceType { get; set; }

        public CategoryType DestinationType { get; set; }

        public int Priority { get; set; }
    }
}
