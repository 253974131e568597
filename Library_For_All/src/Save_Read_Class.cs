/*
 * Saves and loads a single T with BinaryFormatter, so T must be marked serializable. The
 * Save_Class and Read_Class methods show file dialogs filtered to the constructor's extension,
 * starting in the application folder or a given folder. The FullPath variants skip the dialog.
 * Static helpers write a byte array to a file, read a file's bytes and report a file's size.
 */
using System;
using Microsoft.Win32;
using System.IO;

using System.Runtime.Serialization.Formatters.Binary;

namespace Library_For_All
{
    /// <summary>
    /// 用來存取二進位檔案，都要實現IOS化，
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Save_Read_Class<T>
    {
         string Filter;
        public Save_Read_Class(string Filter)
        {
            this.Filter = Filter;
        }
       
       /// <summary>
       /// 存檔
       /// </summary>
       /// <param name="T1"></param>
        public void Save_Class(T T1)
        {

            SaveFileDialog dlg = new SaveFileDialog();
            string iP = AppDomain.CurrentDomain.BaseDirectory;
            dlg.InitialDirectory = iP;
            // For Filter "dat", the dialog filter reads File(*.dat)| *.dat and new names get the
            // .dat extension.
            dlg.Filter = "File(*." + Filter+")| *."+ Filter;
            dlg.DefaultExt = Filter;
            dlg.RestoreDirectory = true;
            // Only an explicit true from ShowDialog saves; a cancel writes nothing.
            if (dlg.ShowDialog() == true)
            {
                string filePath;
                filePath = dlg.FileName;
              // FileMode.Create replaces any existing file of that name.
              FileStream File1 = new FileStream(filePath, FileMode.Create);
                BinaryFormatter B1 = new BinaryFormatter();
                B1.Serialize(File1, T1);
                File1.Close();
            }

        }
        /// <summary>
        /// 使用路徑存檔
        /// </summary>
        /// <param name="T1"></param>
        /// <param name="Path"></param>
        public void Save_Class_FullPath(T T1,string Path)
        {
                string filePath;
                filePath = Path;
                // There is no dialog and no extension check; the path is used as given.
                FileStream File1 = new FileStream(filePath, FileMode.Create);
                BinaryFormatter B1 = new BinaryFormatter();
                B1.Serialize(File1, T1);
                File1.Close();


        }

        public void Save_Class(T T1,string Path)
        {

            SaveFileDialog dlg = new SaveFileDialog();
            // Same as the first Save_Class, except that the dialog opens in Path.
            dlg.InitialDirectory = Path;
            dlg.Filter = "File(*." + Filter + ")| *." + Filter;
            dlg.DefaultExt = Filter;
            dlg.RestoreDirectory = true;
            if (dlg.ShowDialog() == true)
            {
                string filePath;
                filePath = dlg.FileName;
                FileStream File1 = new FileStream(filePath, FileMode.Create);
                BinaryFormatter B1 = new BinaryFormatter();
                B1.Serialize(File1, T1);
                File1.Close();
            }

        }
        /// <summary>
        /// 讀檔
        /// </summary>
        /// <returns></returns>
        public T Read_Class()
        {

            OpenFileDialog Dlg = new OpenFileDialog();
            string iP = AppDomain.CurrentDomain.BaseDirectory;
            Dlg.InitialDirectory = iP;
            Dlg.Filter = "File(*." + Filter + ")| *." + Filter;
            Dlg.DefaultExt = Filter;
            Dlg.RestoreDirectory = true;
            if (Dlg.ShowDialog() == true)
            {
                string filePath;
                filePath = Dlg.FileName;
              FileStream File1 = new FileStream(filePath, FileMode.Open);
                BinaryFormatter B1 = new BinaryFormatter();
                // The cast throws InvalidCastException when the file holds an object of another
                // type.
                T T2 = (T)B1.Deserialize(File1);
                File1.Dispose();
                return (T2);
            }
            // A cancelled dialog returns default(T), which is null for a reference type.
            return (default(T)   );

        }

        public T Read_Class_With_FullPath(string Path)
        {


                string filePath;
                filePath = Path;
               // A missing file throws from the FileStream constructor here, unlike
               // ReadBinaryFile, which checks first.
               FileStream File1 = new FileStream(filePath, FileMode.Open);
                BinaryFormatter B1 = new BinaryFormatter();
                T T2 = (T)B1.Deserialize(File1);
                File1.Dispose();
                return (T2);
           
            
        }

        public T Read_Class(string Path)
        {



            OpenFileDialog Dlg = new OpenFileDialog();
            // Same as the parameterless Read_Class, except that the dialog opens in Path.
            Dlg.InitialDirectory = Path;
            Dlg.Filter = "File(*." + Filter + ")| *." + Filter;
            Dlg.DefaultExt = Filter;
            Dlg.RestoreDirectory = true;
            if (Dlg.ShowDialog() == true)
            {
                string filePath;
                filePath = Dlg.FileName;
              FileStream File1 = new FileStream(filePath, FileMode.Open);
                BinaryFormatter B1 = new BinaryFormatter();
                T T2 = (T)B1.Deserialize(File1);
                File1.Dispose();
                return (T2);
            }
            return (default(T));


        }
        /// <summary>
        /// 將byte[]寫入指定檔案
        /// </summary>
        /// <param name="fileName">文件的全名（包括路徑和文件名）</param>
        /// <param name="bytes">需要寫入文件的byte[]數組</param>
        /// 
        public static void SaveBytes(string fileName, byte[] bytes)
        {
            // FileMode.Create truncates an existing file, so the file ends up holding exactly
            // these bytes.
            FileStream Fs = new FileStream(fileName, FileMode.Create);
            BinaryWriter BIT_w = new BinaryWriter(Fs);
            // write
            BIT_w.Write(bytes);
            BIT_w.Close();
            Fs.Close();

        }

        public static byte[] ReadBytes(string fileName)
        {
            // A missing file has length 0, so the result is an empty array.
            int Lenth1 = (int)Save_Read_Class<T>.FileLength(fileName);
            byte[] TEMP_Byte = ReadBinaryFile(fileName, Lenth1);
            return TEMP_Byte;
        }

        public static byte[] ReadBinaryFile(string strPath, int len)
        {
            byte[] retByte = new byte[len];

            // A blank path or a missing file returns len zero bytes, and a null path throws at
            // Trim.
            if (String.IsNullOrWhiteSpace(strPath.Trim()))
            {
                return retByte; ;
            }
            if (!File.Exists(strPath))  //参数判断
            {

                Console.WriteLine("file not exist");
                return retByte;
            }
            try
            {
                FileStream inFile = new FileStream(strPath, FileMode.Open, FileAccess.Read);
                BinaryReader Binary_R = new BinaryReader(inFile);
                // ReadBytes returns fewer than len bytes when the file is shorter, replacing the
                // zeroed buffer; an exception leaves the zeroed buffer as the result.
                retByte = Binary_R.ReadBytes(len);
                Binary_R.Close();
                inFile.Close();

            }
            catch
            {

            }

            return retByte;
        }
        /// <summary>
        /// 獲取指定文件大小
        /// </summary>
        /// <param name="filePath"> 文件的絕對路徑</param>
        /// <returns></returns>
        public static long FileLength(string filePath)
        {
            long fileSize = 0;
            // A missing path gives 0 rather than an exception.
            if (File.Exists(filePath))
            {
                FileInfo fI = new FileInfo(filePath);
                fileSize = fI.Length;
            }
            else
            {
                return 0;

            }
            return fileSize;
        }
    }


}
