/*
 * Runs the client's own login, order and loader code against a freshly started StandIn server.
 * xUnit builds a new instance for each test, so each test gets its own server process and ports.
 * Requests go through FuncCall over the GlobalSingleton's TCP connection, and each wait is a
 * ManualResetEventSlim with a 10 second limit. Each test logs in first, because login stores the
 * customer id and sign string that later calls are signed with. Dispose closes the connection
 * before it kills the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Galnelix.Framework.WinFormMVC;
using MatchServer.Model;
using MatchTrader.Frame.Core;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// The client's own loaders, FuncCall and TCPSingleton against the stand-in on loopback.
    /// </summary>
    public class StandInTests : IDisposable
    {
        /// <summary>
        /// Creating this also repoints GlobalSingleton.ServerHost at this server's TCP port.
        /// </summary>
        readonly StandIn standIn = new StandIn();
        readonly GlobalSingleton global = GlobalSingleton.CreateInstance();

        public void Dispose()
        {
            global.TCPSingleton.Close();
            standIn.Dispose();
        }

        /// <summary>Calls a controller and waits for its reply or error.</summary>
        static OUT Call<IN, OUT>(string controller, IN model, out ErrorModel_out error)
            where IN : ModelInBase where OUT : ModelOutBase
        {
            var call = new FuncCall<IN, OUT>();
            var done = new ManualResetEventSlim();
            OUT result = null;
            ErrorModel_out failure = null;
            // Both handlers set the same event, so the wait ends on whichever reply arrives first.
            // On an error reply the result stays null and the error is passed out.
            call.FuncResult += r => { result = r; done.Set(); };
            call.FuncError += e => { failure = e; done.Set(); };
            Dictionary<string, string> errors;
            call.Call(controller, model, out errors);
            Assert.Empty(errors);
            Assert.True(done.Wait(10000), controller + " got no reply");
            error = failure;
            return result;
        }

        LoginResultModel_out Login(string user, string password, out ErrorModel_out error)
        {
            // Closing and reconnecting puts the new user's login on a new connection. CustomerId
            // is reset to 0 because a login request carries customer id 0, as TcpClientTests
            // checks.
            global.TCPSingleton.Close();
            global.UserName = user;
            global.PasswordMD5 = Util.MD5(password);
            global.CustomerId = 0;
            global.TCPSingleton.Connect();
            LoginResultModel_out result = Call<LoginModel_in, LoginResultModel_out>("Login", new LoginModel_in(), out error);
            // Only a successful login stores the customer id, the sign string and the K-line
            // download site that later calls use.
            if (result != null && result.IsSucc)
            {
                global.CustomerId = result.CustomerId;
                global.SignStr = result.SignStr;
                global.KlineDownLoadSite = result.KLineDownLoadWebSite;
            }
            return result;
        }

        void LoginAs(string user)
        {
            ErrorModel_out error;
            Assert.True(Login(user, "123456", out error).IsSucc);
        }

        ResultModel_out Depute(int productId, bool isBuy, decimal price, int count)
        {
            ErrorModel_out error;
            ResultModel_out result = Call<DeputeModel_in, ResultModel_out>("Depute", new DeputeModel_in { ProductId = productId, IsDepute = true, IsBuy = isBuy, Price = price, Count = count }, out error);
            // A refused order comes back as a result with IsSucc false, not as an error reply, so
            // callers check IsSucc themselves.
            Assert.Null(error);
            return result;
        }

        /// <summary>Runs a TradeTotalLoader load and waits for its event.</summary>
        static void Load(Action<TradeTotalLoader, Action> subscribe, Action<TradeTotalLoader> load)
        {
            // The loader comes from GlobalSingleton.CreateInstance(). subscribe receives it
            // together with done.Set, so the caller can hook the matching success event and unhook
            // it afterwards.
            TradeTotalLoader loader = GlobalSingleton.CreateInstance().TradeTotalLoader;
            var done = new ManualResetEventSlim();
            subscribe(loader, done.Set);
            load(loader);
            Assert.True(done.Wait(10000));
        }

        static List<DeputyModel_out> OpenOrders()
        {
            TradeTotalLoader loader = null;
            DeputeLoadSuccHandler handler = null;
            // The handler is kept so it can be removed, so repeated calls do not pile up handlers
            // on the loader.
            Load((l, set) => { loader = l; handler = () => set(); l.DeputeLoadSucc += handler; }, l => l.LoadDepute(""));
            loader.DeputeLoadSucc -= handler;
            return loader.GetAllDeputes();
        }

        [Fact]
        public void Login_AcceptsTheRightPasswordAndRefusesAWrongOne()
        {
            ErrorModel_out error;
            // A wrong password gives no result, only an error with code AUTH and a non-empty
            // message.
            Assert.Null(Login("alice", "wrong", out error));
            Assert.Equal("AUTH", error.ErrorCode);
            Assert.False(string.IsNullOrEmpty(error.ErrorMsg));

            LoginResultModel_out result = Login("alice", "123456", out error);
            Assert.True(result.IsSucc);
            Assert.Equal(1001, result.CustomerId);
            Assert.False(string.IsNullOrEmpty(result.SignStr));
            // The K-line site reported at login is the server's HTTP address, built from the port
            // StandIn chose.
            Assert.Equal(standIn.Site, result.KLineDownLoadWebSite);

            // Replacing the sign string after a good login makes the next signed request fail with
            // AUTH.
            global.SignStr = "forged";
            Call<ModelInBase, CustomerInfoModel_out>("CustomerInfo", new ModelInBase(), out error);
            Assert.Equal("AUTH", error.ErrorCode);
        }

        [Fact]
        public void ProductLoader_FillsThePool()
        {
            LoginAs("alice");
            var loader = new ProductLoader();
            var categories = new ManualResetEventSlim();
            var products = new ManualResetEventSlim();
            loader.LoadCategorySucc += m => categories.Set();
            loader.LoadProductSucc += m => products.Set();
            loader.Load();
            Assert.True(categories.Wait(10000) && products.Wait(10000));
            Assert.Equal(new[] { "100001", "100002", "200001", "200002" }, global.ProductPoolCache.GetAllProduct().Select(p => p.Code).OrderBy(c => c));
            Assert.Contains(global.ProductPoolCache.GetAllCategory(), c => c.Id == 2);
            // After loading, the current product is expected to be the first product in the pool.
            Assert.Equal(global.ProductPoolCache.GetAllProduct()[0].Id, global.CurrentProductId);
        }

        [Fact]
        public void Depute_BuyAndCrossingSellEndInPositionsDoneTotalsAndMoney()
        {
            LoginAs("alice");
            // alice bids 100 at 12.50. Her next bid, at 99 for 1 unit, comes back as a refused
            // result and not as an error.
            Assert.True(Depute(1, true, 12.50m, 100).IsSucc);
            Assert.False(Depute(1, true, 99m, 1).IsSucc);

            LoginAs("bob");
            // bob's sell of 60 at 12.40 crosses alice's 12.50 bid, so 60 units trade and 40 of
            // alice's order stay open.
            Assert.True(Depute(1, false, 12.40m, 60).IsSucc);
            TradeTotalLoader loader = global.TradeTotalLoader;
            PositionLoadSuccHandler onPosition = null;
            Load((l, set) => { onPosition = () => set(); l.PositionLoadSucc += onPosition; }, l => l.LoadPosition());
            loader.PositionLoadSucc -= onPosition;
            // bob's position falls to 940, which means he started with 1000 of product 100001
            // (1000 - 60).
            Assert.Equal(940, loader.GetPosition("100001").AllCount);

            LoginAs("alice");
            Load((l, set) => { onPosition = () => set(); l.PositionLoadSucc += onPosition; }, l => l.LoadPosition());
            loader.PositionLoadSucc -= onPosition;
            Assert.Equal(60, loader.GetPosition("100001").AllCount);
            DoneTotalLoadSuccHandler onDone = null;
            Load((l, set) => { onDone = () => set(); l.DoneTotalLoadSucc += onDone; }, l => l.LoadDoneTotal());
            loader.DoneTotalLoadSucc -= onDone;
            Assert.Equal(60, loader.GetAllDoneTotals().Single(d => d.ProductCode == "100001").BuyCount);
            CustomerInfoLoadSuccHandler onInfo = null;
            Load((l, set) => { onInfo = () => set(); l.CustomerInfoLoadSucc += onInfo; }, l => l.LoadCustomerInfo());
            loader.CustomerInfoLoadSucc -= onInfo;
            // The whole order's cost leaves available money. The 60 filled at 12.50 cost 750 and
            // the 40 still open freeze 40 × 12.50 = 500, so 100000 - 1250 = 98750.
            Assert.Equal(100000m - 100 * 12.50m, loader.AllMoney());
            Assert.Equal(40 * 12.50m, decimal.Parse(loader.GetCustomerInfo().FrozenMoney));
            Assert.Equal(40, OpenOrders().Single().DeputingCount);
        }

        [Fact]
        public void CancelVariants_RemoveTheirOrdersFromGetDepute()
        {
            LoginAs("bob");
            Depute(1, true, 12.00m, 1);
            Depute(1, true, 12.01m, 1);
            Depute(2, false, 26.00m, 1);
            Depute(2, false, 26.01m, 1);
            Depute(3, true, 57.00m, 1);
            // Five orders are open across products 1, 2 and 3: three buys and two sells.
            Assert.Equal(5, OpenOrders().Count);
            ErrorModel_out error;

            // CancelLastDepute removes the 57.00 buy, which was the last order placed.
            Assert.True(Call<ModelInBase, ResultModel_out>("CancelLastDepute", new ModelInBase(), out error).IsSucc);
            Assert.DoesNotContain(OpenOrders(), d => d.Price == 57.00m);

            int id = OpenOrders().Single(d => d.Price == 12.00m).Id;
            Assert.True(Call<CancelDeputeModel_in, ResultModel_out>("CancelDepute", new CancelDeputeModel_in { DeputeId = id }, out error).IsSucc);
            Assert.Equal(new[] { 12.01m, 26.00m, 26.01m }, OpenOrders().Select(d => d.Price).OrderBy(p => p));

            // Type 0 leaves only the two product 2 sells at 26.00 and 26.01, so it removed the
            // remaining 12.01 buy. Type 1 then removes those sells.
            Assert.True(Call<CancelAllDeputeModel_in, ResultModel_out>("CancelAllDepute", new CancelAllDeputeModel_in { Type = 0 }, out error).IsSucc);
            Assert.Equal(new[] { "卖", "卖" }, OpenOrders().Select(d => d.TradeType));
            Assert.True(Call<CancelAllDeputeModel_in, ResultModel_out>("CancelAllDepute", new CancelAllDeputeModel_in { Type = 1 }, out error).IsSucc);
            Assert.Empty(OpenOrders());

            Depute(1, true, 12.00m, 1);
            Depute(2, false, 26.00m, 1);
            // Type -1 removes both a buy and a sell in one call.
            Assert.True(Call<CancelAllDeputeModel_in, ResultModel_out>("CancelAllDepute", new CancelAllDeputeModel_in { Type = -1 }, out error).IsSucc);
            Assert.Empty(OpenOrders());
            // With no open orders left, CancelLastDepute is expected to fail.
            Assert.False(Call<ModelInBase, ResultModel_out>("CancelLastDepute", new ModelInBase(), out error).IsSucc);
        }

        [Fact]
        public void KLineProcesser_ReadsTheHttpSite()
        {
            LoginAs("alice");
            var processer = new KLineProcesser();
            List<KLineModel> bars;
            // Asks for product 1, daily period, 30 bars. They must come back in strictly rising
            // time order, with Low and High bounding Open and Close.
            processer.LoadByNum(1, (int)PeriodType.D, 30, out bars);
            Assert.Equal(30, bars.Count);
            Assert.True(bars.Zip(bars.Skip(1), (a, b) => a.time < b.time).All(x => x));
            Assert.All(bars, b => Assert.True(b.Low <= b.Open && b.Open <= b.High && b.Low <= b.Close && b.Close <= b.High));

            decimal previousClose = 0;
            // LoadMinute fills previousClose through the ref parameter, and the minute bars are
            // expected to start on today's date.
            processer.LoadMinute(1, Util.ToUnixTimp(DateTime.Now), out bars, ref previousClose);
            Assert.Equal(12.30m, previousClose);
            Assert.NotEmpty(bars);
            Assert.Equal(DateTime.Today, Util.UnixToTime(bars[0].time).Date);

            // Product 4 has no bars, and the call gives an empty list without throwing.
            processer.LoadByNum(4, (int)PeriodType.D, 30, out bars);
            Assert.Empty(bars);
        }
    }
}
