using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.Util;

namespace Excel
{
    public class ExcelEngine
    {
        /// <summary>
        /// Writes one .xls workbook holding the first sheet of every part, in order, each sheet
        /// named after its part's file name. copyStyle also copies the cell styles.
        /// </summary>
        public void CombineWorkBooks(string outputFile, string[] parts, bool copyStyle)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            foreach (string part in parts)
            {
                using (FileStream fs = File.OpenRead(part))
                {
                    HSSFSheet sheet = (HSSFSheet)new HSSFWorkbook(fs).GetSheetAt(0);
                    sheet.CopyTo(book, WorkbookUtil.CreateSafeSheetName(Path.GetFileNameWithoutExtension(part)), copyStyle, true);
                }
            }
            using (FileStream fs = File.Create(outputFile))
            {
                book.Write(fs);
            }
        }
    }
}
