/*
 * Moves tabular data between .xls workbooks, read and written with NPOI's HSSF classes, and
 * DataTables. The two import methods ask for a file through OpenExcelFileDialog. They fill columns
 * named A, B, C and so on, keeping dates, numbers and booleans typed. ListToDataTable turns a
 * sequence into a table with one column per public property. WriteExcel uses it to save a list,
 * chosen through SaveExcelFileDialog, as one sheet with a header row and every value as text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Reflection;
using System.IO;
using Microsoft.Win32;

namespace Library_For_All
{
    public class RW_Excel
   {
       
        /// <summary>
        /// Returns the chosen path, or null when the user cancels; ShowDialog returns a nullable
        /// bool, so only an explicit true counts.
        /// </summary>
        public static  string SaveExcelFileDialog()
        {
                    SaveFileDialog dlg = new SaveFileDialog()
                {
                    DefaultExt = "xls",
                    Filter = "excel files(*.xls)|*.xls|All files(*.*)|*.*",
                    FilterIndex = 1
                };

                 if(dlg.ShowDialog() == true)
                {
                     return dlg.FileName;
                }
                    return null;
        }


        /// <summary>
        /// Same contract as SaveExcelFileDialog: a path, or null on cancel.
        /// </summary>
        public  static string OpenExcelFileDialog()
        {
            OpenFileDialog dlg = new OpenFileDialog()
            {
                DefaultExt = "xls",
                Filter = "excel files(*.xls)|*.xls|All files(*.*)|*.*",
                FilterIndex = 1
            };
            if(dlg.ShowDialog() == true)
            {
                return dlg.FileName;
            }
            return null;
        }

        /// <summary>
        /// 匯入Excel表 
        /// </summary>
        /// <returns></returns>
        public static DataTable ImportExcelFile()
        {
           

            //匯入Excel檔案
            DataTable dt = new DataTable();
            // On cancel, the empty table made above is returned with no columns or rows.
            string fileName = OpenExcelFileDialog();

            if(fileName != null)
            {

                HSSFWorkbook hssfworkbook = null;
               
                // The catch rethrows, so a missing or unreadable file surfaces to the caller
                // unchanged.
                try
                {
                    // The stream is closed once the workbook is built; everything below reads from
                    // the workbook alone.
                    using(FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        hssfworkbook = new HSSFWorkbook(stream);
                    }

                }
                catch (Exception)
                {
                    throw;
                }

                // Only the first sheet is read, and its row 0 must exist because that row's cell
                // count sets the starting columns.
                ISheet sheet = hssfworkbook.GetSheetAt(0);
                System.Collections.IEnumerator rows = sheet.GetRowEnumerator();
                
                // LastCellNum is one past the last cell's index, so a first row with cells up to C
                // gives 3 and creates columns A, B and C.
                for (int j = 0; j < sheet.GetRow(0).LastCellNum; j++)
                {
                    dt.Columns.Add(Convert.ToChar(((int)'A') + j).ToString());
                }
                // The row enumerator visits only rows present in the file, so blank rows are
                // skipped and the table can hold fewer rows than the sheet spans.
                while (rows.MoveNext())
                {
                    HSSFRow row = (HSSFRow)rows.Current;
                    // A later row longer than the first widens the table. With columns A to C, a
                    // row whose LastCellNum is 5 adds D and E before it is stored.
                    while (dt.Columns.Count < row.LastCellNum)
                    {
                        dt.Columns.Add(Convert.ToChar(((int)'A') + dt.Columns.Count).ToString());
                    }
                    DataRow dr = dt.NewRow();
                    for (int i = 0; i < row.LastCellNum; i++)
                    {
                        ICell cell = row.GetCell(i);
                        // Gaps inside a row become empty strings rather than nulls.
                        if (cell == null)
                        {
                            dr[i] = "";
                        }
                        else
                        {
                            if (cell.CellType == CellType.Numeric)
                            {
                                // Excel stores dates as numbers, so a numeric cell with a date
                                // format is read as a DateTime, and other numeric cells as a
                                // double.
                                if (DateUtil.IsCellDateFormatted(cell))
                                {
                                    dr[i] = cell.DateCellValue;
                                }
                                else
                                {
                                    dr[i] = cell.NumericCellValue;
                                }
                            }
                            else if (cell.CellType == CellType.Boolean)
                            {
                                dr[i] = cell.BooleanCellValue;
                            }
                            else
                            {
                                // Every other cell type, text included, is read through
                                // StringCellValue.
                                dr[i] = cell.StringCellValue;
                               
                            }
                            

                        }
                    }
                    dt.Rows.Add(dr);
                }

            }
            return dt;
        }
        /// <summary>
        /// 匯入全部Excel工作表
        /// </summary>
        /// <returns> 傳出含有所有sheet表的datatable    </returns>

        public static DataTable[] ImportAllExcelFile()
        {
            // A cancelled dialog returns this empty array rather than null.
            DataTable[] dt = new DataTable[0];
           




            string fileName = OpenExcelFileDialog();

            if (fileName != null)
            {

                HSSFWorkbook hssfworkbook = null;

                try
                {
                    using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        hssfworkbook = new HSSFWorkbook(stream);
                    }

                }
                catch (Exception)
                {
                    throw;
                }
                // One table per sheet, in workbook order, each named after its sheet.
                dt = new DataTable[hssfworkbook.Count];

                for (int k = 0; k < hssfworkbook.Count; k++)
                {
                    // Each sheet runs in its own try. A sheet that fails, such as one without row
                    // 0, keeps whatever its table held at that point, and the loop moves on.
                    try
                    {
                        dt[k] = new DataTable();
                        ISheet sheet = hssfworkbook.GetSheetAt(k);
                        dt[k].TableName = sheet.SheetName;
                        System.Collections.IEnumerator rows = sheet.GetRowEnumerator();

                        for (int j = 0; j < sheet.GetRow(0).LastCellNum; j++)
                        {
                            dt[k].Columns.Add(Convert.ToChar(((int)'A') + j).ToString());
                        }
                        while (rows.MoveNext())
                        {
                            HSSFRow row = (HSSFRow)rows.Current;
                            while (dt[k].Columns.Count < row.LastCellNum)
                            {
                                dt[k].Columns.Add(Convert.ToChar(((int)'A') + dt[k].Columns.Count).ToString());
                            }
                            DataRow dr = dt[k].NewRow();
                            for (int i = 0; i < row.LastCellNum; i++)
                            {
                                ICell cell = row.GetCell(i);
                                if (cell == null)
                                {
                                    dr[i] = "";
                                }
                                else
                                {
                                    if (cell.CellType == CellType.Numeric)
                                    {
                                        if (DateUtil.IsCellDateFormatted(cell))
                                        {
                                            dr[i] = cell.DateCellValue;
                                        }
                                        else
                                        {
                                            dr[i] = cell.NumericCellValue;
                                        }
                                    }
                                    else if (cell.CellType == CellType.Boolean)
                                    {
                                        dr[i] = cell.BooleanCellValue;
                                    }
                                    else
                                    {
                                        dr[i] = cell.StringCellValue;

                                    }

                                }
                            }
                            dt[k].Rows.Add(dr);
                        }
                    }
                    catch (Exception)
                    {
                    }

                }

            }
            return dt;
        }
        /// <summary>
        /// 把Class轉Datatable
        /// </summary>
        public static DataTable ListToDataTable<T>(IEnumerable<T> c)
        {
    
            // Columns follow the order GetProperties returns. The same array drives each row's
            // values below, so values line up with their columns.
            PropertyInfo[] array = typeof(T).GetProperties();  
            DataTable dataTable = new DataTable();  
            // A Nullable<X> property gets a column of type X, since DataColumn does not accept
            // Nullable types.
            dataTable.Columns.AddRange((from p in array  
                                        select new DataColumn(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType)).ToArray<DataColumn>());  
            if (c.Count<T>() > 0)  
            {  
                for (int i = 0; i < c.Count<T>(); i++)  
                {  
                    ArrayList arrayList = new ArrayList();  
                    PropertyInfo[] array2 = array;  
                    for (int j = 0; j < array2.Length; j++)  
                    {  
                        PropertyInfo propertyInfo = array2[j];  
                        object value = propertyInfo.GetValue(c.ElementAt(i), null);  
                        arrayList.Add(value);  
                    }  
                    // With no primary key defined, LoadDataRow always appends a new row, and true
                    // marks it as accepted.
                    dataTable.LoadDataRow(arrayList.ToArray(), true);  
                }  
            }  
            return dataTable;  
        }
        
            public static bool WriteExcel<T>(IList<T> list)
            {
                string FilePath = SaveExcelFileDialog();
                // A cancelled dialog returns false before any table is built.
                if (FilePath == null) return false;
                DataTable dt = ListToDataTable(list);
                // An empty list writes no file but still returns true, because the return below
                // sits outside this check.
                if (!string.IsNullOrEmpty(FilePath) && null != dt && dt.Rows.Count > 0)
                {
                    HSSFWorkbook hssfworkbook = new HSSFWorkbook();
                    ISheet sheet = hssfworkbook.CreateSheet("Sheet1");
                    // Row 0 holds the property names as headers, and table row k goes to sheet row
                    // k + 1.
                    IRow headrow = sheet.CreateRow(0);//取得工作表中第一行(Row)

                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        headrow.CreateCell(i).SetCellValue(dt.Columns[i].ColumnName);//在第一行底下(Cell)一一創造(DatatTable的欄位(Column))         
                    }
                    for (int k = 0; k < dt.Rows.Count; k++)
                    {
                        IRow row = sheet.CreateRow(k + 1);//+1是要從下一行開始的意思
                        for (int h = 0; h < dt.Columns.Count; h++)
                        {
                            // Every value is stored as text through Convert.ToString, so numbers
                            // and dates lose their cell types and nulls become empty strings.
                            row.CreateCell(h).SetCellValue(Convert.ToString(dt.Rows[k][h]));
                        }
                    }
                    // The whole workbook is written to memory first, then copied to the file;
                    // FileMode.Create replaces any existing file of that name.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        hssfworkbook.Write(ms);
                        using (FileStream fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write))
                        {
                            byte[] data = ms.ToArray();
                            fs.Write(data, 0, data.Length);
                            fs.Flush();
                        }
                        hssfworkbook = null;
                    }
                }
                return true;
            }








        }
}
