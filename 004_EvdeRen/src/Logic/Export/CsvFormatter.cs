/*
 * Turns rows of strings into lines of quoted, comma-separated cells, joins the lines with newlines
 * and ends the block with three newline characters so that successive blocks stay apart.
 */
using System.Collections.Generic;
using EvdeRen.Data;
using Logic.Export.Interfaces;

namespace Logic.Export{
    public class CsvFormatter : ICsvFormatter{
        protected const string CSVSeparator = "\n\n\n";

        public string DataToCSV(IList<string[]> data, int count){
            var csv = "";
            foreach (var row in data){
                for (var i = 0; i < row.Length; i++){
                    // Rows are changed in place: null or empty cells become string.Empty, and
                    // every other cell goes through StringHelper.EscapeDoubleQuotes.
                    row[i] = string.IsNullOrEmpty(row[i]) ? string.Empty : StringHelper.EscapeDoubleQuotes(row[i]);
                }

                // The column count comes from count, not from the row length: count 2 gives
                // "{0}","{1}". A shorter row makes string.Format throw, and extra cells are
                // dropped.
                var format = GetFormatForCSV(count);
                var line = string.Format(format, row);
                csv = string.Format("{0}\n{1}", csv, line);
            }

            // Removes the newline that precedes the first line; empty data gives only the
            // separator.
            csv = csv.Trim('\n');
            csv += CSVSeparator;

            return csv;
        }

        private string GetFormatForCSV(int count){
            var format = "";
            for (var i = 0; i < count; i++){
                format = format + "\"{" + i + "}\",";
            }

            format = format.TrimEnd(',');
            return format;
        }
    }
}
