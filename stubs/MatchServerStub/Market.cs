// Stand-in for the trade server, which is not part of this project: market state (customers, products, order books,
// positions, done totals, news, bars), matching by price then time, and the pushes of PROTOCOL.md §7.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MatchServer.Model;
using MatchServer.Model.Notices;
using Newtonsoft.Json;

namespace MatchServerStub
{
    internal static class U
    {
        /// <summary>Local wall-clock times without offset (PROTOCOL.md §5).</summary>
        public static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            DateFormatString = "yyyy-MM-ddTHH:mm:ss",
            DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
        };

        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly int[] Seconds = { 60, 5 * 60, 15 * 60, 30 * 60, 60 * 60, 4 * 60 * 60 };

        public static string Ser(object o)
        {
            return JsonConvert.SerializeObject(o, Json);
        }

        public static int ToUnix(DateTime local)
        {
            return (int)(DateTime.SpecifyKind(local, DateTimeKind.Local).ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static DateTime FromUnix(int t)
        {
            return Epoch.AddSeconds(t).ToLocalTime();
        }

        public static string F2(decimal d)
        {
            return d.ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>Lower-case hex MD5 of the trimmed text's UTF-8 bytes, as the client's Util.MD5.</summary>
        public static string Md5(string s)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(s.Trim()))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>Start of the PeriodType bar holding t: intraday floors Unix seconds; D, W, M start at local
        /// midnight, Monday, the 1st (005/KLineProcesser.cs GetStandTime).</summary>
        public static int PeriodStart(int t, int type)
        {
            if (type <= 5) return t / Seconds[type] * Seconds[type];
            DateTime d = FromUnix(t).Date;
            if (type == 7)
            {
                int dow = (int)d.DayOfWeek;
                d = d.AddDays(1 - (dow == 0 ? 7 : dow));
            }
            else if (type == 8)
            {
                d = new DateTime(d.Year, d.Month, 1);
            }
            return ToUnix(d);
        }
    }

    internal class Customer
    {
        public int Id;
        public string UserName, PasswordMD5, TrueName, Phone, SignStr;
        public decimal Money, Frozen, Jifen;
        public Conn Conn;
        public BankSign Sign;
        /// <summary>Products registered for details, handed to the new connection on ReLogin.</summary>
        public readonly HashSet<int> Registered = new HashSet<int>();
    }

    internal class BankSign
    {
        public string SettingName, BankName, BankNo, BankDetail, Province, City;
    }

    internal class Position
    {
        public int Id, CustomerId, ProductId, AllCount, Count;
        public decimal AvgPrice;
    }

    internal class Order
    {
        public int Id, CustomerId, ProductId, Count, Left;
        public bool IsBuy;
        public decimal Price;
        public DateTime Time;
    }

    internal class Bar
    {
        public int T, V;
        public decimal O, H, L, C;
    }

    internal class DoneTotal
    {
        public int CustomerId, ProductId, BuyCount, SellCount;
        public string Date;
        public decimal BuyMoney, SellMoney;
    }

    internal class Fill
    {
        public decimal P;
        public int C, TP;
        public DateTime Time;
    }

    /// <summary>What one request changed: the books, the fills per product and the customer codes to push.</summary>
    internal class Changes
    {
        public readonly HashSet<int> Books = new HashSet<int>();
        public readonly Dictionary<int, List<Fill>> Fills = new Dictionary<int, List<Fill>>();
        public readonly Dictionary<int, List<string>> Codes = new Dictionary<int, List<string>>();

        public void Code(int customerId, params string[] codes)
        {
            List<string> list;
            if (!Codes.TryGetValue(customerId, out list)) Codes[customerId] = list = new List<string>();
            foreach (string code in codes)
            {
                if (!list.Contains(code)) list.Add(code);
            }
        }

        public void AddFill(int productId, Fill fill)
        {
            List<Fill> list;
            if (!Fills.TryGetValue(productId, out list)) Fills[productId] = list = new List<Fill>();
            list.Add(fill);
        }
    }

    /// <summary>All state; every member is used under <see cref="Lock"/>.</summary>
    internal class Market
    {
        public readonly object Lock = new object();
        public string Site;
        public readonly List<Conn> Conns = new List<Conn>();
        public readonly List<Customer> Customers = new List<Customer>();
        public readonly List<ProductCategoryModel_out> Categories = new List<ProductCategoryModel_out>();
        public readonly List<ProductModel_out> Products = new List<ProductModel_out>();
        /// <summary>Seed daily bars, oldest first, ending yesterday.</summary>
        public readonly Dictionary<int, List<Bar>> DayBars = new Dictionary<int, List<Bar>>();
        /// <summary>Today's seed minute bars plus those built from fills, by Unix minute start.</summary>
        public readonly Dictionary<int, SortedDictionary<int, Bar>> MinuteBars = new Dictionary<int, SortedDictionary<int, Bar>>();
        public readonly List<Position> Positions = new List<Position>();
        public readonly List<Order> Orders = new List<Order>();
        public readonly List<DoneTotal> DoneTotals = new List<DoneTotal>();
        public readonly List<NewsModel_out> News = new List<NewsModel_out>();
        public readonly Dictionary<string, List<string>> SettingBankDict = new Dictionary<string, List<string>>();
        public int NextPositionId = 1;
        private int nextOrderId = 1;

        public Customer CustomerByName(string name)
        {
            return Customers.FirstOrDefault(c => c.UserName == name);
        }

        public Customer CustomerById(int id)
        {
            return Customers.FirstOrDefault(c => c.Id == id);
        }

        public ProductModel_out Product(int id)
        {
            return Products.FirstOrDefault(p => p.Id == id);
        }

        public List<Conn> ConnsOf(string userName)
        {
            return Conns.Where(c => c.Customer != null && c.Customer.UserName == userName).ToList();
        }

        #region prices and the day

        /// <summary>Limit prices as the client computes them (004/BuySellControl.cs:163-181).</summary>
        public static void Limits(ProductModel_out p, out decimal top, out decimal btm)
        {
            bool ipo = p.TW_Close <= 0;
            decimal basePrice = ipo ? p.IPOPrice : p.TW_Close;
            top = Math.Round((1 + (ipo ? p.IPOTopRate : p.TopRate)) * basePrice, 2, MidpointRounding.AwayFromZero);
            btm = Math.Round((1 - (ipo ? p.IPOBottomRate : p.BottomRate)) * basePrice, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>The price positions are valued at.</summary>
        public static decimal Mark(ProductModel_out p)
        {
            return p.Price > 0 ? p.Price : p.TW_Close > 0 ? p.TW_Close : p.IPOPrice;
        }

        /// <summary>TW_Close from the last daily bar, today's figures from today's minute bars.</summary>
        public void InitDay(ProductModel_out p)
        {
            List<Bar> days = DayBars[p.Id];
            if (days.Count > 0) p.TW_Close = days[days.Count - 1].C;
            p.Price = p.TW_Close;
            foreach (Bar b in MinuteBars[p.Id].Values)
            {
                if (p.DayAllTrade == 0)
                {
                    p.Open = b.O;
                    p.MaxPrice = b.H;
                    p.MinPrice = b.L;
                }
                p.MaxPrice = Math.Max(p.MaxPrice, b.H);
                p.MinPrice = Math.Min(p.MinPrice, b.L);
                p.Price = b.C;
                p.DayAllTrade += b.V;
                p.AllMoney += b.C * b.V;
                p.NowCount = b.V;
                if (b.C >= b.O) p.BuyVolume += b.V; else p.SellVolume += b.V;
            }
            p.RefreshTime2 = DateTime.Now;
            RefreshBook(p);
        }

        /// <summary>The `clear` command: cancel every open order, previous close = price, day figures reset.</summary>
        public int ClearDay()
        {
            int n = Orders.Count;
            foreach (Order o in Orders) Release(o);
            Orders.Clear();
            foreach (ProductModel_out p in Products)
            {
                if (p.Price > 0) p.TW_Close = p.Price;
                p.LastPrice = 0; // its getter caches the previous close
                p.Open = 0;
                p.MaxPrice = 0;
                p.MinPrice = 0;
                p.DayAllTrade = 0;
                p.AllMoney = 0;
                p.NowMoney = 0;
                p.NowCount = 0;
                p.BuyVolume = 0;
                p.SellVolume = 0;
                RefreshBook(p);
            }
            return n;
        }

        #endregion

        #region orders

        public ResultModel_out Depute(Customer c, int productId, bool isBuy, decimal price, int count, Changes ch)
        {
            ProductModel_out p = Product(productId);
            if (p == null) return Result(false, "产品不存在");
            if (p.TradeStatus != 1) return Result(false, p.Name + "当前不可交易");
            if (count < 1) return Result(false, "委托数量必须大于0");
            if (p.PerMinTradeCount > 0 && count < p.PerMinTradeCount) return Result(false, "每笔委托数量不能少于" + p.PerMinTradeCount);
            if (p.PerMaxTradeCount > 0 && count > p.PerMaxTradeCount) return Result(false, "每笔委托数量不能超过" + p.PerMaxTradeCount);
            decimal top, btm;
            Limits(p, out top, out btm);
            if (price <= 0 || Math.Round(price, 2) != price) return Result(false, "委托价格无效");
            if (price > top || price < btm) return Result(false, "委托价格超出涨跌停范围（" + U.F2(btm) + " - " + U.F2(top) + "）");
            if (isBuy)
            {
                decimal amount = price * count;
                if (c.Money < amount) return Result(false, "可用资金不足");
                c.Money -= amount;
                c.Frozen += amount;
            }
            else
            {
                Position pos = PositionOf(c.Id, p.Id, false);
                if (pos == null || pos.Count < count) return Result(false, "可卖数量不足");
                pos.Count -= count;
            }
            var o = new Order
            {
                Id = nextOrderId++, CustomerId = c.Id, ProductId = p.Id, IsBuy = isBuy, Price = price,
                Count = count, Left = count, Time = DateTime.Now
            };
            Orders.Add(o);
            ch.Books.Add(p.Id);
            ch.Code(c.Id, "Depute", "MoneyChange");
            int filled = Match(p, o, ch);
            return Result(true, filled > 0 ? "委托成功，成交" + filled : "委托成功");
        }

        /// <summary>Cancels the customer's open orders picked by <paramref name="which"/>; false when none.</summary>
        public ResultModel_out Cancel(Customer c, Func<Order, bool> which, Changes ch)
        {
            List<Order> list = Orders.Where(o => o.CustomerId == c.Id && which(o)).ToList();
            if (list.Count == 0) return Result(false, "没有可撤销的委托");
            foreach (Order o in list)
            {
                Release(o);
                Orders.Remove(o);
                ch.Books.Add(o.ProductId);
            }
            ch.Code(c.Id, "Depute", "MoneyChange");
            return Result(true, list.Count == 1 ? "撤单成功" : "撤单成功，共" + list.Count + "笔");
        }

        public Order NewestOrder(Customer c)
        {
            return Orders.Where(o => o.CustomerId == c.Id).OrderByDescending(o => o.Id).FirstOrDefault();
        }

        /// <summary>Gives back what an open order holds: frozen money or the held count.</summary>
        private void Release(Order o)
        {
            if (o.IsBuy)
            {
                Customer c = CustomerById(o.CustomerId);
                c.Frozen -= o.Price * o.Left;
                c.Money += o.Price * o.Left;
            }
            else
            {
                Position pos = PositionOf(o.CustomerId, o.ProductId, false);
                if (pos != null) pos.Count += o.Left;
            }
        }

        /// <summary>Open orders of one side, best first: price, then time.</summary>
        private IEnumerable<Order> Side(int productId, bool isBuy)
        {
            IEnumerable<Order> side = Orders.Where(o => o.ProductId == productId && o.IsBuy == isBuy && o.Left > 0);
            return (isBuy ? side.OrderByDescending(o => o.Price) : side.OrderBy(o => o.Price)).ThenBy(o => o.Id);
        }

        private int Match(ProductModel_out p, Order o, Changes ch)
        {
            int filled = 0;
            while (o.Left > 0)
            {
                Order best = Side(p.Id, !o.IsBuy).FirstOrDefault();
                if (best == null || (o.IsBuy ? best.Price > o.Price : best.Price < o.Price)) break;
                int count = Math.Min(o.Left, best.Left);
                if (o.IsBuy) Fill(p, o, best, best.Price, count, 0, ch);
                else Fill(p, best, o, best.Price, count, 1, ch);
                filled += count;
                if (best.Left == 0) Orders.Remove(best);
            }
            if (o.Left == 0) Orders.Remove(o);
            return filled;
        }

        /// <summary>One fill at the resting order's price; side 0 = buy-initiated, 1 = sell-initiated.</summary>
        private void Fill(ProductModel_out p, Order buy, Order sell, decimal price, int count, int side, Changes ch)
        {
            DateTime now = DateTime.Now;
            Customer buyer = CustomerById(buy.CustomerId), seller = CustomerById(sell.CustomerId);
            buyer.Frozen -= buy.Price * count;
            buyer.Money += (buy.Price - price) * count;
            Position bp = PositionOf(buyer.Id, p.Id, true);
            bp.AvgPrice = (bp.AvgPrice * bp.AllCount + price * count) / (bp.AllCount + count);
            bp.AllCount += count;
            bp.Count += count;
            seller.Money += price * count;
            Position sp = PositionOf(seller.Id, p.Id, false);
            if (sp != null)
            {
                sp.AllCount -= count;
                if (sp.AllCount <= 0) Positions.Remove(sp);
            }
            buy.Left -= count;
            sell.Left -= count;

            if (p.DayAllTrade == 0)
            {
                p.Open = price;
                p.MaxPrice = price;
                p.MinPrice = price;
            }
            p.Price = price;
            p.MaxPrice = Math.Max(p.MaxPrice, price);
            p.MinPrice = Math.Min(p.MinPrice, price);
            p.DayAllTrade += count;
            p.AllMoney += price * count;
            p.NowCount = count;
            p.NowMoney = price * count;
            if (side == 0) p.BuyVolume += count; else p.SellVolume += count;
            p.RefreshTime2 = now;

            AddMinute(p.Id, now, price, count);
            Done(buyer.Id, p.Id, now, true, price, count);
            Done(seller.Id, p.Id, now, false, price, count);
            ch.AddFill(p.Id, new Fill { P = price, C = count, TP = side, Time = now });
            ch.Code(buyer.Id, "Position", "MoneyChange");
            ch.Code(seller.Id, "Position", "MoneyChange");
        }

        public Position PositionOf(int customerId, int productId, bool create)
        {
            Position pos = Positions.FirstOrDefault(x => x.CustomerId == customerId && x.ProductId == productId);
            if (pos == null && create)
            {
                pos = new Position { Id = NextPositionId++, CustomerId = customerId, ProductId = productId };
                Positions.Add(pos);
            }
            return pos;
        }

        private void Done(int customerId, int productId, DateTime time, bool isBuy, decimal price, int count)
        {
            string date = time.ToString("yyyy-MM-dd");
            DoneTotal d = DoneTotals.FirstOrDefault(x => x.CustomerId == customerId && x.ProductId == productId && x.Date == date);
            if (d == null)
            {
                d = new DoneTotal { CustomerId = customerId, ProductId = productId, Date = date };
                DoneTotals.Add(d);
            }
            if (isBuy)
            {
                d.BuyCount += count;
                d.BuyMoney += price * count;
            }
            else
            {
                d.SellCount += count;
                d.SellMoney += price * count;
            }
        }

        public static ResultModel_out Result(bool ok, string msg)
        {
            return new ResultModel_out { IsSucc = ok, Msg = msg };
        }

        #endregion

        #region book

        /// <summary>The book of one side aggregated by price, best first.</summary>
        public List<DeputeModel> Levels(int productId, bool isBuy)
        {
            return Side(productId, isBuy).GroupBy(o => o.Price)
                .Select(g => new DeputeModel { P = g.Key, C = g.Sum(o => o.Left) }).ToList();
        }

        public void RefreshBook(ProductModel_out p)
        {
            List<DeputeModel> buys = Levels(p.Id, true), sells = Levels(p.Id, false);
            p.BuyFirstPrice = buys.Count > 0 ? buys[0].P : 0;
            p.BuyFirstCount = buys.Count > 0 ? buys[0].C : 0;
            p.SellFirstPrice = sells.Count > 0 ? sells[0].P : 0;
            p.SellFirstCount = sells.Count > 0 ? sells[0].C : 0;
            p.DeputeBCount = buys.Sum(x => x.C);
            p.DeputeSCount = sells.Sum(x => x.C);
        }

        #endregion

        #region news and pushes

        public NewsModel_out AddNews(string title, string content)
        {
            var news = new NewsModel_out
            {
                // Seconds since 2020 stay above the ids an earlier run handed out; +1 keeps them rising within a run.
                Id = Math.Max((int)(DateTime.UtcNow - new DateTime(2020, 1, 1)).TotalSeconds, News.Count == 0 ? 1 : News.Max(n => n.Id) + 1),
                SysCreateTime = DateTime.Now, Title = title, Content = content
            };
            News.Add(news);
            return news;
        }

        /// <summary>Pushes one request's changes (PROTOCOL.md §7 "When to send").</summary>
        public void Publish(Changes ch)
        {
            var touched = new SortedSet<int>(ch.Books);
            touched.UnionWith(ch.Fills.Keys);
            var common = new List<NoticeItem>();
            var details = new Dictionary<int, ProductDetailsNotice>();
            if (touched.Count > 0)
            {
                var products = new Dictionary<int, ProductNotice>();
                var deputes = new Dictionary<int, ProductDeputeCountModel>();
                foreach (int id in touched)
                {
                    ProductModel_out p = Product(id);
                    RefreshBook(p);
                    List<Fill> fills;
                    ch.Fills.TryGetValue(id, out fills);
                    if (fills != null)
                    {
                        products[id] = new ProductNotice
                        {
                            Id = id, P = p.Price, NC = p.NowCount, SFP = p.SellFirstPrice, SFC = p.SellFirstCount,
                            BFP = p.BuyFirstPrice, BFC = p.BuyFirstCount, AC = p.DayAllTrade, MxP = p.MaxPrice,
                            MiP = p.MinPrice, AM = p.AllMoney, DBC = p.DeputeBCount, DSC = p.DeputeSCount,
                            BC = p.BuyVolume, SC = p.SellVolume,
                            PL = fills.Select(f => new PriceItemModel { P = f.P, T = U.ToUnix(f.Time), C = f.C }).ToList()
                        };
                    }
                    deputes[id] = new ProductDeputeCountModel
                    {
                        DBC = p.DeputeBCount, DSC = p.DeputeSCount, BFC = p.BuyFirstCount, BFP = p.BuyFirstPrice,
                        SFC = p.SellFirstCount, SFP = p.SellFirstPrice
                    };
                    var detail = new ProductDetailsNotice { Id = id, BL = Levels(id, true), SL = Levels(id, false) };
                    if (fills != null)
                    {
                        detail.TL = fills.Select(f => new TickNotice { T = f.Time.ToString("HH:mm:ss"), P = f.P, C = f.C, TP = f.TP }).ToList();
                    }
                    details[id] = detail;
                }
                if (products.Count > 0) common.Add(Item(NoticeType.ProductNotice, products));
                common.Add(Item(NoticeType.DeputeNotice, deputes));
            }
            foreach (Conn conn in Conns.ToArray())
            {
                var items = new List<NoticeItem>();
                if (conn.Customer != null) items.AddRange(common);
                var mine = details.Where(kv => conn.Registered.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value);
                if (mine.Count > 0) items.Add(Item(NoticeType.ProductDetailNotice, mine));
                List<string> codes;
                if (conn.Customer != null && ch.Codes.TryGetValue(conn.Customer.Id, out codes)) items.Add(CustomerItem(codes));
                if (items.Count > 0) SendNotice(conn, items);
            }
        }

        /// <summary>A Customer notice with one code to every logged-in connection; returns how many.</summary>
        public int Broadcast(string code)
        {
            int n = 0;
            foreach (Conn conn in Conns.Where(c => c.Customer != null).ToArray())
            {
                SendNotice(conn, new List<NoticeItem> { CustomerItem(new List<string> { code }) });
                n++;
            }
            return n;
        }

        private static NoticeItem CustomerItem(List<string> codes)
        {
            return Item(NoticeType.CustomerNotice, new CustomerNotice { IsNotice = true, CodeList = codes });
        }

        private static NoticeItem Item(NoticeType key, object value)
        {
            return new NoticeItem { Key = (int)key, Value = U.Ser(value) };
        }

        private static void SendNotice(Conn conn, List<NoticeItem> items)
        {
            conn.Send(U.Ser(new { t = "notice", d = U.Ser(items) }));
        }

        #endregion

        #region bars

        private void AddMinute(int productId, DateTime time, decimal price, int count)
        {
            int t = U.PeriodStart(U.ToUnix(time), 0);
            SortedDictionary<int, Bar> bars = MinuteBars[productId];
            Bar b;
            if (bars.TryGetValue(t, out b))
            {
                b.H = Math.Max(b.H, price);
                b.L = Math.Min(b.L, price);
                b.C = price;
                b.V += count;
            }
            else
            {
                bars[t] = new Bar { T = t, O = price, H = price, L = price, C = price, V = count };
            }
        }

        /// <summary>The bars of a PeriodType, oldest first: intraday from the minute bars, D/W/M from the daily bars
        /// plus the days the minute bars make. Null for an unknown product or type.</summary>
        public List<Bar> Bars(int productId, int type)
        {
            if (Product(productId) == null || type < 0 || type > 8) return null;
            var src = new List<Bar>();
            if (type <= 5)
            {
                src.AddRange(MinuteBars[productId].Values);
            }
            else
            {
                src.AddRange(DayBars[productId]);
                src.AddRange(Aggregate(MinuteBars[productId].Values, 6));
            }
            return Aggregate(src, type);
        }

        private static List<Bar> Aggregate(IEnumerable<Bar> src, int type)
        {
            var list = new List<Bar>();
            foreach (Bar b in src)
            {
                int start = U.PeriodStart(b.T, type);
                Bar last = list.Count > 0 ? list[list.Count - 1] : null;
                if (last != null && last.T == start)
                {
                    last.H = Math.Max(last.H, b.H);
                    last.L = Math.Min(last.L, b.L);
                    last.C = b.C;
                    last.V += b.V;
                }
                else
                {
                    list.Add(new Bar { T = start, O = b.O, H = b.H, L = b.L, C = b.C, V = b.V });
                }
            }
            return list;
        }

        /// <summary>The previous close for a day: today's TW_Close (IPOPrice while none), else the last daily close
        /// before that day; null when there is none.</summary>
        public decimal? PrevClose(int productId, DateTime day)
        {
            ProductModel_out p = Product(productId);
            if (p == null) return null;
            if (day.Date == DateTime.Today) return p.TW_Close > 0 ? p.TW_Close : p.IPOPrice;
            int t = U.ToUnix(day.Date);
            Bar prev = Bars(productId, 6).LastOrDefault(b => b.T < t);
            return prev == null ? (decimal?)null : prev.C;
        }

        #endregion
    }
}
