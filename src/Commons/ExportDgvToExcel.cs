/*
 * Exports one or more DataGridViews into a new .xls workbook, one sheet per grid. Without a file
 * name it first asks for one in a save dialog. Each grid's visible columns, in display order,
 * become a header row with every data row below it, all cells written as text. Errors while
 * building or writing the file are caught and returned as text, not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace SeldaTec.Commons
{
    /// <summary>
    /// Writes grids to an .xls workbook, one sheet per grid with its visible columns under their
    /// header texts. Returns "" on success, CANCELRESULTSTRING when the save dialog is cancelled,
    /// else the error text. Given a file name, no dialog is shown.
    /// </summary>
    public static class ExportDgvToExcel
    {
        public const string CANCELRESULTSTRING = "取消导出";

        public static string ExportExcel(DataGridView dgv, string fileName = null)
        {
            return ExportExcel(new List<DataGridView> { dgv }, fileName);
        }

        public static string ExportExcel(List<DataGridView> dgvs, string fileName = null)
        {
            if (fileName == null)
            {
                // The dialog is disposed as soon as its file name has been read.
                using (SaveFileDialog sfd = new SaveFileDialog() { DefaultExt = "xls", Filter = "Excel文件(*.xls)|*.xls", RestoreDirectory = true, Title = "Excel文件保存路径" })
                {
                    if (sfd.ShowDialog() != DialogResult.OK) return CANCELRESULTSTRING;
                    fileName = sfd.FileName;
                }
            }
            try
            {
                HSSFWorkbook book = new HSSFWorkbook();
                foreach (DataGridView dgv in dgvs)
                {
                    // The sheet is named from the grid's Tag, else "Sheet". CreateSafeSheetName
                    // replaces characters Excel forbids in sheet names and cuts the name to 31
                    // characters.
                    string name = WorkbookUtil.CreateSafeSheetName(dgv.Tag?.ToString() ?? "Sheet");
                    // A taken name gets the next sheet number appended: two untagged grids give
                    // "Sheet" and then "Sheet2", with NumberOfSheets 1 plus 1.
                    if (book.GetSheet(name) != null) name = WorkbookUtil.CreateSafeSheetName(name + (book.NumberOfSheets + 1));
                    ISheet sheet = book.CreateSheet(name);
                    // Hidden columns are left out, and DisplayIndex order makes the sheet match
                    // the column order the user sees.
                    List<DataGridViewColumn> columns = dgv.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
                    IRow header = sheet.CreateRow(0);
                    for (int i = 0; i < columns.Count; i++)
                    {
                        header.CreateCell(i).SetCellValue(columns[i].HeaderText);
                    }
                    foreach (DataGridViewRow dgvRow in dgv.Rows)
                    {
                        // The new-row placeholder is skipped so no blank line is written. Row
                        // index plus one keeps row 0 for the header.
                        if (dgvRow.IsNewRow) continue;
                        IRow row = sheet.CreateRow(dgvRow.Index + 1);
                        for (int i = 0; i < columns.Count; i++)
                        {
                            // Cells are read by the column's own Index, not its place in the
                            // reordered list. Null becomes empty text, and numbers are written as
                            // strings.
                            row.CreateCell(i).SetCellValue(dgvRow.Cells[columns[i].Index].Value?.ToString() ?? "");
                        }
                    }
                }
                // The file is only created once every sheet is built, so an error while building
                // leaves no file. File.Create overwrites an existing file.
                using (FileStream fs = File.Create(fileName))
                {
                    book.Write(fs);
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
