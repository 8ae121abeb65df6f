using Ionic.Zip;
using System.IO;

namespace Helper
{
    public class ZipHelper
    {
        /// <summary>
        /// The archive's entry of that name, or null.
        /// </summary>
        public static ZipEntry FileExist(string entryName, string zipFilePath)
        {
            using (ZipFile zip = ZipFile.Read(zipFilePath))
            {
                return zip[entryName];
            }
        }

        /// <summary>
        /// Replaces the entry's content with the file, written with the password; the file is
        /// deleted afterwards when deleteFile is set.
        /// </summary>
        public static void updateZipFileEntry(string zipFilePath, string entryName, string filePath, string password, bool deleteFile)
        {
            using (ZipFile zip = ZipFile.Read(zipFilePath))
            {
                zip.Password = password;
                zip.UpdateEntry(entryName, File.ReadAllBytes(filePath));
                zip.Save();
            }
            if (deleteFile)
                File.Delete(filePath);
        }
    }
}
