/*
 * Reads and writes the application's isolated storage: JPEG images written at 300 by 300 pixels,
 * whole text files, and empty files and directories. The instance keeps one store in a field for
 * the image, text and file-existence calls. The directory calls, CreateFileLocal and the delete
 * step of DeleteFileLocal each open their own store handle and dispose it when done. A missing
 * text file reads as an empty string, which callers can treat as no saved value.
 */
namespace RALTAVIO.Controller
{
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Windows.Media.Imaging;
    using System.Windows.Resources;
    using System.Windows.Media;

    public class DoIsolatedStorage
    {
        /// <summary>
        /// Obtained once per instance and kept for its lifetime; this class never disposes it.
        /// </summary>
        private IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
        /// <summary>
        /// 从本地获取图片数据
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public ImageSource ReadStorageJpg(Stream str, string fileName)
        {
            // Read file from the isolated storage to stream.
            using (Stream picStream = storage.OpenFile(fileName, FileMode.Open))
            {
                // Create the WriteableBitmap.
                WriteableBitmap writeableBitmap = new WriteableBitmap(300, 300);
                // FileMode.Open throws when the file does not exist, because nothing checks for it
                // first as GetStringFromLocal does.
                writeableBitmap.LoadJpeg(picStream);
                return writeableBitmap;
            }
        }

        /// <summary>
        /// 图片数据保存到本地
        /// </summary>
        /// <param name="str"></param>
        /// <param name="fileName"></param>
        public void SaveStorageJpg(Stream str, string fileName)
        {
            // The incoming stream is decoded in full before the target file is opened, so a stream
            // that fails to decode leaves any existing file untouched.
            WriteableBitmap writeableBitmap = Microsoft.Phone.PictureDecoder.DecodeJpeg(str);
            // Save the WriteableBitmap to the stream.
            using (Stream picStream = storage.OpenFile(fileName, FileMode.Create))
            {
                // The arguments are target width 300, height 300, orientation 0 and quality 100.
                // FileMode.Create above truncates an existing file.
                writeableBitmap.SaveJpeg(picStream, 300, 300, 0, 100);
            }
        }

        /// <summary>
        /// 读取本地数据
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string GetStringFromLocal(string fileName)
        {
            // A missing file yields "" rather than an exception. MainPage relies on this, because
            // "" never equals the formatted date it compares against.
            if (!storage.FileExists(fileName))
            {
                return "";
            }
            else
            {
                // StreamReader here and StreamWriter in SaveStringToLocal both default to UTF-8,
                // so text written by one reads back unchanged through the other.
                using (StreamReader reader = new StreamReader(storage.OpenFile(fileName, FileMode.Open)))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// 将数据保存到本地
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="data"></param>
        public void SaveStringToLocal(string fileName, string data)
        {
            // FileMode.Create replaces the whole previous content.
            using (StreamWriter writer = new StreamWriter(storage.OpenFile(fileName, FileMode.Create)))
            {
                writer.Write(data);
            }
        }

        /// <summary>
        /// 在本地保存文件夹，目录
        /// </summary>
        /// <param name="FolderName"></param>
        public void CreateDirectoryLocal(string FolderName)
        {
            // Opens its own store handle and disposes it; the field store stays open.
            using (IsolatedStorageFile Open = IsolatedStorageFile.GetUserStoreForApplication())
            {
                Open.CreateDirectory(FolderName);
            }
        }

        /// <summary>
        /// 删除本地文件夹目录
        /// </summary>
        /// <param name="FolderName"></param>
        public void DeleteDirectoryLocal(string FolderName)
        {
             // Nothing checks that the directory exists, unlike the file check in DeleteFileLocal.
             using (IsolatedStorageFile Open = IsolatedStorageFile.GetUserStoreForApplication())
             {
                Open.DeleteDirectory(FolderName);
             }
        }

        /// <summary>
        /// 本地保存文件
        /// </summary>
        /// <param name="fileName"></param>
        public void CreateFileLocal(string fileName)
        {
            using (IsolatedStorageFile Open = IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsolatedStorageFileStream File = Open.CreateFile(fileName);
                // Closing the returned stream at once leaves an empty file with no open handle.
                File.Close();
            }
        }

        /// <summary>
        /// 删除本地文件
        /// </summary>
        /// <param name="fileName"></param>
        public void DeleteFileLocal(string fileName)
        {
            // A missing file makes this call do nothing.
            if (storage.FileExists(fileName))
            {
                using (IsolatedStorageFile Open = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    Open.DeleteFile(fileName);
                }
            }
        }    
    }
}
