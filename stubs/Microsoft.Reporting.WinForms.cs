// Stand-in for Microsoft.Reporting.WinForms (the ReportViewer control and its local report
// renderer), which cannot be had here. Only what src/ calls. There is no report layout: Render
// writes the data sources' rows, per source its name, a header line of column names and one line
// per row (a later source with the same name replaces the earlier one). "PDF" gives a PDF
// (iTextSharp), "Excel" an .xls workbook of one sheet (NPOI HSSF), "Word" UTF-8 text with tabs
// between cells (the Word stand-in joins such files), "Image" a one-page TIFF (System.Drawing).
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using NPOI.HSSF.UserModel;

namespace Microsoft.Reporting.WinForms
{
    public enum ProcessingMode { Local, Remote }

    public class Warning { }

    public class ReportDataSource
    {
        public string Name;
        public DataTable Value;
        public ReportDataSource(string name, DataTable dataSourceValue) { Name = name; Value = dataSourceValue; }
    }

    public class ReportViewer : Control
    {
        public ProcessingMode ProcessingMode;
        public LocalReport LocalReport = new LocalReport();
        public void RefreshReport() { }
    }

    public class LocalReport
    {
        public List<ReportDataSource> DataSources = new List<ReportDataSource>();

        List<string[]> Lines()
        {
            List<string[]> l = new List<string[]>();
            foreach (string n in DataSources.Select(s => s.Name).Distinct())
            {
                DataTable t = DataSources.Last(s => s.Name == n).Value;
                l.Add(new[] { n });
                l.Add(t.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
                foreach (DataRow r in t.Rows) l.Add(r.ItemArray.Select(v => Convert.ToString(v)).ToArray());
            }
            return l;
        }

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            List<string[]> l = Lines();
            MemoryStream ms = new MemoryStream();
            encoding = null;
            streams = new string[0];
            warnings = new Warning[0];
            if (format == "PDF")
            {
                mimeType = "application/pdf"; fileNameExtension = "pdf";
                Document d = new Document();
                PdfWriter.GetInstance(d, ms);
                d.Open();
                d.Add(new Paragraph(" "));
                foreach (string[] a in l) d.Add(new Paragraph(string.Join("  ", a)));
                d.Close();
            }
            else if (format == "Excel")
            {
                mimeType = "application/vnd.ms-excel"; fileNameExtension = "xls";
                HSSFWorkbook w = new HSSFWorkbook();
                NPOI.SS.UserModel.ISheet sh = w.CreateSheet("Sheet1");
                for (int i = 0; i < l.Count; i++)
                {
                    NPOI.SS.UserModel.IRow r = sh.CreateRow(i);
                    for (int j = 0; j < l[i].Length; j++) r.CreateCell(j).SetCellValue(l[i][j]);
                }
                w.Write(ms);
            }
            else if (format == "Word")
            {
                mimeType = "application/msword"; fileNameExtension = "doc";
                return Encoding.UTF8.GetBytes(string.Join("\r\n", l.Select(a => string.Join("\t", a))) + "\r\n");
            }
            else if (format == "Image")
            {
                mimeType = "image/tiff"; fileNameExtension = "tif";
                using (Bitmap b = new Bitmap(1000, 20 + 16 * l.Count))
                using (Graphics g = Graphics.FromImage(b))
                using (System.Drawing.Font f = new System.Drawing.Font(FontFamily.GenericMonospace, 9))
                {
                    g.Clear(Color.White);
                    for (int i = 0; i < l.Count; i++) g.DrawString(string.Join("  ", l[i]), f, Brushes.Black, 10, 10 + 16 * i);
                    b.Save(ms, ImageFormat.Tiff);
                }
            }
            else throw new NotSupportedException(format);
            return ms.ToArray();
        }
    }
}
