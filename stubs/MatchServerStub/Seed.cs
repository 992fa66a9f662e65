// Stand-in for the trade server, which is not part of this project: loads the seed data in data/ (plain text,
// '#' comment lines; products.json is JSON; see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using MatchServer.Model;
using Newtonsoft.Json;

namespace MatchServerStub
{
    internal static class Seed
    {
        public static void Load(Market m, string dir)
        {
            foreach (string[] f in Lines(dir, "users.txt", '|'))
            {
                m.Customers.Add(new Customer
                {
                    Id = int.Parse(f[0]), UserName = f[1], PasswordMD5 = f[2].ToLowerInvariant(), TrueName = f[3],
                    Money = Dec(f[4]), Phone = f.Length > 5 ? f[5] : ""
                });
            }
            foreach (string[] f in Lines(dir, "categories.txt", '|'))
            {
                m.Categories.Add(new ProductCategoryModel_out { Id = int.Parse(f[0]), Name = f[1], Note = "" });
            }
            m.Products.AddRange(JsonConvert.DeserializeObject<List<ProductModel_out>>(
                File.ReadAllText(Path.Combine(dir, "products.json"), Encoding.UTF8)));
            foreach (ProductModel_out p in m.Products)
            {
                m.DayBars[p.Id] = Lines(dir, "day_" + p.Id + ".txt", ' ')
                    .Select(f => NewBar(U.ToUnix(WeekdaysBack(int.Parse(f[0]))), f)).OrderBy(b => b.T).ToList();
                var minutes = new SortedDictionary<int, Bar>();
                foreach (string[] f in Lines(dir, "min_" + p.Id + ".txt", ' '))
                {
                    DateTime t = DateTime.Today.AddHours(int.Parse(f[0].Substring(0, 2))).AddMinutes(int.Parse(f[0].Substring(2, 2)));
                    Bar b = NewBar(U.ToUnix(t), f);
                    minutes[b.T] = b;
                }
                m.MinuteBars[p.Id] = minutes;
                m.InitDay(p);
            }
            foreach (string[] f in Lines(dir, "positions.txt", '|'))
            {
                Customer c = m.CustomerByName(f[0]);
                Position pos = m.PositionOf(c.Id, int.Parse(f[1]), true);
                pos.AllCount = pos.Count = int.Parse(f[2]);
                pos.AvgPrice = Dec(f[3]);
            }
            foreach (string[] f in Lines(dir, "news.txt", '|'))
            {
                m.News.Add(new NewsModel_out
                {
                    Id = int.Parse(f[0]),
                    SysCreateTime = DateTime.ParseExact(f[1], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                    Title = f[2], Content = f[3]
                });
            }
            foreach (string[] f in Lines(dir, "banks.txt", '|'))
            {
                if (f[0] == "setting")
                {
                    m.SettingBankDict[f[1]] = f[2].Split(',').ToList();
                }
                else if (f[0] == "sign")
                {
                    m.CustomerByName(f[1]).Sign = new BankSign
                    {
                        SettingName = f[2], BankName = f[3], BankNo = f[4], BankDetail = f[5], Province = f[6], City = f[7]
                    };
                }
            }
        }

        /// <summary>The non-empty, non-comment lines of a seed file split into fields; none when the file is missing.</summary>
        private static List<string[]> Lines(string dir, string name, char separator)
        {
            string path = Path.Combine(dir, name);
            if (!File.Exists(path)) return new List<string[]>();
            return File.ReadAllLines(path, Encoding.UTF8)
                .Select(l => l.Trim())
                .Where(l => l.Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split(new[] { separator }, separator == ' ' ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None).Select(x => x.Trim()).ToArray())
                .ToList();
        }

        /// <summary>Fields 1..5: open high low close volume.</summary>
        private static Bar NewBar(int t, string[] f)
        {
            return new Bar { T = t, O = Dec(f[1]), H = Dec(f[2]), L = Dec(f[3]), C = Dec(f[4]), V = int.Parse(f[5]) };
        }

        private static decimal Dec(string s)
        {
            return decimal.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>The n-th weekday before today (1 = the previous weekday).</summary>
        private static DateTime WeekdaysBack(int n)
        {
            DateTime d = DateTime.Today;
            while (n > 0)
            {
                d = d.AddDays(-1);
                if (d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday) n--;
            }
            return d;
        }
    }
}
