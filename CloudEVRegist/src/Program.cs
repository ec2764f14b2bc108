/*
 * Registers and checks a time-limited licence bound to the serial number of the disk Windows runs
 * from, stored in regist.ini in the working directory. Main takes a one-letter command: "B" writes
 * a registration, "R" prints the stored regdate, and "C" verifies the record and prints a signed
 * reply. Registration and checking rebuild the same salted MD5 string from the regdate and the
 * disk serial, so the ini written by B only validates on the same machine. Timestamps are seconds
 * counted from 1970-01-01 08:00 local time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.InteropServices;

namespace CloudEVRegist
{
    class Program
    {
        /// <summary>
        /// Salt placed before, between and after the inputs of every hash: the activation code, the
        /// ini record hash and the reply of the C command.
        /// </summary>
        static String pass="YOUR_SECRET_SALT";
        [DllImport("kernel32")]


        private static extern long WritePrivateProfileString(string section, string key,string val, string filePath);

        [DllImport("kernel32")]


        private static extern int GetPrivateProfileString(string section, string key,string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Prints "start" before anything else, so callers must skip that first output line; too
        /// few arguments or an unknown command exit with no further output.
        /// </summary>
        static void Main(string[] args)
        {
            Console.WriteLine("start");
            String PHPValue;
            String PHPValue2;
            String readregs;
            if (args.Length < 1) return;
            switch (args[0])
            {
                case "B":
                    if (args.Length < 3) return;
                    // The activation code in args[2] must equal MD5(salt + date + salt); otherwise
                    // nothing is written and nothing more is printed.
                    PHPValue = pass + args[1] + pass;
                    PHPValue2 = Md5Hash(PHPValue);
                    if (args[2] != PHPValue2) return;
                    if (IniPHPValue(@".\regist.ini", args[1])) Console.WriteLine("OK");
                    else Console.WriteLine("err");
                    break;
                case "R":
                    readregs = readRegInfo(@".\regist.ini");
                    Console.WriteLine(readregs);
                    break;
                case "C":
                    if (args.Length < 2) return;
                    readregs = checkRegInfo(@".\regist.ini", args[1]);
                    Console.WriteLine(readregs);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Returns the digest as 32 lowercase hex characters, two per byte, so it compares directly
        /// with stored or passed-in hash strings.
        /// </summary>
        static string Md5Hash(string input)
        {
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();

            byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input));
            StringBuilder sBuilder = new StringBuilder();


            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }
        /// <summary>
        /// Writes deviceid, regdate, vdate and hash under [zreg]; it returns false only when no
        /// disk serial is found, and the results of the ini writes are not checked.
        /// </summary>
        private static Boolean IniPHPValue(string path,string Date)
        {
            String section = "zreg";
            String deviceid = getDeviceID();
            if (deviceid == "") return false;
            
            // Seconds since 1970-01-01 08:00 local time, which equals Unix time on a UTC+8 clock;
            // checkRegInfo uses the same formula.
            TimeSpan ts = DateTime.Now - new DateTime(1970, 01, 01, 08, 0, 0, 0);
            long vdate = Convert.ToInt64(ts.Ticks / TimeSpan.TicksPerSecond);
            string fullstr = pass+Date+deviceid+pass+Date+deviceid+pass;
            string Md5Hash2 = Md5Hash(fullstr);
            long retval = WritePrivateProfileString(section, "deviceid", deviceid, path);
            retval = WritePrivateProfileString(section, "regdate", Date, path);
            retval = WritePrivateProfileString(section, "vdate", vdate.ToString(), path);
            retval = WritePrivateProfileString(section, "hash", Md5Hash2, path);
            return true;
            
        }

        /// <summary>
        /// Returns "err" on a missing file, missing key, hash mismatch, non-numeric dates or an
        /// expired window, otherwise "yes#" followed by a hash of arg.
        /// </summary>
        private static String checkRegInfo(string path,string arg)
        {
            if (!File.Exists(path)) return "err";

            string deviceid = getDeviceID();
            if (deviceid == "") return "err";
            StringBuilder temp = new StringBuilder(500);

            // The call returns the number of characters copied, so 0 means the key is absent or
            // empty; values longer than the 500-character buffer are cut short.
            int value = GetPrivateProfileString("zreg", "regdate", "", temp, 500, path);
            if (value == 0) return "err";
            string regdate = temp.ToString();

            value = GetPrivateProfileString("zreg", "vdate", "", temp, 500, path);
            if (value == 0) return "err";
            string vdate = temp.ToString();

            value = GetPrivateProfileString("zreg", "hash", "", temp, 500, path);
            if (value == 0) return "err";
            string hashval = temp.ToString();

            // Uses this machine's disk serial, not the stored deviceid, so an ini copied from
            // another machine fails the comparison.
            string fullstr = pass + regdate + deviceid + pass + regdate + deviceid + pass;

            string Md5Hash = Program.Md5Hash(fullstr);

            if (Md5Hash==hashval)
            {
                try
                {
                    long j1 = Convert.ToInt64(regdate);
                    long j2 = Convert.ToInt64(vdate);

                    TimeSpan ts = DateTime.Now - new DateTime(1970, 01, 01, 08, 0, 0, 0);
                    long current = Convert.ToInt64(ts.Ticks / TimeSpan.TicksPerSecond);

                        // Valid from 60 seconds before the registration time up to the regdate
                        // deadline: with vdate 500 and regdate 1000, current must be 440 to 999.
                        if ((current < j1) && (current >=(j2-60)))
                        {
                            // The reply hashes the caller's arg with the salt, so a caller holding
                            // the salt can check the answer.
                            String my_result_1 = Program.pass + arg + Program.pass + arg + Program.pass;
                            String my_md5_1 = Program.Md5Hash(my_result_1);
                            return "yes#" + my_md5_1;
                        }
                        else
                        {
                            return "err";
                        }
                }
                catch
                {
                    return "err";
                }
            }
            else
            {
                return "err";
            }
            
        }
        /// <summary>
        /// Returns "err" only when the file is missing and an empty string when regdate is unset.
        /// </summary>
        private static string readRegInfo(string path)
        {
            if (!File.Exists(path)) return "err";

            string deviceid = getDeviceID();
            StringBuilder temp = new StringBuilder(500);

            int value = GetPrivateProfileString("zreg", "regdate", "", temp, 500, path);
            if (value == 0) return "";
            string regdate = temp.ToString();
            return regdate;
        }
        private static String getDeviceID()
        {
            

            string deviceID = null;

            deviceID = GetSystemDiskNo();
            return deviceID;
            
        }

        /// <summary>
        /// get disk number
        /// </summary>
        /// Windows Management Instrumentation        
        public static string GetSystemDiskNo()
        {
            // Maps each physical media tag to its trimmed serial number; a null serial becomes
            // empty, which callers treat as no device.
            ManagementClass cimobject2 = new ManagementClass("Win32_PhysicalMedia");
            ManagementObjectCollection moc = cimobject2.GetInstances();

            Dictionary<string, string> info = new Dictionary<string, string>();
            foreach (var item in moc)
            {
                var mo = (ManagementObject)item;
                var tag = mo.Properties["Tag"].Value.ToString().ToLower().Trim();
                var serNum = ((string)mo.Properties["SerialNumber"].Value) ?? string.Empty;
                serNum = serNum.Trim();
                info.Add(tag, serNum);
            }

            cimobject2 = new ManagementClass("Win32_OperatingSystem");
            moc = cimobject2.GetInstances();
            var currentSysRunDisk = string.Empty;
            foreach (var item in moc)
            {
                var mo = (ManagementObject)item;
                // The OS Name ends with a device path such as \Device\Harddisk0\Partition2, from
                // which "harddisk0" is taken.
                currentSysRunDisk = Regex.Match(mo.Properties["Name"].Value.ToString().ToLower(), @"harddisk\d+").Value;
            }

            // The disk number selects tags containing physicaldrive plus that number; if no number
            // was found, the pattern is just physicaldrive and the first entry is returned.
            var sysDisks = info.Where(x => Regex.IsMatch(x.Key, "physicaldrive" + Regex.Match(currentSysRunDisk, @"\d+$").Value));
            if (sysDisks.Any())
                return sysDisks.ElementAt(0).Value;
            else
                return "";

        }

       
    }
}
