/*
 * Encodes strings to Base64, first gzip-compressing their ASCII bytes when a configuration flag
 * asks for it, and reverses the process by checking the bytes for a gzip header rather than
 * reading the flag. Compression and stream creation do not throw on failure; they pass the
 * exception to a shared HttpHelper, which logs it on a background task. The class is registered as
 * the Xamarin.Forms dependency for the common utility interface and also exposes a lazily created
 * static instance.
 */
using BribeRia.HelperClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using System.IO.Compression;
using System.Threading;

[assembly: Xamarin.Forms.Dependency(typeof(BribeRia.Droid.CommonUtilityService))]

namespace BribeRia.Droid
{
   public class CommonUtilityService :Interfaces.ICommonUtilityService
    {

        /// <summary>
        /// Shared by the static methods below, which only use it to log exceptions.
        /// </summary>
        static HttpHelper helper = new HttpHelper();

        private static CommonUtilityService instance = null;
        /// <summary>
        /// Created on first access and kept for the process; it is a different object from any
        /// instance that DependencyService creates through the assembly attribute.
        /// </summary>
        public static CommonUtilityService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CommonUtilityService();
                }
                return instance;
            }
        }
        public string CheckandCompress(string inputString)
        {
            string result = "";

            // The flag only affects encoding. CheckandDecompress detects compression from the
            // bytes themselves, so it decodes output produced under either setting.
            if (ConfigurationClass.ConfigurationHelper.Is_GZIP_Required)
            {
                // For example, "hi" becomes the bytes 104,105, and the gzip output starts with
                // 31,139 before it is Base64-encoded.
                result =Convert.ToBase64String(Compress(System.Text.Encoding.ASCII.GetBytes(inputString)));
            }
            else
            {
                result = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(inputString));

            }
            return result;
        }

        private static byte[] Compress(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                // The GZipStream must be disposed before output.ToArray so that its trailer is
                // written into output; that is why ToArray comes after this inner using block.
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    try
                    {
                        gzip.Write(data, 0, data.Length);
                    }
                    catch (Exception ex)
                    {
                        // The exception is not rethrown, so the caller still receives whatever
                        // bytes output holds at this point.
                        Task.Run(() => { helper.ExceptionLogService(ex); });
                    }
                }

                return output.ToArray();
            }
        }


        /// <summary>
        /// Returns a MemoryStream rewound to 0 that holds the UTF-8 bytes of s without a byte-order
        /// mark; the caller owns it and must dispose it.
        /// </summary>
        public static Stream GenerateStreamFromString(string s)
        {
            MemoryStream stream = new MemoryStream();
            // leaveOpen: closing the writer leaves the stream open for the reader.
            StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true);
            try
            {
                writer.Write(s);
            }
            catch (Exception ex)
            {
                Task.Run(() => { helper.ExceptionLogService(ex); });
            }
            finally
            {
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }

                // Rewinding lets a reader start at the first byte instead of at the end where the
                // writer stopped.
                stream.Position = 0;
            }
            return stream;
        }

        public string CheckandDecompress(string inputString)
        {
            byte[] bytes = Convert.FromBase64String(inputString);
            // The choice is made from the decoded bytes, not from Is_GZIP_Required.
            if (IsGZIPStream(bytes))
            {
                return System.Text.Encoding.ASCII.GetString(Decompress(bytes));
            }
            else
            {
                return System.Text.Encoding.ASCII.GetString(bytes);
            }
        }

        /// <summary>
        /// Inflates the whole payload into memory and returns it as a single array.
        /// </summary>
        static byte[] Decompress(byte[] data)
        {
            using (var compressedStream = new MemoryStream(data))
            using (var resultStream = new MemoryStream())
            {
                using (var gzipstream = new GZipStream(compressedStream, CompressionMode.Decompress))
                {
                    gzipstream.CopyTo(resultStream);
                }

                return resultStream.ToArray();
            }
        }

        public static bool IsGZIPStream(byte[] bytes)
        {
            // 31 and 139 are the two gzip magic bytes. The length test prevents an index error on
            // 0 or 1 bytes, so an empty input is treated as uncompressed and decodes to "".
            return bytes.Length >= 2 && bytes[0] == 31 && bytes[1] == 139;
        }

    public bool IsRunningOnMainThread()
        {
            int iThreadId = Thread.CurrentThread.ManagedThreadId;
            string name = Thread.CurrentThread.Name;
            bool bIsBackGround = Thread.CurrentThread.IsBackground;
            bool bIsAlive = Thread.CurrentThread.IsAlive;

            return true;
        }
    }
}
