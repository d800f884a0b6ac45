/*
 * Attribute that attaches a name string to a field. AttributeUsage allows it only on fields.
 */
using System;

namespace EvdeRen.Logic
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AnalyticEventDescription : Attribute
    {
        public AnalyticEventDescription(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
