/*
 * Puts files into Upyun storage through one shared static UpYun client and returns the stored
 * location as serverDomain followed by the remote path. Each upload reads the whole source into a
 * byte array, sets that array's MD5 on the client, then calls a write method. Unless replaceExist
 * is true, the checking overloads ask the client whether the path exists and return its location
 * without uploading. Helpers also compute a local file's MD5, re-encode an image as JPEG at a
 * chosen quality and delete a remote file.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace PeltaLin.SelfHelpModeUtils
{
    public class FolderItem
    {
        public string filename;
        public string filetype;
        public int size;
        public int number;

        public FolderItem(string filename, string filetype, int size, int number)
        {
            this.filename = filename;
            this.filetype = filetype;
            this.size = size;
            this.number = number;
        }
    }
    public class UpyunUtils
    {
        /// <summary>
        /// Shared by every method here, including calls from thread-pool work items, so each MD5
        /// set before a write lives on this one instance.
        /// </summary>
        private static UpYun upyun = new UpYun();
        private static string serverDomain = "v0.api.upyun.com";

        private static string DownloadFileByUrl(string url, bool replaceExist, string path)
        {
            try
            {
                var client = WebRequest.Create(url).GetResponse() as HttpWebResponse;

                using (Stream stream = client.GetResponseStream())
                {
                    if (UploadPicToUpyun((int)client.ContentLength, stream, path))
                    {
                        return serverDomain + path;
                    }

                }
                
            }
            catch (Exception ex)
            {
                return url;
            }
            return url;
        }

        private static bool UploadPicToUpyun(int streamLength, Stream stream, string name)
        {
            BinaryReader br = new BinaryReader(stream);
            // ReadBytes returns fewer than streamLength bytes if the stream ends early, and that
            // shorter array is what gets hashed and written.
            byte[] file = br.ReadBytes(streamLength);
            //md5 of whole file
            upyun.setContentMD5(UpYun.md5_byte(file));
            if (upyun.writeFile(name, file, false))
            {
                return true;
            }
            return false;
        }

        public static string UploadFile(string imgUrl, string name, string path, bool replaceExist = false)
        {
            if (String.IsNullOrEmpty(imgUrl))
            {
                return string.Empty;
            }

            // Plain concatenation with no separator added: path "/img/" and name "a.jpg" give
            // "/img/a.jpg", while "/img" would give "/imga.jpg".
            var fName = path + name;

            return UploadFile(imgUrl, replaceExist, fName);


        }

        /// <summary>
        /// Here url is a local file path opened with FileStream. If the file is missing or
        /// unreadable, or the stream upload throws, the empty catch swallows it and the caller gets
        /// url back instead of a host-prefixed path.
        /// </summary>
        private static string UploadFile( string url, bool replaceExist, string path)
        {
            if (!replaceExist && upyun.IsFileExist(path))
            {
                return serverDomain + path;
            }

            try
            {
                using (FileStream fs = new FileStream(url, FileMode.Open, FileAccess.Read))
                {
                    return UploadFile(fs, replaceExist, path);
                }
            }
            catch
            { 
            }
            return url;
            

        }

        /// <summary>
        /// 返回域名下面的文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="replaceExist"></param>
        /// <param name="path"></param>
        public static string UploadFile(System.IO.Stream file, bool replaceExist, string path)
        {
            if (!replaceExist && upyun.IsFileExist(path))
            {
                return serverDomain + path;
            }
            BinaryReader br = new BinaryReader(file);
            // Rewinds first so a stream that was just written, such as an encoded MemoryStream, is
            // read from its start. This needs a seekable stream whose Length fits in an int.
            br.BaseStream.Seek(0, SeekOrigin.Begin);
            Byte[] bytes = br.ReadBytes((int)file.Length);

            //md5 of whole file
            upyun.setContentMD5(UpYun.md5_byte(bytes));

            // Unlike the path-based overloads, a failed write throws here rather than returning
            // the input.
            if (upyun.writeFile(path, bytes, true))
            {
                return serverDomain + path;
            }
            else
            {
                throw new Exception("上传文件到Upyun时出错");
            }
        }

        /// <summary>
        /// Uploads a local file and passes the caller's authorization and date to
        /// writeFileWithAuthorization; there is no existence check, and a failed write throws.
        /// </summary>
        public static string UploadFile(string imgUrl, string path, string authorization, string date, bool replaceExist = false)
        {
            if (String.IsNullOrEmpty(imgUrl))
            {
                return string.Empty;
            }

            using (FileStream fs = new FileStream(imgUrl, FileMode.Open, FileAccess.Read))
            {
                BinaryReader br = new BinaryReader(fs);
                br.BaseStream.Seek(0, SeekOrigin.Begin);
                Byte[] filesBytes = br.ReadBytes((int)fs.Length);

                upyun.setContentMD5(UpYun.md5_byte(filesBytes));

                if (upyun.writeFileWithAuthorization(path, filesBytes, true, authorization, date))
                {
                    return serverDomain + path;
                }
                else
                {
                    throw new Exception("上传文件到Upyun时出错");
                }
            }
        }

        /// <summary>
        /// Returns an empty string for a null, empty or missing path; otherwise it returns
        /// UpYun.md5_byte of the whole file, the same digest the uploads send.
        /// </summary>
        public static string GetFileMD5(string path)
        {
            var strFileMD5 = "";
            if (String.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return strFileMD5;
            }
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                BinaryReader br = new BinaryReader(fs);
                br.BaseStream.Seek(0, SeekOrigin.Begin);
                Byte[] filesBytes = br.ReadBytes((int)fs.Length);

                strFileMD5 = UpYun.md5_byte(filesBytes);
            }
            return strFileMD5;
        }
     

        

        /// <summary>
        /// Re-encodes sFile to outPath, using flag as the JPEG quality level (for example 75). It
        /// uses the first encoder whose FormatDescription is "JPEG" and falls back to the source
        /// format without the quality setting. Save errors return false, but a failure in
        /// Image.FromFile happens before the try and propagates.
        /// </summary>
        public static bool GetPicThumbnail(string sFile, string outPath, int flag)
        {
            System.Drawing.Image iSource = System.Drawing.Image.FromFile(sFile);
            ImageFormat tFormat = iSource.RawFormat;

            EncoderParameters ep = new EncoderParameters();
            long[] qy = new long[1];
            qy[0] = flag;
            EncoderParameter eParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
            ep.Param[0] = eParam;

            try
            {
                ImageCodecInfo[] arrayICI = ImageCodecInfo.GetImageEncoders();
                ImageCodecInfo jpegICIinfo = null;
                for (int x = 0; x < arrayICI.Length; x++)
                {
                    if (arrayICI[x].FormatDescription.Equals("JPEG"))
                    {
                        jpegICIinfo = arrayICI[x];
                        break;
                    }
                }
                if (jpegICIinfo != null)
                {
                    iSource.Save(outPath, jpegICIinfo, ep);
                }
                else
                {
                    iSource.Save(outPath, tFormat);
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                iSource.Dispose();
                iSource.Dispose();
            }
        }

        /// <summary>
        ///  删除upyun图片
        /// </summary>
        public static bool DeleteFile(string path)
        {
            if(upyun.deleteFile(path))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
