/*
 * Serializable holder for a widget quick transaction: a transfer, an amount kept as text and a
 * long date.
 */
using System;

namespace Logic.Widget
{
    [Serializable]
    public class QuickTransaction
    {
        public Transfer Transfer { get; set; }

        public string Amount { get; set; }

        public long Date { get; set; }
    }
}
