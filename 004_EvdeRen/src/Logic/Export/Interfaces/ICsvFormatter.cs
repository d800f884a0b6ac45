/*
 * Formats rows of string arrays as CSV text, given the rows and an int count.
 */
using System.Collections.Generic;

namespace Logic.Export.Interfaces
{
    public interface ICsvFormatter
    {
        string DataToCSV(IList<string[]> data, int count);
    }
}
