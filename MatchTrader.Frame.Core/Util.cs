/*
 * Static helpers that need no instance: regex checks for phone numbers and digit strings, and
 * joining a dictionary into key=value pairs. Also Unix-time conversion against a local-time epoch,
 * in-place key sorting of a dictionary, lowercase MD5 hex, and random digit strings. Further,
 * joining validation errors into one message and building a path under the user's application-data
 * folder. The only shared state is the static random generator, which MakeRnd reaches through
 * NextRandom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO;
using MatchServer.Model;

namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// 工具类
    /// </summary>
    public class Util
    {
        /// <summary>
        /// A single cryptographic generator serves every MakeRnd call. NextRandom fills a new
        /// 4-byte buffer from it on each draw.
        /// </summary>
        static RandomNumberGenerator rng = RandomNumberGenerator.Create();
        /// <summary>
        /// 检查是否为手机
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        public static bool IsPhone(string phone)
        {
            // Matches 1 followed by exactly ten digits: "12345678901" passes, and the
            // ten-character "2345678901" fails.
            return Regex.IsMatch(phone, @"^1\d{10}$");
        }
        /// <summary>
        /// 检查是否为普通电话
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        public static bool IsCommonPhone(string phone)
        {
            // Accepts three forms. First, 0 plus two or three digits, a hyphen and seven or eight
            // digits, as in "010-1234567". Second, 1, then one of 3, 5, 8, 4 or 7, then nine
            // digits. Third, "400-" followed by three digits, a hyphen and four digits.
            return Regex.IsMatch(phone, @"^((0\d{2,3}-\d{7,8})|(1[35847]\d{9})|(400-\d{3}-\d{4}))$");
        }
        /// <summary>
        /// 检查是否为纯数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsPureNumber(string str)
        {
            // The byte-count check rejects any digit character that Encoding.Default stores in
            // more than one byte. "123" passes with 3 characters and 3 bytes, and an empty string
            // fails the regex.
            return Regex.IsMatch(str, @"^\d+$") && str.Length == Encoding.Default.GetByteCount(str);
        }
        /// <summary>
        /// 将字典转为url
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string DictionaryToUrl(Dictionary<string, string> data)
        {
            // Keys and values are appended as they are, in the dictionary's enumeration order:
            // {a:1, b:2} gives "a=1&b=2".
            StringBuilder sb = new StringBuilder();
            Dictionary<string, string>.KeyCollection keys = data.Keys;
            foreach (string key in keys)
            {
                sb.Append(key);
                sb.Append("=");
                sb.Append(data[key]);
                sb.Append("&");
            }

            // Removes the trailing "&". An empty dictionary gives an empty string.
            if (sb.Length > 0)
            {
                sb = sb.Remove(sb.Length - 1, 1);
            }
            return sb.ToString();
        }
        /// <summary>
        /// 转换为unix时间戳
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static int ToUnixTimp(DateTime dt)
        {
            // The epoch is 1970-01-01 converted to local time, so dt is treated as a local time.
            // Convert.ToInt32 rounds the seconds to the nearest whole number and throws
            // OverflowException beyond the Int32 range.
            TimeSpan span = dt - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return Convert.ToInt32(span.TotalSeconds);
        }
        /// <summary>
        /// 将Unix时间戳换为 Datetime
        /// </summary>
        /// <param name="unixTime"></param>
        /// <returns></returns>
        public static DateTime UnixToTime(int unixTime)
        {
            // The inverse of ToUnixTimp. It adds the seconds to the same local-time epoch, so 0
            // gives that local epoch.
            return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(unixTime);
        }
        /// <summary>
        /// 字典排序
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static Dictionary<string, string> SortDictionary(Dictionary<string, string> dic)
        {
            // Copies the pairs out, sorts them by key with string.CompareTo, and then rebuilds the
            // same dictionary. The caller's instance is changed in place and returned.
            List<KeyValuePair<string, string>> temp = new List<KeyValuePair<string, string>>(dic);
            temp.Sort(delegate(KeyValuePair<string, string> s1, KeyValuePair<string, string> s2)
            {
                return s1.Key.CompareTo(s2.Key);
            }
            );
            // Clearing before re-adding avoids duplicate-key exceptions from Add. Every key is
            // unique in the copied list.
            dic.Clear();

            foreach (KeyValuePair<string, string> item in temp)
            {
                dic.Add(item.Key, item.Value);
            }
            return dic;
        }
        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string MD5(string str)
        {
            // The input is trimmed first, so " abc" and "abc" hash alike. A null str throws at
            // Trim.
            byte[] bytes = Encoding.UTF8.GetBytes(str.Trim());

            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] md5Bytes = md5.ComputeHash(bytes);
            // BitConverter gives "AB-CD-..."; removing hyphens and lowercasing yields 32 lowercase
            // hex characters.
            return BitConverter.ToString(md5Bytes).Replace("-", "").ToLower();
        }
        /// <summary>
        /// 产生随机数
        /// </summary>
        /// <param name="times"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static string MakeRnd(int times, int min, int max)
        {
            // Concatenates times draws from [min, max). Each draw can be several digits long, so
            // with min 0 and max 100 the length can exceed times. With min 0 and max 10 and times
            // 6 the result has exactly 6 digits.
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < times; i++)
            {
                int rnd = NextRandom(min, max);
                result.Append(rnd);
            }
            return result.ToString();
        }
        /// <summary>
        /// 产生[min, max)区间内的安全随机数
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        static int NextRandom(int min, int max)
        {
            // Throws when min > max. min == max falls through to return min.
            if (min > max)
            {
                throw new ArgumentOutOfRangeException("min");
            }
            // Computed as long so that extreme bounds such as Int32.MinValue and Int32.MaxValue do
            // not overflow.
            long range = (long)max - min;
            // A range of 0 or 1 leaves only min as a possible result, so no bytes are drawn.
            if (range <= 1)
            {
                return min;
            }
            // bound is the largest multiple of range not above 2^32. For range 10, 2^32 mod 10 is
            // 6, so bound is 4294967290. The six highest values get rejected so that every
            // remainder is equally likely.
            ulong bound = (1UL << 32) - ((1UL << 32) % (ulong)range);
            byte[] buffer = new byte[4];
            uint value;
            do
            {
                // Draws again until the value falls below bound; the expected number of draws
                // stays under two.
                rng.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            }
            while ((ulong)value >= bound);
            // value % range lies in [0, range). Adding min gives a result in [min, max), and the
            // long arithmetic keeps the sum within Int32.
            return (int)(min + (long)(value % (ulong)range));
        }
        /// <summary>
        /// 将错误列表转为字符串
        /// </summary>
        /// <param name="errorDict"></param>
        /// <param name="keyNameDict"></param>
        /// <param name="keyControlDict"></param>
        /// <returns></returns>
        public static string ErrorMsgToString(Dictionary<string, string> errorDict, Dictionary<string, string> keyNameDict, Dictionary<string, Control> keyControlDict)
        {
            // Every key in errorDict must also be in keyNameDict and keyControlDict, or the
            // indexers throw KeyNotFoundException.
            StringBuilder res = new StringBuilder();

            Dictionary<string, string>.KeyCollection keys = errorDict.Keys;
            foreach (string key in keys)
            {
                res.Append(keyNameDict[key]);
                res.Append(errorDict[key]);
                res.Append("\r\n");

                // Focus is called for each key in turn, so the control of the last key enumerated
                // keeps focus.
                keyControlDict[key].Focus();
            }
            return res.ToString();
        }
        /// <summary>
        /// 将错误列表转为字符串
        /// </summary>
        /// <param name="errorDict"></param>
        /// <param name="keyNameDict"></param>
        /// <returns></returns>
        public static string ErrorMsgToString(Dictionary<string, string> errorDict, Dictionary<string, string> keyNameDict)
        {
            // Same joining as the overload above but with no focus change. Each line is the field
            // name, then its message, then CRLF.
            StringBuilder res = new StringBuilder();

            Dictionary<string, string>.KeyCollection keys = errorDict.Keys;
            foreach (string key in keys)
            {
                res.Append(keyNameDict[key]);
                res.Append(errorDict[key]);
                res.Append("\r\n");
            }
            return res.ToString();
        }
        /// <summary>
        /// 获取用户应用存储路径
        /// </summary>
        /// <returns></returns>
        public static string GetUserApplicationPath(string fileNameWithDir)
        {
            // Joins the roaming application-data folder with the relative path, so "Sub\file.dat"
            // becomes that folder's "Sub\file.dat".
            string result = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + fileNameWithDir;
            // Creates only the directory part of the path, including missing parents; the file
            // itself is left for the caller to create.
            if (!Directory.Exists(Path.GetDirectoryName(result)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(result));
            }
            return result;
        }
    }
}
