// Stand-in for the trade server, which is not part of this project: the request parser, the Sys_Key check
// (PROTOCOL.md §4) and the controllers of §6, answered with the 002 reply models.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Galnelix.Framework.WinFormMVC;
using MatchServer.Model;

namespace MatchServerStub
{
    /// <summary>A request's content `k=v&k=v…`, kept in wire order.</summary>
    internal class Request
    {
        private readonly List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();

        public Request(string content)
        {
            foreach (string pair in content.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                pairs.Add(eq < 0
                    ? new KeyValuePair<string, string>(pair, "")
                    : new KeyValuePair<string, string>(pair.Substring(0, eq), pair.Substring(eq + 1)));
            }
        }

        public string Get(string key)
        {
            foreach (var kv in pairs)
            {
                if (kv.Key == key) return kv.Value;
            }
            return "";
        }

        public int Int(string key)
        {
            return int.Parse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>A decimal as the client's culture printed it (`12.50`, or `12,50`).</summary>
        public decimal Dec(string key)
        {
            return decimal.Parse(Get(key).Replace(',', '.'), NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign,
                CultureInfo.InvariantCulture);
        }

        public bool Bool(string key)
        {
            return bool.Parse(Get(key));
        }

        /// <summary>A DateTime as the client's culture printed it; null when empty or unreadable.</summary>
        public DateTime? Date(string key)
        {
            DateTime d;
            string s = Get(key);
            if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)) return d;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
            return null;
        }

        /// <summary>Values except Sys_Key's in wire order, each with '#', then the key; MD5 equals Sys_Key.</summary>
        public bool SignedWith(string key)
        {
            var sb = new StringBuilder();
            foreach (var kv in pairs)
            {
                if (kv.Key != "Sys_Key") sb.Append(kv.Value).Append('#');
            }
            sb.Append(key);
            return string.Equals(U.Md5(sb.ToString()), Get("Sys_Key"), StringComparison.OrdinalIgnoreCase);
        }
    }

    internal class Controllers
    {
        private readonly Market m;

        public Controllers(Market market)
        {
            m = market;
        }

        /// <summary>Answers one request (under the market lock); returns the reply JSON sent as `d`.</summary>
        public string Handle(Conn conn, string ts, string content, Changes ch)
        {
            var r = new Request(content);
            string name = r.Get("Sys_Controller");
            Customer c = Authenticate(r);

            // Never answered with an error: the client has no FuncError handler for these two.
            if (name == "ServerTime") return Out(ts, new ServerTimeModel_out { ServerTime = DateTime.Now });
            if (name == "RegBtmProductDetail") return Out(ts, RegBtmProductDetail(conn, c, r));

            if (c == null)
            {
                return Error(ts, "AUTH", name == "Login" || name == "ReLogin" ? "用户名或密码错误" : "签名校验失败，请重新登录");
            }
            try
            {
                switch (name)
                {
                    case "Login":
                        return Out(ts, Login(conn, c, true));
                    case "ReLogin":
                        return Out(ts, Login(conn, c, false));
                    case "ProductCategoryLoader":
                        return Out(ts, new ListModel_out<ProductCategoryModel_out> { ItemCollection = m.Categories });
                    case "ProductLoader":
                        return Out(ts, new ListModel_out<ProductModel_out> { ItemCollection = m.Products });
                    case "CustomerInfo":
                        return Out(ts, new CustomerInfoModel_out
                        {
                            UserName = c.UserName, Type = "个人", PhoneNum = c.Phone, RoleName = "交易用户",
                            Money = U.F2(c.Money), FrozenMoney = U.F2(c.Frozen), Jifen = U.F2(c.Jifen)
                        });
                    case "Position":
                        return Out(ts, Positions(c));
                    case "GetDepute":
                        return Out(ts, Deputes(c, r.Get("Code")));
                    case "DoneTotal":
                        return Out(ts, DoneTotals(c));
                    case "Depute":
                        return Out(ts, m.Depute(c, r.Int("ProductId"), r.Bool("IsBuy"), r.Dec("Price"), r.Int("Count"), ch));
                    case "CancelDepute":
                        int id = r.Int("DeputeId");
                        return Out(ts, m.Cancel(c, o => o.Id == id, ch));
                    case "CancelAllDepute":
                        int type = r.Int("Type");
                        if (type < -1 || type > 1) return Error(ts, "PARAM", "撤单类型无效");
                        return Out(ts, m.Cancel(c, o => type == -1 || o.IsBuy == (type == 0), ch));
                    case "CancelLastDepute":
                        Order last = m.NewestOrder(c);
                        return Out(ts, m.Cancel(c, o => o == last, ch));
                    case "GetNewsListByMaxId":
                        int maxId = r.Int("Id");
                        return Out(ts, new ListModel_out<NewsModel_out> { ItemCollection = m.News.Where(n => n.Id > maxId).OrderBy(n => n.Id).ToList() });
                    case "NewsList":
                        return Out(ts, NewsList(r));
                    case "LoadSignInfo":
                        return Out(ts, SignInfo(c));
                    case "LoadSignInfoDetail":
                        return Out(ts, SignInfoDetail(c));
                    case "SignDetail":
                        return Out(ts, SignDetail(c, r));
                    case "UnSign":
                        if (c.Sign == null) return Out(ts, Market.Result(false, "您尚未签约"));
                        c.Sign = null;
                        return Out(ts, Market.Result(true, "解约成功"));
                    default:
                        return Error(ts, "PARAM", "未知的请求：" + name);
                }
            }
            catch (FormatException)
            {
                return Error(ts, "PARAM", "参数错误");
            }
            catch (OverflowException)
            {
                return Error(ts, "PARAM", "参数错误");
            }
        }

        /// <summary>PROTOCOL.md §4 "Server check": PasswordMD5 while Sys_CustomerId is 0, else the SignStr.</summary>
        private Customer Authenticate(Request r)
        {
            int id;
            if (!int.TryParse(r.Get("Sys_CustomerId"), NumberStyles.Integer, CultureInfo.InvariantCulture, out id)) return null;
            Customer c = id == 0 ? m.CustomerByName(r.Get("Sys_UserName")) : m.CustomerById(id);
            if (c == null) return null;
            string key = id == 0 ? c.PasswordMD5 : c.SignStr;
            return key != null && r.SignedWith(key) ? c : null;
        }

        private static string Out(string ts, ModelOutBase model)
        {
            model.Timestamp = ts;
            return U.Ser(model);
        }

        private static string Error(string ts, string code, string msg)
        {
            return Out(ts, new ErrorModel_out { ErrorCode = code, ErrorMsg = msg });
        }

        /// <summary>Login and ReLogin: a new SignStr, this connection bound; a Login tells an older one `relogin`.</summary>
        private LoginResultModel_out Login(Conn conn, Customer c, bool first)
        {
            Conn old = c.Conn;
            if (old != null && old != conn)
            {
                if (first) old.Send(U.Ser(new { t = "relogin", ip = conn.Ip }));
                old.Customer = null;
                old.Registered.Clear();
            }
            if (conn.Customer != null && conn.Customer != c && conn.Customer.Conn == conn) conn.Customer.Conn = null;
            if (first) c.Registered.Clear();
            else conn.Registered.UnionWith(c.Registered);
            c.SignStr = Guid.NewGuid().ToString("N");
            c.Conn = conn;
            conn.Customer = c;
            Console.WriteLine("{0} {1} from {2}", first ? "login" : "relogin", c.UserName, conn.Ip);
            return new LoginResultModel_out
            {
                IsSucc = true, Msg = "登录成功", CustomerId = c.Id, CustomerUserName = c.UserName,
                TrueName = c.TrueName, SignStr = c.SignStr, KLineDownLoadWebSite = m.Site
            };
        }

        /// <summary>The book and limits of a product; registers this connection for its detail pushes.</summary>
        private BtmProductDetailModel_out RegBtmProductDetail(Conn conn, Customer c, Request r)
        {
            var model = new BtmProductDetailModel_out { BuyDeputeList = new List<DeputeModels>(), SellDeputeList = new List<DeputeModels>() };
            int id;
            int.TryParse(r.Get("Id"), NumberStyles.Integer, CultureInfo.InvariantCulture, out id);
            ProductModel_out p = m.Product(id);
            if (p == null) return model;
            decimal top, btm;
            Market.Limits(p, out top, out btm);
            model.IPOPrice = p.IPOPrice;
            model.TW_Close = p.TW_Close;
            model.TopPrice = top;
            model.BtmPrice = btm;
            model.Price = p.Price;
            model.UpDown = p.Price > 0 ? p.Price - (p.TW_Close > 0 ? p.TW_Close : p.IPOPrice) : 0;
            model.BuyDeputeList = m.Levels(id, true).Select(x => new DeputeModels { Count = x.C, Price = x.P }).ToList();
            model.SellDeputeList = m.Levels(id, false).Select(x => new DeputeModels { Count = x.C, Price = x.P }).ToList();
            if (c != null)
            {
                conn.Registered.Add(id);
                c.Registered.Add(id);
            }
            return model;
        }

        private ListModel_out<PositionModel_out> Positions(Customer c)
        {
            var list = new ListModel_out<PositionModel_out>();
            foreach (Position x in m.Positions.Where(x => x.CustomerId == c.Id))
            {
                ProductModel_out p = m.Product(x.ProductId);
                decimal mark = Market.Mark(p);
                decimal rate = x.AvgPrice > 0 ? (mark - x.AvgPrice) / x.AvgPrice : 0;
                list.ItemCollection.Add(new PositionModel_out
                {
                    Id = x.Id, ProductId = p.Id, ProductCode = p.Code, ProductName = p.Name,
                    Count = x.Count, AllCount = x.AllCount, AvgPrice = U.F2(x.AvgPrice),
                    HoldProfit = U.F2((mark - x.AvgPrice) * x.AllCount),
                    ProfitRate = rate.ToString("0.0000", CultureInfo.InvariantCulture),
                    MarketValue = U.F2(mark * x.AllCount)
                });
            }
            return list;
        }

        private ListModel_out<DeputyModel_out> Deputes(Customer c, string code)
        {
            var list = new ListModel_out<DeputyModel_out>();
            foreach (Order o in m.Orders.Where(o => o.CustomerId == c.Id).OrderByDescending(o => o.Id))
            {
                ProductModel_out p = m.Product(o.ProductId);
                if (code != "" && p.Code != code) continue;
                list.ItemCollection.Add(new DeputyModel_out
                {
                    Id = o.Id, SysCreateTime = o.Time, ProductCode = p.Code, ProductName = p.Name,
                    TradeType = o.IsBuy ? "买" : "卖", Price = o.Price, Count = o.Count, DeputingCount = o.Left,
                    Status = o.Left == o.Count ? "未成交" : "部分成交"
                });
            }
            return list;
        }

        private ListModel_out<DoneTotalModel_out> DoneTotals(Customer c)
        {
            var list = new ListModel_out<DoneTotalModel_out>();
            foreach (DoneTotal d in m.DoneTotals.Where(d => d.CustomerId == c.Id).OrderByDescending(d => d.Date))
            {
                ProductModel_out p = m.Product(d.ProductId);
                list.ItemCollection.Add(new DoneTotalModel_out
                {
                    ProductCode = p.Code, ProductName = p.Name,
                    BuyCount = d.BuyCount, BuyCharge = "0.00", BuyAvgPrice = U.F2(d.BuyCount > 0 ? d.BuyMoney / d.BuyCount : 0),
                    SellCount = d.SellCount, SellCharge = "0.00", SellAvgPrice = U.F2(d.SellCount > 0 ? d.SellMoney / d.SellCount : 0),
                    TotalCount = d.BuyCount + d.SellCount, TotalCharge = "0.00", CollectDate = d.Date
                });
            }
            return list;
        }

        private PageResultModel_out<NewsModel_out> NewsList(Request r)
        {
            DateTime? from = r.Date("StartDate"), to = r.Date("EndDate");
            if (to != null && to.Value.TimeOfDay == TimeSpan.Zero) to = to.Value.AddDays(1).AddTicks(-1);
            int page = Math.Max(1, r.Int("Page")), size = r.Int("PageSize");
            if (size <= 0) size = 10;
            List<NewsModel_out> all = m.News
                .Where(n => (from == null || n.SysCreateTime >= from.Value) && (to == null || n.SysCreateTime <= to.Value))
                .OrderByDescending(n => n.Id).ToList();
            var result = new PageResultModel_out<NewsModel_out>
            {
                AllCount = all.Count, AllPage = (all.Count + size - 1) / size, Page = page, PageSize = size
            };
            result.EntityCollection = all.Skip((page - 1) * size).Take(size).ToList();
            return result;
        }

        private BankSignInfoModel_out SignInfo(Customer c)
        {
            BankSign s = c.Sign;
            var model = new BankSignInfoModel_out
            {
                IsSucc = true, Msg = "", IsSigned = s != null, SignedSettingName = s == null ? null : s.SettingName,
                SignedBankName = s == null ? null : s.BankName, SignedBankNo = s == null ? null : s.BankNo,
                SignedPhone = c.Phone, RealName = c.TrueName
            };
            foreach (var kv in m.SettingBankDict) model.SettingBankDict[kv.Key] = kv.Value.ToList();
            return model;
        }

        private BankSignInfoDetailModel_out SignInfoDetail(Customer c)
        {
            BankSign s = c.Sign;
            BankSignInfoModel_out info = SignInfo(c);
            return new BankSignInfoDetailModel_out
            {
                IsSucc = true, Msg = "", IsSigned = info.IsSigned, SignedSettingName = info.SignedSettingName,
                SignedBankName = info.SignedBankName, SignedBankNo = info.SignedBankNo, SignedPhone = info.SignedPhone,
                RealName = info.RealName, SettingBankDict = info.SettingBankDict,
                Province = s == null ? null : s.Province, City = s == null ? null : s.City,
                BankDetail = s == null ? null : s.BankDetail
            };
        }

        private ResultModel_out SignDetail(Customer c, Request r)
        {
            string setting = r.Get("SettingName"), bank = r.Get("BankName"), no = r.Get("BankNo");
            string detail = r.Get("BankDetail"), province = r.Get("Province"), city = r.Get("City");
            if (setting == "" || bank == "" || no == "") return Market.Result(false, "签约类型、银行和银行卡号不能为空");
            if (new[] { setting, bank, no, detail, province, city }.Any(x => x.Length > 30)) return Market.Result(false, "字符过长");
            List<string> banks;
            if (!m.SettingBankDict.TryGetValue(setting, out banks) || !banks.Contains(bank)) return Market.Result(false, "不支持的签约类型或银行");
            if (c.Sign != null) return Market.Result(false, "您已签约，请先解约");
            c.Sign = new BankSign
            {
                SettingName = setting, BankName = bank, BankNo = no, BankDetail = detail, Province = province, City = city
            };
            return Market.Result(true, "签约成功");
        }
    }
}
