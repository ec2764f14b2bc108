using System;
using System.Net;     //for HttpWebRequest
using System.IO;      //for StreamReader
using System.Text;    //for Encoding
using System.Collections.Specialized; //for NameValueCollection
using System.Text.RegularExpressions;
using System.Security.Cryptography;

using System.Net.NetworkInformation;
using System.Management;

using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Linq; //for use group by to remove redundancy
using System.Net.Sockets;


namespace CloudEVCmdPlus
{
    class Program
    {
        
        static void Main(string[] args)
        {
            string DefaultIP = "127.0.0.1";
            string port = "8068";

            // The path is relative to the working directory, not to the executable's folder.
            string customPort = "..\\port.txt";
            if (File.Exists(customPort))
            {
                // TextFileRead already joins lines without separators, so a file holding
                // "9000\r\n" yields "9000". The Replace and Trim calls then also drop any stray
                // CR, LF or surrounding spaces.
                port = TextFileRead(customPort);
                port = port.Replace("\r", "");
                port = port.Replace("\n", "");
                port = port.Trim();
            }
           
            DefaultIP = DefaultIP + ":" + port;

            int argCount = args.Length;
            string command = "";
            string url = "";
            string jsstr = "";
            switch (argCount)
            {
                case 0:  //no argument
                    return;

                case 1:  //one argument
                    command = args[0];
                    url = "http://" + DefaultIP + "/xb/php";   //xunbao new mode
                    break;

                case 2:  //two argument
                    url = "http://" + DefaultIP + args[1];
                    command = args[0];
                    break;
                
                case 3:  //three argument
                    url = "http://" + DefaultIP + args[1];
                    command = args[0];
                    jsstr = args[2];
                    break;

                default:  //more arguments than understood
                    return;
            }

            //Only used to check if app had communicated with server
            if (RemoteFileExists("http://" + DefaultIP + "/xb/pp/unregist.html"))
            {

                //to modify program's PASSWORD with ID after server communicated
                string id = "1111111111111111";  //testing ID
                // getDeviceID fails when the WMI queries fail or a disk entry has no Tag. It also
                // fails when two disks report the same Tag, because Dictionary.Add throws. Any
                // such failure lands in the catch below.
                try
                {
                    id = getDeviceID();
                }
                catch
                {
                    //maybe old client exists, so check file presence. like testing file
                    string desk = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    // When a particular file exists on the desktop, the fixed ID above is kept.
                    // Otherwise the error message is printed and nothing is posted.
                    if (File.Exists(desk + "\\这是测试安装.txt")) {
                        id = "1111111111111111";  //testing ID
                    }
                    else
                    {
                        System.Console.WriteLine("Signature has expired");
                        return; //loggin failed,exit
                    }
                }
               
                // The ID sits between two copies of the same salt, and the result is 32 lowercase
                // hex characters.
                string password = Md5Hash("SALT_PLACEHOLDER" + id + "SALT_PLACEHOLDER");
                
                // Only the third argument can contain the token. With one or two arguments jsstr
                // is empty, so the body is empty and the POST goes out with ContentLength 0.
                jsstr = jsstr.Replace("DF35A1D7C143A87CA96D8D4A0DD41051", password);
                // Request does not catch anything, so a connection failure or an error status from
                // the server propagates out of Main as an exception.
                string msg = Request(jsstr, url + "/" + command, "POST");
                System.Console.WriteLine(msg);
            }
            else
            {
                //save current ip
                ipWrite("");
            }
       
        }

        #region HttpPost
        private static string Request(string data, string url, string meth)
        {
            // The string body is sent as UTF-8 bytes, and the byte count, not the character count,
            // becomes ContentLength.
            return Request(System.Text.Encoding.GetEncoding("UTF-8").GetBytes(data), url, meth);
        }

        private static string Request(byte[] data, string url, string Meth)
        {
            string str = string.Empty;

            HttpWebRequest myHttpWebRequest = WebRequest.Create(url) as HttpWebRequest;
            myHttpWebRequest.ContentType = "application/x-www-form-urlencoded";
            myHttpWebRequest.Method = Meth;
            // ContentLength has to be set before GetRequestStream is called, and it must equal the
            // number of bytes written next.
            myHttpWebRequest.ContentLength = data.Length;
            Stream newStream = myHttpWebRequest.GetRequestStream();
            newStream.Write(data, 0, data.Length);    //data.length must equel with ContentLength
            newStream.Close();

            // GetResponse throws a WebException for a non-success status, so only a successful
            // reply reaches the reader. The reply is decoded as UTF-8 regardless of its declared
            // charset.
            HttpWebResponse myHttpWebResponse = myHttpWebRequest.GetResponse() as HttpWebResponse;
            Stream myResponseStream = myHttpWebResponse.GetResponseStream();

            using (var myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("UTF-8")))
            {
                str = myStreamReader.ReadToEnd();
            }
            myResponseStream.Close();
            return str;
        }

        /// <summary>
        /// Any response at all within 3 seconds counts as present. A timeout, a refused connection
        /// or an error status makes GetResponse throw, and the catch turns that into false.
        /// </summary>
        static bool RemoteFileExists(string fileUrl)
        {
            bool result = false;
            WebResponse webRes = null;
            try
            {
                WebRequest webReq = System.Net.WebRequest.Create(fileUrl);
                webReq.Timeout = 3000;
                webRes = webReq.GetResponse();
                result = webRes != null;
            }
            catch
            {
                result = false;
            }
            finally
            {
                // The response is closed in every case so the connection is released before Main
                // issues its POST.
                if (webRes != null)
                {
                    webRes.Close();
                }
            }
            return result;
        }

        #endregion

        #region RegularExpress
        /// <summary>
        /// To check whether the input is IP address
        /// </summary>
        public static bool IsIP(string ip)
        {
            return Regex.IsMatch(ip, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");
        }
        #endregion
        
        #region logFile
        /// <summary>
        /// Save current ip to a file
        /// </summary>
        private static int ipWrite(string IP)
        {
            string FileName = ".\\station.txt";

            // FileMode.Create truncates an existing station.txt, so the file ends up holding only
            // this one line. Encoding.UTF8 also writes a byte order mark.
            FileStream fs   = new FileStream(FileName, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);      //或者使用Encoding.Default, 在xp下是GB2312

            sw.WriteLine(IP);
            sw.Close();
            fs.Close(); return 1;
        }

        /// <summary>
        /// The break leaves the loop after the first line, so only line one is returned. A missing
        /// or unreadable file gives "" instead of an exception.
        /// </summary>
        private static string ipFileRead()
        {
            string FileName = ".\\station.txt";
            try
            {
                StreamReader sr = new StreamReader(FileName, Encoding.Default);
                string SLine = "";
                while (!sr.EndOfStream)
                {
                    SLine += sr.ReadLine();
                    break;
                }
                sr.Close();
                return SLine;
            }
            catch
            {
                return "";
            }
            
        }

        #endregion
        
        #region GetUniqueCode

        /// <summary>
        /// 返回设备唯一标识码
        /// </summary>
        private static string getDeviceID()
        {
            // An empty serial, which GetSystemDiskNo returns when no disk matches, still produces
            // a valid ID, because only the salt is then hashed.
            String HDid = null;
            //获取C:盘编号
            HDid = GetSystemDiskNo();

            string time = "DEVICE_SALT_PLACEHOLDER";
            string sha1 = time + HDid + HDid + time;
            // The 32-character hex hash always has the 12 characters at positions 10–21, so
            // Substring cannot fail.
            string uniqueId = Md5Hash(sha1).Substring(10, 12);
            // Twelve hex digits are at most 0xFFFFFFFFFFFF = 281474976710655, which fits in Int64.
            // The decimal ID is therefore 1 to 15 digits long; for example "00000000001f" becomes
            // "31".
            Int64 sun = Convert.ToInt64(uniqueId, 16);  //16进制转化为10进制
            string uniCode = sun.ToString();

            return uniCode;
        }

        #endregion

        #region Windows的API
        /// <summary>
        /// 获取磁盘标志号
        /// </summary>
        public static string GetSystemDiskNo()
        {
            // Win32_PhysicalMedia tags look like \\.\PHYSICALDRIVE0. They are lowercased so the
            // later pattern, also lowercase, can match them.
            ManagementClass cimobject = new ManagementClass("Win32_PhysicalMedia");
            ManagementObjectCollection moc = cimobject.GetInstances();
            Dictionary<string, string> searched_disks = new Dictionary<string, string>();
            foreach (ManagementObject mo in moc)
            {
                string disksn_tag = mo.Properties["Tag"].Value.ToString().ToLower().Trim();
                // A disk with no serial is stored with "", so it can still be chosen and yields an
                // empty serial.
                string disksn_number = mo.Properties["SerialNumber"].Value as string ?? string.Empty;
                disksn_number = disksn_number.Trim();

                searched_disks.Add(disksn_tag, disksn_number);
            }

            ManagementClass os_win32 = new ManagementClass("Win32_OperatingSystem");
            ManagementObjectCollection os_moc = os_win32.GetInstances();

            string currentSysRunDisk = string.Empty;
            foreach (ManagementObject mo in os_moc)
            {
                // The Win32_OperatingSystem Name ends with the boot partition's device path, such
                // as ...|\Device\Harddisk0\Partition1, which gives "harddisk0". With several
                // instances the last one wins, and with no match the value is "".
                currentSysRunDisk = Regex.Match(mo.Properties["Name"].Value.ToString().ToLower(), @"harddisk\d+").Value;
            }

            // The trailing digits of "harddisk0" give "0", so the pattern "physicaldrive0" matches
            // the tag "\\.\physicaldrive0". The pattern is not anchored, so "physicaldrive1" would
            // also match "physicaldrive10", and an empty disk number matches every drive. The
            // first match in dictionary order is taken.
            var WantedSerial = searched_disks.Where(x => Regex.IsMatch(x.Key, @"physicaldrive" + Regex.Match(currentSysRunDisk, @"\d+$").Value));
            if (WantedSerial.Any()) return WantedSerial.ElementAt(0).Value;
            return "";
        }

        #endregion

        /// <summary>
        /// 由16字符串计算MD5
        /// </summary>
        private static string Md5Hash(string input)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // The input is encoded with the system default code page, so non-ASCII input can hash
            // differently on machines with different code pages.
            byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(input));

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, so the 16-byte MD5 always becomes
                // exactly 32 characters.
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }

        #region Read file

        private static string TextFileRead(string Name)
        {
            // This throws if the file is missing; Main only calls it after File.Exists.
            StreamReader sr = new StreamReader(Name, Encoding.Default);
            string SLine = "";
            while (!sr.EndOfStream)
            {
                // Lines are concatenated with no separator, so a two-line file "80" and "90" reads
                // as "8090".
                SLine += sr.ReadLine();
            }
            sr.Close();
            return SLine;
        }

        #endregion

    }
}
