// Stand-in for the old `Excel` namespace of the ExcelDataReader Unity plug-in: hands on to the ExcelDataReader 3.6.0 package.
using System;
using System.Data;
using System.IO;
using System.Text;

namespace Excel
{
    /// <summary>A forward reader over the sheets of a workbook, as the scripts use it.</summary>
    public interface IExcelDataReader
    {
        /// <summary>Name of the current sheet.</summary>
        string Name { get; }
        int FieldCount { get; }
        bool Read();
        bool NextResult();
        bool IsDBNull(int i);
        string GetString(int i);
        /// <summary>Closes the reader and the workbook stream under it.</summary>
        void Close();
        /// <summary>Every sheet as a table (columns Column1..N, one row per sheet row, blank cells DBNull).</summary>
        DataSet AsDataSet();
    }

    public static class ExcelReaderFactory
    {
        static ExcelReaderFactory()
        {
            // The package reads code-paged strings; .NET needs the code-page encodings registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static IExcelDataReader CreateOpenXmlReader(Stream fileStream)
        {
            return new Reader(ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(fileStream));
        }

        private sealed class Reader : IExcelDataReader
        {
            private readonly ExcelDataReader.IExcelDataReader inner;

            public Reader(ExcelDataReader.IExcelDataReader inner) { this.inner = inner; }

            public string Name { get { return inner.Name; } }
            public int FieldCount { get { return inner.FieldCount; } }
            public bool Read() { return inner.Read(); }
            public bool NextResult() { return inner.NextResult(); }
            public bool IsDBNull(int i) { return inner.IsDBNull(i); }
            public void Close() { inner.Close(); }

            /// <summary>The cell as text, whatever its type (null for a blank cell).</summary>
            public string GetString(int i)
            {
                object v = inner.GetValue(i);
                return v == null ? null : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
            }

            public DataSet AsDataSet()
            {
                var set = new DataSet();
                inner.Reset();
                do
                {
                    var table = new DataTable(inner.Name);
                    while (inner.Read())
                    {
                        int n = inner.FieldCount;
                        while (table.Columns.Count < n)
                            table.Columns.Add("Column" + (table.Columns.Count + 1), typeof(object));
                        var values = new object[table.Columns.Count];
                        for (int c = 0; c < values.Length; c++)
                        {
                            object v = c < n ? inner.GetValue(c) : null;
                            values[c] = v ?? DBNull.Value;
                        }
                        table.Rows.Add(values);
                    }
                    set.Tables.Add(table);
                }
                while (inner.NextResult());
                inner.Reset();
                return set;
            }
        }
    }
}
