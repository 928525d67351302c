/*
 * Builds, extends and extracts ZIP archives with SharpZipLib streams and its FastZip helper,
 * through static methods except the extension check. The folder compressors walk a tree
 * recursively and name each entry relative to a root, either prefixed with the folder's own name
 * or relative to the folder itself. AddFileToZip rewrites an archive into a temporary file and
 * swaps it in. The first ZipFileFromDirectory overload shares two static lists with
 * GetAllDirectories, which fills them before the archive is written; the method clears them when
 * done. UnZip streams entries to disk and returns the paths it wrote.
 */
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using PeltaLin.Comm;
using PeltaLin.Comm.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;

namespace PeltaLin.Infrastructure.Helpers
{
    public class ZipHelper
    {
        /// <summary>
        /// Copies every entry of the existing archive into tempZipPath, appends the new file, then
        /// deletes the original and moves the temporary archive into its place; tempZipPath is
        /// created or truncated, and the nested using blocks close the output before the swap, so
        /// the moved file is complete.
        /// </summary>
        public static void AddFileToZip(string existingZipPath, string fileToAddPath, string tempZipPath)
        {
            // 打开现有的zip文件进行读取
            using (FileStream zipFileStream = File.OpenRead(existingZipPath))
            {
                // 创建一个新的临时zip文件用于写入
                using (FileStream tempZipFileStream = File.Open(tempZipPath, FileMode.Create))
                {
                    // 创建用于读取现有zip文件的流
                    using (ZipInputStream zipInputStream = new ZipInputStream(zipFileStream))
                    {
                        // 创建用于写入新zip文件的流
                        using (ZipOutputStream zipOutputStream = new ZipOutputStream(tempZipFileStream))
                        {
                            ZipEntry entry;
                            // 遍历现有的zip文件的条目并复制到新的zip文件中
                            while ((entry = zipInputStream.GetNextEntry()) != null)
                            {
                                // A fresh entry keeps the name and time of the read entry in the
                                // new archive.
                                ZipEntry copyEntry = new ZipEntry(entry.Name);
                                copyEntry.DateTime = entry.DateTime;
                                zipOutputStream.PutNextEntry(copyEntry);
                                // CopyTo reads only the current entry, since the input stream
                                // returns no more data at that entry's end, so each copied body
                                // stays in its own new entry.
                                zipInputStream.CopyTo(zipOutputStream);
                                zipOutputStream.CloseEntry();
                            }

                            // 将要添加的文件复制到新的zip文件中
                            string fileName = Path.GetFileName(fileToAddPath);
                            using (FileStream fileToAddStream = File.OpenRead(fileToAddPath))
                            {
                                // The added file is stored under its bare file name at the archive
                                // root, e.g. C:\logs\a.txt becomes entry a.txt.
                                ZipEntry newEntry = new ZipEntry(fileName);
                                zipOutputStream.PutNextEntry(newEntry);
                                StreamUtils.Copy(fileToAddStream, zipOutputStream, new byte[4096]);
                                zipOutputStream.CloseEntry();
                            }
                        }
                    }
                }
            }

            // 用新的临时zip文件替换原始zip文件
            File.Delete(existingZipPath);
            // The delete comes first because File.Move throws when the destination already exists.
            File.Move(tempZipPath, existingZipPath);
        }

        /// <summary>
        /// Writes one archive whose entries are prefixed with the folder's last path segment, e.g.
        /// C:\src\app gives app\readme.txt; with a trailing separator Path.GetFileName returns an
        /// empty string, so the entries then sit at the root.
        /// </summary>
        public static void CompressFolder(string folderPath, string zipFilePath)
        {
            // 创建Zip文件的输出流
            using (ZipOutputStream zipOutputStream = new ZipOutputStream(File.Create(zipFilePath)))
            {
                //设置压缩等级 5
                zipOutputStream.SetLevel(5);
                //得到文件夹名称
                string folderName = Path.GetFileName(folderPath);
                //调用压缩函数
                CompressFolderRecursive(folderPath, zipOutputStream, folderName);
                //关闭流
                zipOutputStream.Finish();
                zipOutputStream.Close();
            }
        }


        /// <summary>
        /// Like CompressFolder but puts several folder trees into one archive, each under its own
        /// last segment, in array order; folders that share a last segment share a prefix.
        /// </summary>
        public static void CompressFolders(string[] folderPaths, string zipFilePath)
        {
            // 创建ZipOutputStream对象用于写入Zip文件
            using (ZipOutputStream zipOutputStream = new ZipOutputStream(File.Create(zipFilePath)))
            {
                // 设置压缩等级
                zipOutputStream.SetLevel(5);

                // 遍历每个文件夹并将其添加到Zip文件中
                foreach (string folderPath in folderPaths)
                {
                    string folderName = Path.GetFileName(folderPath);
                    CompressFolderRecursive(folderPath, zipOutputStream, folderName);
                }

                // 完成写入并关闭流
                zipOutputStream.Finish();
                zipOutputStream.Close();
            }
        }


        /// <summary>
        /// Picks a path in the system temp folder that does not exist yet, trying the plain name
        /// and then up to nine numbered variants before falling back to GetTempFileName.
        /// </summary>
        private static string GetTempFilePath(string fileName)
        {
            string tempDir = Path.GetTempPath(); // 获取系统的临时文件夹路径
            for (int i = 0; i < 10; i++)
            {
                string currentFileName;
                if (i > 0)
                {
                    currentFileName = Path.GetFileNameWithoutExtension(fileName) + "_" + i + "." + Path.GetExtension(fileName);
                }
                else
                {
                    currentFileName = fileName;
                }
                string tempPath = Path.Combine(tempDir, currentFileName);
                if (!File.Exists(tempPath))
                {
                    return tempPath;
                }
            }
            // GetTempFileName returns a full path and creates an empty file there; Path.Combine
            // returns a rooted second argument as it is, so tempDir is dropped.
            return Path.Combine(tempDir, Path.GetTempFileName()); // 如果以上尝试都失败，则由系统生成唯一的临时文件
        }

        /// <summary>
        /// Adds the files of folderPath under folderName, then recurses into each subdirectory with
        /// its name appended, so the entry names mirror the tree below the root, e.g.
        /// app\lib\x.dll.
        /// </summary>
        private static void CompressFolderRecursive(string folderPath, ZipOutputStream zipStream, string folderName)
        {
            string[] files = Directory.GetFiles(folderPath);
            string[] subdirectories = Directory.GetDirectories(folderPath);

            foreach (string file in files)
            {
                string fileName = Path.GetFileName(file);
                ZipEntry entry = new ZipEntry(Path.Combine(folderName, fileName));
                zipStream.PutNextEntry(entry);
                if (File.Exists(file))
                {
                    // Each file body is read from a copy made in the temp folder, and the finally
                    // block removes that copy.
                    string tempFilePath = GetTempFilePath(fileName);
                    try
                    {
                        // Overwrite is true because GetTempFilePath may return a GetTempFileName
                        // path, which already exists.
                        File.Copy(file, tempFilePath, true);
                        using (FileStream fs = File.OpenRead(tempFilePath))
                        {
                            byte[] buffer = new byte[4096];
                            int bytesRead;
                            while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                zipStream.Write(buffer, 0, bytesRead);
                            }
                        }
                        zipStream.CloseEntry();
                    }
                    finally
                    {
                        if (File.Exists(file))
                        {
                            File.Delete(tempFilePath);
                        }
                    }
                }
            }

            foreach (string subdirectory in subdirectories)
            {
                string subFolderName = Path.Combine(folderName, Path.GetFileName(subdirectory));
                CompressFolderRecursive(subdirectory, zipStream, subFolderName);
            }
        }



        /// <summary>
        /// Writes the tree at the maximum level 9, with entry names relative to folderPath itself,
        /// so, unlike CompressFolder, no folder-name prefix is added.
        /// </summary>
        public static void CompressFolder2(string folderPath, string zipFilePath)
        {
            using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(zipFilePath)))
            {
                zipStream.SetLevel(9); // 设置压缩级别，取值范围是0~9（0为不压缩，9为最大压缩）

                // 压缩文件夹及其内容
                CompressDirectory(folderPath, folderPath, zipStream);

                zipStream.Finish();
                zipStream.Close();
            }
        }

        /// <summary>
        /// Lets FastZip walk the folder recursively; the empty string is its file filter.
        /// </summary>
        public static void CompressFolder3(string folderPath, string zipFilePath)
        {
            FastZip fastZip = new FastZip();

            // 压缩文件夹及其内容
            fastZip.CreateZip(zipFilePath, folderPath, true, string.Empty);
        }

        /// <summary>
        /// Adds the files of sourcePath, then recurses into the subdirectories while folderPath
        /// stays the fixed root; target is the part of sourcePath after that root, e.g. root C:\a
        /// and source C:\a\b give \b, and it is empty at the root itself.
        /// </summary>
        private static void CompressDirectory(string sourcePath, string folderPath, ZipOutputStream zipStream)
        {
            string[] files = Directory.GetFiles(sourcePath);
            string[] subdirectories = Directory.GetDirectories(sourcePath);

            string target = string.Empty;
            if (folderPath != sourcePath && sourcePath.Length > folderPath.Length)
            {
                target = sourcePath.Substring(folderPath.Length);
            }

            // 压缩文件
            foreach (string file in files)
            {
                string folder = Path.GetDirectoryName(file);

                ZipEntry entry = new ZipEntry(Path.Combine(target, Path.GetFileName(file))); // 将压缩项的文件路径设置为相对路径
                zipStream.PutNextEntry(entry);

                using (FileStream fs = File.OpenRead(file))
                {
                    byte[] buffer = new byte[4096];
                    int bytesRead;
                    while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        zipStream.Write(buffer, 0, bytesRead);
                    }
                }

                zipStream.CloseEntry();
            }

            // 递归压缩子文件夹
            foreach (string subdirectory in subdirectories)
            {
                CompressDirectory(subdirectory, folderPath, zipStream);
            }
        }




        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="fileToZip">待压缩文件</param>
        /// <param name="zipedFile">压缩后文件名</param>
        /// <param name="compressionLevel">压缩率0(无压缩)-9(压缩率最高)</param>
        /// <param name="blockSize">缓冲区大小</param>
        public static void ZipFile(string fileToZip, string zipedFile, int compressionLevel, int blockSize)
        {
            //如果文件没有找到，则报错
            if (!File.Exists(fileToZip))
            {
                throw new System.IO.FileNotFoundException("The specified file " + fileToZip + " could not be found. Zipping aborderd");
            }

            // Writes one file into a new archive as a single entry named by the fileToZip string
            // as given, reading in blockSize chunks.
            System.IO.FileStream StreamToZip = new System.IO.FileStream(fileToZip, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            ZipOutputStream zipStream = new ZipOutputStream(File.Create(zipedFile));
            ZipEntry ZipEntry = new ZipEntry(fileToZip);
            zipStream.PutNextEntry(ZipEntry);
            zipStream.SetLevel(compressionLevel);
            byte[] buffer = new byte[blockSize];
            // The first chunk is read before the loop; size then sums the bytes read until it
            // reaches the stream length, e.g. 10,000 bytes with blockSize 4096 take reads of 4096,
            // 4096 and 1808.
            System.Int32 size = StreamToZip.Read(buffer, 0, buffer.Length);
            zipStream.Write(buffer, 0, size);
            try
            {
                while (size < StreamToZip.Length)
                {
                    int sizeRead = StreamToZip.Read(buffer, 0, buffer.Length);
                    zipStream.Write(buffer, 0, sizeRead);
                    size += sizeRead;
                }
            }
            catch (System.Exception ex)
            {
                System.GC.Collect();//只在出现错误时调用
                throw ex;
            }
            zipStream.Finish();
            zipStream.Close();
            StreamToZip.Close();
            System.GC.Collect();//写入完成后，清空内存
        }



        /// <summary>
        /// Collects every file and every empty directory below rootPath into the shared static
        /// lists, then writes each file with its size and a CRC-32 computed here and adds a
        /// trailing-slash entry for each empty directory; the finally block clears the lists so a
        /// failed call leaves none behind.
        /// </summary>
        public static void ZipFileFromDirectory(string rootPath, string destinationPath, int compressLevel, string passWord = "")
        {
            try
            {
            GetAllDirectories(rootPath);


            // The root plus a backslash is cut from each path to make entry names relative, e.g.
            // root C:\data and file C:\data\a\b.txt give a\b.txt.
            var pathLength = rootPath + @"\";
            var crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();
            var zip = new ZipOutputStream(File.Create(destinationPath));
            zip.SetLevel(compressLevel);
            if (!string.IsNullOrWhiteSpace(passWord))
            {
                // A non-blank password encrypts the entries; a blank or whitespace password leaves
                // them plain.
                zip.Password = passWord;
            }

            foreach (var file in sfiles)
            {
                FileStream fs = File.OpenRead(file);
                // The whole file is read into one buffer sized to its length, so Size and Crc can
                // be set before PutNextEntry.
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                ZipEntry entry = new ZipEntry(file.Replace(pathLength, string.Empty));
                entry.DateTime = DateTime.Now;
                entry.Size = fs.Length;
                fs.Close();
                crc.Reset();
                crc.Update(buffer);
                entry.Crc = crc.Value;
                zip.PutNextEntry(entry);
                zip.Write(buffer, 0, buffer.Length);
            }

            sfiles.Clear();

            foreach (var path in paths)
            {
                // The trailing slash marks the entry as a directory, so empty folders are kept in
                // the archive.
                ZipEntry entry = new ZipEntry(path.Replace(pathLength, string.Empty) + "/");
                zip.PutNextEntry(entry);
            }

            paths.Clear();
            zip.Finish();
            zip.Close();
            GC.Collect();
            }
            finally
            {
                sfiles.Clear();
                paths.Clear();
            }
        }

        /// <summary>
        /// Archives only the files directly in rootPath, not its subfolders, at level 9 with an
        /// optional password, naming entries by the same root-stripping as the other overload.
        /// </summary>
        public static void ZipFileFromDirectory(string rootPath, string destinationPath, string passWord)
        {

            var pathLength = rootPath + @"\";
            //压缩文件的文件目录
            string[] fileList = Directory.GetFiles(rootPath);
            byte[] buffer = new byte[4096];
            //创建了一个zip对象
            using (ZipOutputStream zipOutput = new ZipOutputStream(File.Create(destinationPath)))
            {
                if (!string.IsNullOrWhiteSpace(passWord))
                {
                    zipOutput.Password = passWord;
                }

                zipOutput.SetLevel(9);

                //将文件抛入 ，进行压缩
                foreach (string file in fileList)
                {
                    ZipEntry entry = new ZipEntry(file.Replace(pathLength, string.Empty));
                    zipOutput.PutNextEntry(entry);
                    using (FileStream fileStream = File.OpenRead(file))
                    {
                        StreamUtils.Copy(fileStream, zipOutput, buffer);

                    }
                }
            }

            GC.Collect();
        }


        #region 私有方法


        /// <summary>
        /// Shared across calls: GetAllDirectories appends to these lists and ZipFileFromDirectory
        /// clears them, so they hold data only during one such call.
        /// </summary>
        static List<string> sfiles = new List<string>();
        static List<string> paths = new List<string>();

        /// <summary>
        /// 递归获取所有文件夹目录
        /// </summary>
        /// <param name="rootPath"></param>
        private static void GetAllDirectories(string rootPath)
        {
            // Subdirectories are visited before the files of this level, so deeper files are
            // listed first.
            string[] allDir = Directory.GetDirectories(rootPath);
            foreach (var dir in allDir)
            {
                GetAllDirectories(dir);
            }

            //获取rootPath的文件
            var files = Directory.GetFiles(rootPath);
            foreach (var file in files)
            {
                sfiles.Add(file);
            }

            // Both counts at zero means an empty directory, rootPath included, and only such
            // directories go into paths.
            if (allDir.Length == files.Length && files.Length == 0)
            {
                paths.Add(rootPath);
            }
        }
        #endregion

        /// <summary>
        /// 解压Zip文件
        /// </summary>
        /// <param name="zipfilepath">解压文件路径</param>
        /// <param name="unzippath">解压路径</param>
        /// <param name="password">传递的文件密码,为null则表示文件不加密</param>
        /// <returns>解压出来的文件集合</returns>
        public static List<string> UnZip(string zipfilepath, string unzippath, string password = "")
        {
            List<string> selectfile = new List<string>();
            // A trailing backslash is needed because entry names are appended by plain
            // concatenation, e.g. D:\out plus a.txt must become D:\out\a.txt.
            if (!unzippath.EndsWith("\\") && !unzippath.EndsWith(":\\"))
            {
                unzippath += "\\";
            }

            using (var ZipStream = new ZipInputStream(File.OpenRead(zipfilepath)))
            {
                ZipStream.Password = password;

                ZipEntry theEntry;
                string basePath = System.IO.Path.GetFullPath(unzippath);
                //解压文件到指定的目录
                while ((theEntry = ZipStream.GetNextEntry()) != null)
                {
                    // 只解压位于目标目录内的条目
                    string entryFullPath = System.IO.Path.GetFullPath(unzippath + theEntry.Name);
                    // An entry whose resolved path falls outside the target folder, e.g. ..\x.txt,
                    // is skipped.
                    if (!entryFullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // With the trailing backslash, GetDirectoryName yields the target folder
                    // itself, e.g. D:\out\ gives D:\out, so the target is created once any entry
                    // passes the check.
                    var directorypath = System.IO.Path.GetDirectoryName(unzippath);
                    var filename = System.IO.Path.GetFileName(theEntry.Name);

                    // 创建目录结构

                    if (!string.IsNullOrEmpty(directorypath))
                    {
                        Directory.CreateDirectory(directorypath);
                    }

                    // 创建文件目录
                    if (filename != string.Empty && theEntry.CompressedSize != 0)
                    {
                        // Only entries with a file name and compressed data reach here, so names
                        // ending in a folder separator and entries with CompressedSize 0 are
                        // skipped; the entry's own folder is created first.
                        directorypath = System.IO.Path.GetDirectoryName(unzippath + theEntry.Name);
                        Directory.CreateDirectory(directorypath);
                        selectfile.Add(unzippath + theEntry.Name);

                        using (FileStream streamWriter = File.Create(unzippath + theEntry.Name))
                        {
                            int size = 2048;
                            var data = new byte[2048];
                            while (true)
                            {
                                // Read returns 0 at the end of the current entry, which ends the
                                // copy.
                                size = ZipStream.Read(data, 0, data.Length);
                                if (size <= 0)
                                {
                                    break;
                                }

                                streamWriter.Write(data, 0, size);
                            }
                            streamWriter.Close();
                        }
                    }
                }
                ZipStream.Close();
                System.GC.Collect();
            }


            return selectfile;
        }


        /// <summary> 
        /// 解压缩一个 zip 文件。 
        /// </summary> 
        /// <param name="lpSourceFolder">源zip文件夹</param> 
        /// <param name="lpDestFolder">目标文件夹</param> 
        /// <param name="zipFileName">文件名称</param> 
        public static void Decompress(string lpSourceFolder, string lpDestFolder, string zipFileName)
        {
            // The archive path is lpSourceFolder joined with zipFileName, and FastZip extracts it
            // into lpDestFolder.
            string lpSourceZipFile = System.IO.Path.Combine(lpSourceFolder, zipFileName);
            FastZip fastZip = new FastZip();
            fastZip.ExtractZip(lpSourceZipFile, lpDestFolder, null);
        }

        /// <summary>
        /// Returns the text from the last dot, accepting only .rar or .zip in lower case, e.g.
        /// pack.zip gives .zip; no dot, a dot at index 0, or pack.ZIP all throw.
        /// </summary>
        public string GetZipFileExtention(string fileFullName)
        {
            int index = fileFullName.LastIndexOf(@".");
            if (index <= 0)
                throw new Exception(@"源包文件不是压缩文件");
            string ext = fileFullName.Substring(index);
            if (ext == @".rar" || ext == @".zip")
                return ext;
            throw new Exception(@"源包文件不是压缩文件");
        }
    }
}
