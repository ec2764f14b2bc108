/*
 * A command-line client that sends one command to an HTTP station and prints the reply. Main first
 * reads the station host from station.txt with ipFileRead. If that gives nothing, it probes each
 * local IPv4 address for the unregist.html page with RemoteFileExists and saves the first address
 * that answers with ipWrite. It then builds the URL from the arguments, checks again that the
 * station answers, POSTs the data through Request and prints the response body. station.txt is the
 * only state kept between runs.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace CloudEVCmd
{
    internal class Program
    {

        private static void Main(string[] args)
        {
            //先读取IP地址
            string station;
            // ipFileRead returns "" both when the file is missing and when it is empty, so either
            // case leads to the local search.
            station = ipFileRead();
            if (station == "")
            {
                //如果没有IP地址,就查找局域网内的
                //先取得本机内部的ip集合
                string hostName = Dns.GetHostName();//本机名
                System.Net.IPHostEntry ipEntry = Dns.GetHostEntry(hostName);
                List<string> ipcoll = new List<string>();
                foreach (System.Net.IPAddress address in ipEntry.AddressList)
                {
                    //IPV4的地址
                    string iv4 = address.ToString();
                    // IsIP keeps only dotted IPv4 strings, so IPv6 entries in the host's address
                    // list fail the pattern and are never probed.
                    if (IsIP(iv4))
                    {
                        ipcoll.Add(iv4);
                    }
                }
                //然后依次检测每个ip上是否有站点页面
                foreach (string btip in ipcoll.ToArray())
                {
                    // Each probe has a 3000 ms timeout, so a search over several addresses with no
                    // station can take a few seconds per address.
                    bool bres = RemoteFileExists("http://" + btip + "/xb/pp/unregist.html");
                    if (bres)
                    {
                        // Saving the first address that answers lets later runs skip the search.
                        ipWrite(btip);
                        station = btip;
                        break;
                    }
                }
            }
            if(station=="")
            {
                // This is printed when neither the file nor the search found a station.
                System.Console.WriteLine("errfile");
                return;
            }
            int len = args.Length;
            string command = "";
            string url = "";
            string data = "";

            switch (len)
            {
                case 0:
                    return;
                case 1:
                    {
                        command = args[0];
                        //查看url
                        url = "http://" + station + "/xb/php";
                        break;
                    }
                case 2:
                    {
                        //查看url和参数
                        url = "http://" + station + args[1];
                        command = args[0];
                        break;
                    }
                case 3:
                    {
                        //查看url和参数
                        url = "http://" + station + args[1];
                        command = args[0];
                        data = args[2];
                        break;
                    }
                // More than three arguments are not understood, so nothing is sent either.
                default:
                    return;
            }
            // The station is checked again even when it was just found by the search.
            bool res = RemoteFileExists("http://" + station + "/xb/pp/unregist.html");
            if (res)
            {
                string resultoper = Request(data, url + "/" + command, "POST");
                System.Console.WriteLine(resultoper);
            }
            else
            {
                // Blanking the file makes the next run search the network again, and nothing is
                // printed this time.
                ipWrite("");
            }
        }


        private static string Request(string data, string url, string meth)
        {
            // The text body is encoded as UTF-8, so empty data gives a zero-length body.
            return Request(Encoding.GetEncoding("UTF-8").GetBytes(data), url, meth);
        }


        /// <summary>
        /// Sends the form-encoded body, then reads the whole reply as UTF-8. Exceptions are not
        /// caught here, so a failing POST leaves Main with the exception.
        /// </summary>
        private static string Request(byte[] data, string url, string Meth)
        {
            string result = string.Empty;
            var webReq = WebRequest.Create(url) as HttpWebRequest;
            //表单多样,使用Web服务器控件时Post会使用Urlencoded作为编码类型
            webReq.ContentType = "application/x-www-form-urlencoded";
            webReq.Method = Meth;
            webReq.ContentLength = data.Length;
            System.IO.Stream stream = webReq.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();
            var rep = webReq.GetResponse() as HttpWebResponse;
            System.IO.Stream backdata = rep.GetResponseStream();
            using (var reader = new System.IO.StreamReader(backdata, Encoding.GetEncoding("UTF-8")))
            {
                result = reader.ReadToEnd();
            }
            backdata.Close();
            return result;
        }

        /// <summary>
        /// 判断网络上的文件是否存在
        /// </summary>
        /// <param name="fileUrl">网络地址</param>
        /// <returns></returns>
        private static bool RemoteFileExists(string fileUrl)
        {
            bool result = false;//下载结果
            WebResponse response = null;
            try
            {
                WebRequest wr = WebRequest.Create(fileUrl);
                wr.Timeout = 3000;
                response = wr.GetResponse();

                // Any response that comes back without an exception counts as present. Error
                // statuses raise a WebException from GetResponse and end in the catch.
                result = response != null;
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
            return result;
        }


        /// <summary>
        /// 是否是IP地址
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool IsIP(string ip)
        {
            // Each of the four octets must be 0 to 255. Shorter forms such as "01" or "1" are also
            // accepted.
            return Regex.IsMatch(ip, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");
        }


        //写IP文件
        private static int ipWrite(string IP)
        {
            // The path is relative to the working directory, and FileMode.Create empties any
            // existing file before the write.
            string filenames = ".\\station.txt";
            FileStream fs = new FileStream(filenames, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
            sw.WriteLine(IP);
            sw.Close();
            fs.Close();
            return 1;
        }

        //读IP文件
        private static string ipFileRead()
        {
            try
            {
                // Only the first line is used, because the loop breaks after one ReadLine.
                StreamReader reader = new StreamReader(".\\station.txt", Encoding.Default);
                string message = "";
                while (!reader.EndOfStream)
                {
                    message += reader.ReadLine();
                    break;
                }
                reader.Close();
                return message;
            }
            catch
            {
                return "";
            }
        }
    }

}
