/*
 * Unpacks a ZIP archive into a new folder under a destination path, naming the folder after the
 * archive's file name up to its first dot. If that folder already exists, a random ten-character
 * suffix keeps the new one apart. Every entry is checked to resolve inside the target folder
 * before any folder is deleted or any file is written. The chosen folder name is returned to the
 * caller.
 */
using System;

namespace Nortaria.Components.Miscellaneous
{
    public class ZIPExtracter
    {
        public string ExtractEBook(string pFilePath, string pFileDestination)
        {
            Boolean blnResult = false;
            string strGuid = String.Empty;
            try
            {
                string[] strSplit = pFilePath.Split('\\', '/');
                string strFileName = strSplit[strSplit.Length - 1];
                string[] strNameParts = strFileName.Split('.');
                // Only the part before the first dot is kept, so "novel.v2.epub" gives "novel".
                string pFileName = strNameParts[0];

                // The destination is joined by plain concatenation, so it must already end with a
                // path separator.
                if (System.IO.Directory.Exists(pFileDestination + pFileName))
                {
                    strGuid = System.Guid.NewGuid().ToString();
                    strGuid = strGuid.Substring(strGuid.Length - 10, 10);
                    pFileName = pFileName + strGuid;
                }
                using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(pFilePath, new Ionic.Zip.ReadOptions { StatusMessageWriter = System.Console.Out }))
                {
                    string strBase = System.IO.Path.GetFullPath(pFileDestination + pFileName);
                    // The trailing separator stops a sibling folder such as "novel2" from passing
                    // the prefix check meant for "novel".
                    if (!strBase.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                        strBase += System.IO.Path.DirectorySeparatorChar;
                    foreach (Ionic.Zip.ZipEntry entry in zip)
                    {
                        string strEntryPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(strBase, entry.FileName));
                        if (!strEntryPath.StartsWith(strBase, StringComparison.OrdinalIgnoreCase))
                            throw new System.IO.InvalidDataException("Archive entry '" + entry.FileName + "' is outside the extraction folder.");
                    }

                    System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(pFileDestination + pFileName);
                    if (dir.Exists)
                        dir.Delete(true);

                    zip.ExtractAll(pFileDestination + pFileName, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                    blnResult = true;
                }
                // Returns just the folder name, including any suffix, not the full path.
                return pFileName;
            }
            catch
            {
                throw;
            }
            finally
            {
            }
        }
    }
}
