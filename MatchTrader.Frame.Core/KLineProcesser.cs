/*
 * Fetches candlestick records over HTTP, decodes them, keeps per-product and per-period cache
 * files on disk, and rounds Unix times down to the start of a chart period. The Load methods build
 * a query URL from GlobalSingleton.KlineDownLoadSite, download raw bytes with their own WebClient
 * and turn them into KLineModel lists through SplitBuf, returning the raw bytes as well.
 * LoadProduct downloads one data file per period into DataCachPath through Write and then raises
 * DownloadComplate; Read later decodes the newest records from those files. The byte downloads and
 * the cache files share the 24-byte record layout that SplitBuf decodes, and KlineSafeCollection
 * uses GetStandTime to decide which candle a time belongs to.
 */
using MatchServer.Model;
using MatchTrader.Frame.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// K线处理类
    /// </summary>
    public class KLineProcesser
    {
        /// <summary>
        /// Shared settings object; it supplies the download site for every URL and the cache
        /// directory for every file path built here.
        /// </summary>
        private GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();

        /// <summary>
        /// 下载完成回调
        /// </summary>
        public event DownloadComplateHandler DownloadComplate;

        #region 读取数据

        /// <summary>
        /// 取后Num条数据
        /// </summary>
        /// <returns></returns>
        public byte[] LoadByNum(int productId, int type, int num, out List<KLineModel> kList)
        {
            // kList is assigned first so the out parameter holds an empty list even when the
            // download fails; in that case the method returns null, while a successful empty
            // response returns a zero-length array and an empty list.
            kList = new List<KLineModel>();

            string myUrlString =
                string.Format(@"{0}/DataLoader/LoadByNum?productId={1}&type={2}&num={3}",
                globalSingleton.KlineDownLoadSite, productId, type, num);

            byte[] myDataBuffer = null;
            // Any exception from DownloadData, not only a timeout, is swallowed and treated as
            // "no data".
            System.Net.WebClient dl = new System.Net.WebClient();
            bool isTimeOut = false;

            try
            {
                myDataBuffer = dl.DownloadData(myUrlString);
            }
            catch
            {
                isTimeOut = true;
            }
            dl.Dispose();

            // The buffer is decoded only after a successful download, and its length is expected
            // to be a whole number of 24-byte records.
            if (!isTimeOut && myDataBuffer != null)
            {
                kList = SplitBuf(myDataBuffer);
            }

            return myDataBuffer;
        }

        /// <summary>
        /// 按指定日期取后Num条数据
        /// </summary>
        /// <returns></returns>
        public byte[] LoadByTimeNum(int productId, int type, int num, int time, out List<KLineModel> kList)
        {
            kList = new List<KLineModel>();
            // The Unix time is split into calendar parts by Util.UnixToTime; seconds are not sent,
            // so two times within the same minute produce the same request.
            DateTime dt = Util.UnixToTime(time);

            string myUrlString =
                string.Format(@"{0}/DataLoader/LoadByTimeNum?productId={1}&type={2}&num={3}&year={4}&month={5}&day={6}&hour={7}&minute={8}",
                globalSingleton.KlineDownLoadSite, productId, type, num, dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute);
            byte[] myDataBuffer = null;
            System.Net.WebClient dl = new System.Net.WebClient();
            bool isTimeOut = false;
            try
            {
                myDataBuffer = dl.DownloadData(myUrlString);
            }
            catch
            {
                isTimeOut = true;
            }
            dl.Dispose();

            if (!isTimeOut && myDataBuffer != null)
            {
                kList = SplitBuf(myDataBuffer);
            }

            return myDataBuffer;
        }

       /// <summary>
        /// 读取日、周、月熔断价格实时数据
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="time"></param>
        /// <param name="kList"></param>
        /// <returns></returns>
        public byte[] LoadMinute(int productId, int time, out List<KLineModel> kList, ref decimal tw_price)
        {
            // Only the date part of time is sent, for both requests; hour and minute are dropped.
            kList = new List<KLineModel>();
            DateTime dt = Util.UnixToTime(time);

            string myUrlString =
                string.Format(@"{0}/DataLoader/LoadMinute?productId={1}&year={2}&month={3}&day={4}",
                globalSingleton.KlineDownLoadSite, productId, dt.Year, dt.Month, dt.Day);
            byte[] myDataBuffer = null;

            string myTWUrlString =
                string.Format(@"{0}/DataLoader/LoadTW?productId={1}&year={2}&month={3}&day={4}",
                globalSingleton.KlineDownLoadSite, productId,  dt.Year, dt.Month, dt.Day);

            // One WebClient serves both downloads and is disposed only after the second one.
            System.Net.WebClient dl = new System.Net.WebClient();
            bool isTimeOut = false;
            try
            {
                myDataBuffer = dl.DownloadData(myUrlString);
            }
            catch
            {
                isTimeOut = true;
            }

            if (!isTimeOut && myDataBuffer != null)
            {
                kList = SplitBuf(myDataBuffer);
            }

            // The second response is text parsed with decimal.Parse in the current culture;
            // because tw_price is ref, a failed download or an unparsable text leaves the caller's
            // value unchanged, and the candle result of the first request is kept either way.
            try
            {
                string s = dl.DownloadString(myTWUrlString);
                tw_price = decimal.Parse(s);
            }
            catch 
            {
            }
            dl.Dispose();
            return myDataBuffer;
        }

        /// <summary>
        /// 读取指定时期数据
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="time"></param>
        /// <param name="kList"></param>
        /// <returns></returns>
        public byte[] LoadDataByTime(int productId, int type, int time, out List<KLineModel> kList)
        {
            kList = new List<KLineModel>();
            DateTime dt = Util.UnixToTime(time);
            // Sends the period type and the time down to the minute, with no record count.
            string myUrlString =
                string.Format(@"{0}/DataLoader/LoadDataByTime?productId={1}&type={2}&year={3}&month={4}&day={5}&hour={6}&minute={7}",
                globalSingleton.KlineDownLoadSite, productId, type, dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute);
            byte[] myDataBuffer = null;
            System.Net.WebClient dl = new System.Net.WebClient();
            bool isTimeOut = false;
            try
            {
                myDataBuffer = dl.DownloadData(myUrlString);
            }
            catch
            {
                isTimeOut = true;
            }
            dl.Dispose();

            if (!isTimeOut && myDataBuffer != null)
            {
                kList = SplitBuf(myDataBuffer);
            }

            return myDataBuffer;
        }

        #endregion



        #region 下载并写入文件

        /// <summary>
        /// 下载所有周期的数据
        /// </summary>
        public void LoadProduct(object p)
        {
            // p must box an int, which lets the method fit object-taking callbacks such as
            // ParameterizedThreadStart or WaitCallback; any other object throws
            // InvalidCastException when unboxed.
            var productId = (int)p;

            System.Net.WebClient dl = new System.Net.WebClient();

            string myDicPath = globalSingleton.DataCachPath;
            // The cache directory must exist before Write creates files in it.
            if (!Directory.Exists(myDicPath))
            {
                Directory.CreateDirectory(myDicPath);
            }

            // One download per period index from 0 up to and including PeriodType.W, reusing a
            // single WebClient for the whole loop.
            for (int i = 0; i <= (int)PeriodType.W; i++)
            {
                string myUrlString =
                 string.Format(@"{0}/DataFile/{1}_{2}.rar",
                globalSingleton.KlineDownLoadSite, productId, i);

                // The remote .rar file and the local .dat file share the productId_period name,
                // which Read rebuilds from the same parts; a failed download skips the write and
                // leaves any existing cache file for that period untouched.
                string myPath = string.Format(@"{0}\{1}_{2}.dat", globalSingleton.DataCachPath, productId, i);

                byte[] myDataBuffer = null;
                bool isTimeOut = false;
                try
                {
                    myDataBuffer = dl.DownloadData(myUrlString);
                }
                catch
                {
                    isTimeOut = true;
                }

                if (!isTimeOut && myDataBuffer != null)
                {
                    // isAppend is false, so the file is opened with Create and replaced by the
                    // new data, also when the new data is shorter than the old file.
                    Write(myPath, productId, i, myDataBuffer, false);
                }
            }
            dl.Dispose();

            if (DownloadComplate != null)
            {
                DownloadComplate(productId);
            }
        }

        #endregion

        #region 时间换算

        /// <summary>
        /// Maps a Unix time to the start of the period that contains it. Types up to H4 go through
        /// GetSimpleTime, D, W and M use calendar rounding in local time, and any other type
        /// returns time unchanged.
        /// </summary>
        public  int GetStandTime(int time, int type)
        {
            var myRet = time;

            if (type <= (int)PeriodType.H4 )
            {
                myRet = GetSimpleTime(time, type);
            }
            else 
            {
                switch (type)
                {
                    case (int)PeriodType.D:
                        myRet = GetDayTime(time);
                        break;
                    case (int)PeriodType.W:
                        myRet = GetWeekTime(time);
                        break;
                    case (int)PeriodType.M:
                        myRet = GetMonthTime(time);
                        break;
                }
            }
            

            return myRet;
        }

        public  int GetSimpleTime(int time, int type)
        {
            var myRet = time;

            // Period lengths in seconds, indexed by type, so each type must sit at the position of
            // its length; out-of-range types return time unchanged.
            var myList = new int[] { 60,//1分钟
                    5*60,//5分钟
                    15*60,//15分钟
                    30*60,//30分钟
                    60*60,//60分钟
                    4*60*60//4小时
                };

            if (type >= 0 && type < myList.Length)
            {
                var myStand = myList[type];
                // Integer division drops the remainder, rounding down to a multiple of the period:
                // with type 1 (300 s), 1000 becomes 1000 / 300 * 300 = 900. The multiples are
                // counted from the Unix epoch, so these boundaries fall on UTC times, unlike the
                // local-calendar day, week and month helpers.
                myRet = time / myList[type] * myStand;
            }

            return myRet;
        }

        public  int GetDayTime(int time)
        {
            // Converts to local time, drops the time of day by formatting and reparsing the date,
            // and passes that midnight to Util.ToUnixTimp.
            return Util.ToUnixTimp(DateTime.Parse(UnixToTime(time).ToString("yyyy-MM-dd")));
        }

        public  int GetWeekTime(int time)
        {
            var myTime = UnixToTime(time);

            var myWeekDay = (int)myTime.DayOfWeek;

            // DayOfWeek counts Sunday as 0; mapping it to 7 makes weeks start on Monday. A
            // Wednesday (3) moves back 2 days and a Sunday (7) moves back 6 days, both landing on
            // that week's Monday.
            if (myWeekDay == 0)
            {
                myWeekDay = 7;
            }

            return Util.ToUnixTimp(DateTime.Parse(myTime.AddDays(-myWeekDay + 1).ToString("yyyy-MM-dd")));
        }

        public  int GetMonthTime(int time)
        {
            var myTime = UnixToTime(time);

            var myMonthDay = myTime.Day;

            // Moves back Day - 1 days to the first of the month: the 15th moves back 14 days, the
            // 1st stays.
            return Util.ToUnixTimp(DateTime.Parse(myTime.AddDays(-myMonthDay + 1).ToString("yyyy-MM-dd")));
        }

        private static DateTime UnixToTime(int unixTime)
        {
            // Converts the epoch to local time and then adds the seconds, so the day, week and
            // month helpers work on local calendar dates.
            return TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddSeconds(unixTime);
        }

        #endregion

        #region 硬盘操作


        /// <summary>
        /// 从缓存中读取
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<KLineModel> Read(int productId, int type, int num)
        {
            // Returns only the newest num records of the cache file for that product and period; a
            // missing file gives an empty list.
            List<MatchServer.Model.KLineModel> myList = new List<MatchServer.Model.KLineModel>();

            string myPath = string.Format(@"{0}\{1}_{2}.dat", globalSingleton.DataCachPath, productId, type);

            if (File.Exists(myPath))
            {
                using (FileStream myStream = new FileStream(myPath, FileMode.Open))
                {
                    // Each record is 24 bytes, and the long cast keeps num * 24 from overflowing
                    // int. With num = 100 the method wants 2400 bytes: from a 10000-byte file it
                    // seeks to 7600 and reads the last 2400, and from a 1000-byte file it reads
                    // all 1000.
                    long needLength = (long)num * 24;
                    long myFileLength = myStream.Length;
                    long index = 0;

                    if (myFileLength > needLength)
                    {
                        index = myFileLength - needLength;
                    }
                    else
                    {
                        needLength = myFileLength;
                    }

                    byte[] myPathBuffer = new byte[needLength > 0 ? needLength : 0];
                    myStream.Seek(index, SeekOrigin.Begin);
                    var readLength = myStream.Read(myPathBuffer, 0, myPathBuffer.Length);
                    // If the stream returns fewer bytes than asked for, the list stays empty
                    // instead of decoding a partial buffer.
                    if (readLength == needLength)
                    {
                        myList = SplitBuf(myPathBuffer);
                    }
                }
            }


            return myList;
        }

        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="myBuf"></param>
        /// <param name="isAppend"></param>
        public void Write(string path, int productId, int type, byte[] myBuf, bool isAppend = true)
        {

            if (!File.Exists(path))
            {
                // Creates the file first so that Append mode and Create mode both have a file to
                // open. The FileStream is disposed right away to release its handle.
                File.Create(path).Dispose();
            }

            // With isAppend true, the default, the bytes go after the existing content;
            // LoadProduct passes false to replace the file.
            FileMode myMode = isAppend ? FileMode.Append : FileMode.Create;

            using (FileStream myStream = new FileStream(path, myMode, FileAccess.Write))
            {
                myStream.Write(myBuf, 0, myBuf.Length);
            }
        }

        /// <summary>
        /// 堆栈数组转对象数组
        /// </summary>
        /// <param name="myBuf"></param>
        /// <returns></returns>
        private List<KLineModel> SplitBuf(byte[] myBuf)
        {
            // Decodes consecutive 24-byte records: Open, High, Low and Close as 4-byte floats at
            // offsets 0, 4, 8 and 12, then Volume and time as 4-byte ints at 16 and 20, read in
            // the machine's byte order. Prices pass through float, so they carry float precision
            // even after the decimal conversion.
            List<KLineModel> myList = new List<KLineModel>();

            // The index advances by one record per pass, and an empty buffer yields an empty list.
            for (int i = 0; i < myBuf.Length; )
            {
                KLineModel myK = new KLineModel();

                myK.Open = (decimal)BitConverter.ToSingle(myBuf, i);

                myK.High = (decimal)BitConverter.ToSingle(myBuf, i + 4);
                myK.Low = (decimal)BitConverter.ToSingle(myBuf, i + 8);
                myK.Close = (decimal)BitConverter.ToSingle(myBuf, i + 12);
                myK.Volume = BitConverter.ToInt32(myBuf, i + 16);
                myK.time = BitConverter.ToInt32(myBuf, i + 20);

                i += 24;

                myList.Add(myK);
            }

            return myList;
        }


        #endregion
    }
}
