/*
 * Keeps the client's latest snapshot of four trade data sets: positions, deputes, done totals and
 * account info. Each Load method sends a named remote function through a new FuncCall. That call's
 * result handler swaps in the new data under the set's own lock object and then raises that set's
 * success event. Every failure is reported through the single LoadErr event with the server's
 * message. Readers use the Get methods, which lock the same object and hand back new model objects
 * built field by field, so callers never hold the loader's own list or list items (GetCustomerInfo
 * instead returns a Clone or an empty model).
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MatchServer.Model;
using Galnelix.Framework.WinFormMVC;
namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// 持仓数据加载完成
    /// </summary>
    public delegate void PositionLoadSuccHandler();
    /// <summary>
    /// 委托数据加载完成
    /// </summary>
    public delegate void DeputeLoadSuccHandler();
    /// <summary>
    /// 总成交数据加载完成
    /// </summary>
    public delegate void DoneTotalLoadSuccHandler();
    /// <summary>
    /// 账户信息数据加载完成
    /// </summary>
    public delegate void CustomerInfoLoadSuccHandler();
    /// <summary>
    /// 交易数据加载类
    /// </summary>
    public class TradeTotalLoader
    {
        /// <summary>
        /// Replaced as a whole by doneFunc_FuncResult under doneTotalObj and read only through
        /// GetAllDoneTotals.
        /// </summary>
        List<DoneTotalModel_out> DoneTotalList { get; set; }

        /// <summary>
        /// Set to an empty model in the constructor, so GetCustomerInfo and AllMoney have an object
        /// to read before the first account load returns.
        /// </summary>
        CustomerInfoModel_out CustomerInfo { get; set; }

        /// <summary>
        /// Replaced as a whole by loadPositionFunc_FuncResult under positionObj; each position
        /// getter reads it under the same lock.
        /// </summary>
        List<PositionModel_out> PositionList { get; set; }

        /// <summary>
        /// Replaced as a whole by loadDeputeFunc_FuncResult under deputeObj; GetAllDeputes and the
        /// buy and sell filters read it under that lock.
        /// </summary>
        List<DeputyModel_out> DeputeList { get; set; }
        /// <summary>
        /// 外部注册的持仓数据加载成功回调函数，当持仓数据加载完成后会调用其中的函数
        /// </summary>
        public event PositionLoadSuccHandler PositionLoadSucc;

        /// <summary>
        /// 外部注册的委托数据加载成功回调函数，当委托数据加载完成后会调用其中的函数
        /// </summary>
        public event DeputeLoadSuccHandler DeputeLoadSucc;

        /// <summary>
        /// 数据加载出错时将调用其中的函数
        /// </summary>
        public event NoticeHandler LoadErr;

        /// <summary>
        /// 账户信息数据加载完成后将调用其中的函数
        /// </summary>
        public event CustomerInfoLoadSuccHandler CustomerInfoLoadSucc;

        /// <summary>
        /// 成交数据锁对象
        /// </summary>
        public object doneTotalObj = new object();
        /// <summary>
        /// 账户信息数据锁对象
        /// </summary>
        public object customerInfoObj = new object();
        /// <summary>
        /// 持仓数据锁对象
        /// </summary>
        public object positionObj = new object();
        /// <summary>
        /// 委托数据锁对象
        /// </summary>
        public object deputeObj = new object();
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public TradeTotalLoader()
        {
            // The empty starting values let every getter return an empty list, dictionary or model
            // before any load has completed, instead of iterating a null list.
            PositionList = new List<PositionModel_out>();
            DeputeList = new List<DeputyModel_out>();
            DoneTotalList = new List<DoneTotalModel_out>();
            CustomerInfo = new CustomerInfoModel_out();
        }
        /// <summary>
        /// 加载所有数据
        /// </summary>
        public void LoadAll()
        {
            // The four loads share no state, so this order only sets the order in which the
            // requests are sent. Each one reports through its own success event or through
            // LoadErr, so a subscriber cannot tell from one event that the others have finished.
            LoadDepute();
            LoadPosition();
            LoadDoneTotal();
            LoadCustomerInfo();
        }
        /// <summary>
        /// 加载账户信息数据
        /// </summary>
        public void LoadCustomerInfo()
        {
            // A new FuncCall is built on each load, so the handlers attach to that object alone.
            // Calling LoadCustomerInfo again does not add a second subscription to an earlier
            // call.
            FuncCall<ModelInBase, CustomerInfoModel_out> loadCustomerInfoFunc = new FuncCall<ModelInBase, CustomerInfoModel_out>();

            loadCustomerInfoFunc.FuncError += new FuncErrorHandler(loadCustomerInfoFunc_FuncError);
            loadCustomerInfoFunc.FuncResult += new FuncResultHandler<CustomerInfoModel_out>(loadCustomerInfoFunc_FuncResult);

            Dictionary<string, string> result;
            // "CustomerInfo" names the remote function. The out dictionary is never read after the
            // call.
            loadCustomerInfoFunc.Call("CustomerInfo", new ModelInBase(), out result);
        }
        #region 账户信息
        /// <summary>
        /// Swaps the reference under customerInfoObj and raises the event only after the lock is
        /// released. Subscribers that read back through GetCustomerInfo take the lock afresh and
        /// see the new value.
        /// </summary>
        void loadCustomerInfoFunc_FuncResult(CustomerInfoModel_out result)
        {
            lock (customerInfoObj)
            {
                // The result is stored as it arrives. If it is null, GetCustomerInfo still returns
                // an empty model because of its null check.
                CustomerInfo = result;
            }
            //执行账户信息数据加载完成回调
            if (CustomerInfoLoadSucc != null)
            {
                // Runs on whatever thread FuncCall raised FuncResult on. Subscribers that touch
                // controls have to take that into account.
                CustomerInfoLoadSucc();
            }
        }

        /// <summary>
        /// Only ErrorMsg is forwarded. With no LoadErr subscriber the error is dropped, and the
        /// previous account snapshot stays in place.
        /// </summary>
        void loadCustomerInfoFunc_FuncError(ErrorModel_out error)
        {
            if (LoadErr != null)
            {
                LoadErr(error.ErrorMsg);
            }
        }
        #endregion

        #region 成交反馈
        /// <summary>
        /// 加载成交数据
        /// </summary>
        public void LoadDoneTotal()
        {
            // The done-total call returns a ListModel_out wrapper; only its ItemCollection is
            // kept.
            FuncCall<ModelInBase, ListModel_out<DoneTotalModel_out>> loadDoneTotalFunc = new FuncCall<ModelInBase, ListModel_out<DoneTotalModel_out>>();

            loadDoneTotalFunc.FuncError += new FuncErrorHandler(doneFunc_FuncError);
            loadDoneTotalFunc.FuncResult += new FuncResultHandler<ListModel_out<DoneTotalModel_out>>(doneFunc_FuncResult);

            Dictionary<string, string> result;

            // "DoneTotal" names the remote function, and it is sent with an empty ModelInBase.
            loadDoneTotalFunc.Call("DoneTotal", new ModelInBase(), out result);
        }
        /// <summary>
        /// Same pattern as the account handler: the list is replaced under doneTotalObj, and
        /// DoneTotalLoadSucc is raised after the lock is released.
        /// </summary>
        void doneFunc_FuncResult(ListModel_out<DoneTotalModel_out> result)
        {
            lock (doneTotalObj)
            {
                // ItemCollection is stored by reference, not copied. GetAllDoneTotals copies each
                // item when it reads.
                DoneTotalList = result.ItemCollection;
            }
            //执行总成交数据加载完成回调
            if (DoneTotalLoadSucc != null)
            {
                // DoneTotalLoadSucc is declared further down, in the total-done region, and not
                // beside the other events.
                DoneTotalLoadSucc();
            }
        }

        /// <summary>
        /// Same forwarding as the other error handlers: the message goes to LoadErr, and the list
        /// held before keeps its old contents.
        /// </summary>
        void doneFunc_FuncError(ErrorModel_out error)
        {
            if (LoadErr != null)
            {
                LoadErr(error.ErrorMsg);
            }
        }
        #endregion

        #region 委托
        /// <summary>
        /// 加载委托数据
        /// </summary>
        public void LoadDepute(string code = "")
        {
            // Unlike the other loads, this one sends a LoadDeputeModel_in so it can carry a
            // product code.
            FuncCall<LoadDeputeModel_in, ListModel_out<DeputyModel_out>> loadDeputeFunc = new FuncCall<LoadDeputeModel_in, ListModel_out<DeputyModel_out>>();

            loadDeputeFunc.FuncError += new FuncErrorHandler(loadDeputeFunc_FuncError);
            loadDeputeFunc.FuncResult += new FuncResultHandler<ListModel_out<DeputyModel_out>>(loadDeputeFunc_FuncResult);

            Dictionary<string, string> result;
            // The code argument goes out as Code. LoadAll calls this with the default parameter
            // value.
            loadDeputeFunc.Call("GetDepute", new LoadDeputeModel_in { Code = code }, out result);
        }

        /// <summary>
        /// The current DeputeList is left unchanged on error. Only the message reaches LoadErr
        /// subscribers.
        /// </summary>
        void loadDeputeFunc_FuncError(ErrorModel_out error)
        {
            if (LoadErr != null)
            {
                LoadErr(error.ErrorMsg);
            }
        }
        #endregion

        #region 持仓
        /// <summary>
        /// 加载持仓数据
        /// </summary>
        public void LoadPosition()
        {
            // Request model is an empty ModelInBase; the result is a list wrapper whose
            // ItemCollection replaces PositionList.
            FuncCall<ModelInBase, ListModel_out<PositionModel_out>> loadPositionFunc = new FuncCall<ModelInBase, ListModel_out<PositionModel_out>>();
            loadPositionFunc.FuncError += new FuncErrorHandler(loadPositionFunc_FuncError);
            loadPositionFunc.FuncResult += new FuncResultHandler<ListModel_out<PositionModel_out>>(loadPositionFunc_FuncResult);
            Dictionary<string, string> result;

            // "Position" names the remote function.
            loadPositionFunc.Call("Position", new ModelInBase(), out result);
        }

        /// <summary>
        /// The current PositionList stays in place on error. Only the message reaches LoadErr
        /// subscribers.
        /// </summary>
        void loadPositionFunc_FuncError(ErrorModel_out error)
        {
            if (LoadErr != null)
            {
                LoadErr(error.ErrorMsg);
            }
        }
        /// <summary>
        /// 获取单个持仓
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public PositionModel_out GetPosition(string code)
        {
            // Stays null when no position has the given code, so callers must check for null.
            PositionModel_out result = null;
            lock (positionObj)
            {
                for (int i = 0; i < PositionList.Count; i++)
                {
                    PositionModel_out model = PositionList[i];
                    // Exact, case-sensitive string equality. Only the first matching position is
                    // used because of the break below.
                    if (model.ProductCode == code)
                    {
                        // The caller gets a new object, so changing it does not alter the stored
                        // position.
                        result = new PositionModel_out
                        {
                            AvgPrice = model.AvgPrice,
                            Id = model.Id,
                            Count = model.Count,
                            HoldProfit = model.HoldProfit,
                            MarketValue = model.MarketValue,
                            ProductCode = model.ProductCode,
                            ProductId = model.ProductId,
                            ProductName = model.ProductName,
                            ProfitRate = model.ProfitRate,
                            Timestamp = model.Timestamp,
                            AllCount = model.AllCount
                        };
                        // Stops at the first match. This differs from GetPositionCodeDict, where a
                        // later duplicate code overwrites an earlier one.
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 获取总资产
        /// </summary>
        /// <returns></returns>
        public decimal AllMoney()
        {
            // 0 while Money is null or not a number, for example before the first account load
            // returns.
            decimal money;
            // Reads CustomerInfo without taking customerInfoObj, so it parses whichever reference
            // is current. Parsing uses the current culture: "12.50" gives 12.50, and a failed
            // parse leaves money at 0.
            decimal.TryParse(CustomerInfo.Money, out money);
            return money;
        }
        /// <summary>
        /// 获取以品种代码作为索引值的持仓字典
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, PositionModel_out> GetPositionCodeDict()
        {
            // A new dictionary holding new position objects, so callers may modify it freely.
            Dictionary<string, PositionModel_out> result = new Dictionary<string, PositionModel_out>();
            lock (positionObj)
            {
                foreach (PositionModel_out model in PositionList)
                {
                    // The indexer assignment lets a later position with the same ProductCode
                    // replace an earlier one. With codes "A" (Id 1) then "A" (Id 2), the entry
                    // holds the copy of Id 2.
                    result[model.ProductCode] = new PositionModel_out
                    {
                        AvgPrice = model.AvgPrice,
                        Count = model.Count,
                        HoldProfit = model.HoldProfit,
                        Id = model.Id,
                        MarketValue = model.MarketValue,
                        ProductCode = model.ProductCode,
                        ProductName = model.ProductName,
                        ProfitRate = model.ProfitRate,
                        Timestamp = model.Timestamp,
                        ProductId = model.ProductId,
                        AllCount = model.AllCount
                    };
                }
            }
            return result;
        }
        /// <summary>
        /// 获取以持仓Id作为索引值的持仓字典
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, PositionModel_out> GetPositionIdDict()
        {
            // Same as GetPositionCodeDict but keyed by Id. A duplicate Id keeps the last position
            // in list order.
            Dictionary<int, PositionModel_out> result = new Dictionary<int, PositionModel_out>();
            lock (positionObj)
            {
                foreach (PositionModel_out model in PositionList)
                {
                    // Every field copied here matches the code-keyed dictionary, so both views
                    // show the same values for a position.
                    result[model.Id] = new PositionModel_out
                    {
                        AvgPrice = model.AvgPrice,
                        Count = model.Count,
                        HoldProfit = model.HoldProfit,
                        Id = model.Id,
                        MarketValue = model.MarketValue,
                        ProductCode = model.ProductCode,
                        ProductName = model.ProductName,
                        ProfitRate = model.ProfitRate,
                        Timestamp = model.Timestamp,
                        ProductId = model.ProductId,
                        AllCount = model.AllCount
                    };
                }
            }
            return result;
        }
        #endregion

        #region 总成交
        /// <summary>
        /// 加载总成交数据结束后将调用其中的函数
        /// </summary>
        public event DoneTotalLoadSuccHandler DoneTotalLoadSucc;
        /// <summary>
        /// 获取所有成交
        /// </summary>
        /// <returns></returns>
        public List<DoneTotalModel_out> GetAllDoneTotals()
        {
            // An empty list is returned when no done totals have loaded yet.
            List<DoneTotalModel_out> result = new List<DoneTotalModel_out>();
            lock (doneTotalObj)
            {
                foreach (DoneTotalModel_out model in DoneTotalList)
                {
                    // Copies every listed field, CollectDate included, so the caller's list is
                    // detached from DoneTotalList.
                    result.Add(new DoneTotalModel_out
                    {
                        BuyAvgPrice = model.BuyAvgPrice,
                        BuyCharge = model.BuyCharge,
                        BuyCount = model.BuyCount,
                        ProductCode = model.ProductCode,
                        ProductName = model.ProductName,
                        SellAvgPrice = model.SellAvgPrice,
                        SellCharge = model.SellCharge,
                        SellCount = model.SellCount,
                        Timestamp = model.Timestamp,
                        TotalCharge = model.TotalCharge,
                        TotalCount = model.TotalCount,
                        CollectDate = model.CollectDate
                    });
                }
            }
            return result;
        }
        #endregion

        #region 委托
        /// <summary>
        /// 获取买入委托
        /// </summary>
        /// <returns></returns>
        public List<DeputyModel_out> GetAllBuyDeputes()
        {
            // Holds copies of the buy deputes only, in DeputeList order.
            List<DeputyModel_out> result = new List<DeputyModel_out>();
            lock (deputeObj)
            {
                foreach (DeputyModel_out model in DeputeList)
                {
                    // Exact match on the literal 买. A depute whose TradeType is neither this nor 卖
                    // appears only in GetAllDeputes.
                    if (model.TradeType == "买")
                    {
                        result.Add(new DeputyModel_out
                        {
                            Count = model.Count,
                            DeputingCount = model.DeputingCount,
                            Id = model.Id,
                            Price = model.Price,
                            ProductCode = model.ProductCode,
                            ProductName = model.ProductName,
                            SysCreateTime = model.SysCreateTime,
                            Timestamp = model.Timestamp,
                            TradeType = model.TradeType
                        });
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 获取卖出委托
        /// </summary>
        /// <returns></returns>
        public List<DeputyModel_out> GetAllSellDeputes()
        {
            List<DeputyModel_out> result = new List<DeputyModel_out>();
            lock (deputeObj)
            {
                foreach (DeputyModel_out model in DeputeList)
                {
                    // Exact match on the literal 卖. This mirrors the buy filter, and it is the
                    // only difference between the two methods.
                    if (model.TradeType == "卖")
                    {
                        result.Add(new DeputyModel_out
                        {
                            Count = model.Count,
                            DeputingCount = model.DeputingCount,
                            Id = model.Id,
                            Price = model.Price,
                            ProductCode = model.ProductCode,
                            ProductName = model.ProductName,
                            SysCreateTime = model.SysCreateTime,
                            Timestamp = model.Timestamp,
                            TradeType = model.TradeType
                        });
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 获取委托
        /// </summary>
        /// <returns></returns>
        public List<DeputyModel_out> GetAllDeputes()
        {
            // Returns every depute, whatever its TradeType, as new objects in list order.
            List<DeputyModel_out> result = new List<DeputyModel_out>();
            lock (deputeObj)
            {
                foreach (DeputyModel_out model in DeputeList)
                {
                    // Copies the same nine fields as the buy and sell filters.
                    result.Add(new DeputyModel_out
                    {
                        Count = model.Count,
                        DeputingCount = model.DeputingCount,
                        Id = model.Id,
                        Price = model.Price,
                        ProductCode = model.ProductCode,
                        ProductName = model.ProductName,
                        SysCreateTime = model.SysCreateTime,
                        Timestamp = model.Timestamp,
                        TradeType = model.TradeType
                    });
                }
            }
            return result;
        }
        /// <summary>
        /// 获取所有持仓
        /// </summary>
        /// <returns></returns>
        public List<PositionModel_out> GetAllPositions()
        {
            // Returns copies of all positions in list order; an empty list before the first
            // position load.
            List<PositionModel_out> result = new List<PositionModel_out>();
            lock (positionObj)
            {
                foreach (PositionModel_out model in PositionList)
                {
                    result.Add(new PositionModel_out
                    {
                        AvgPrice = model.AvgPrice,
                        Count = model.Count,
                        HoldProfit = model.HoldProfit,
                        Id = model.Id,
                        MarketValue = model.MarketValue,
                        ProductCode = model.ProductCode,
                        ProductName = model.ProductName,
                        ProfitRate = model.ProfitRate,
                        Timestamp = model.Timestamp,
                        ProductId = model.ProductId,
                        AllCount = model.AllCount
                    });
                }
            }
            return result;
        }
        /// <summary>
        /// 获取账户信息
        /// </summary>
        /// <returns></returns>
        public CustomerInfoModel_out GetCustomerInfo()
        {
            // Starts as a new empty model, so the caller gets a non-null result even when
            // CustomerInfo is null.
            CustomerInfoModel_out result = new CustomerInfoModel_out();
            lock (customerInfoObj)
            {
                if (CustomerInfo != null)
                {
                    // Returns the model's own Clone. Whatever that copy shares with the stored
                    // model is decided by Clone.
                    result = CustomerInfo.Clone();
                }
            }
            return result;
        }
        #endregion

        #region 加载委托数据结束
        /// <summary>
        /// 加载委托数据结束
        /// </summary>
        /// <param name="result"></param>
        public void loadDeputeFunc_FuncResult(ListModel_out<DeputyModel_out> result)
        {
            // Public, so outside code can also push a depute list through this path. Doing so
            // replaces DeputeList under deputeObj and raises DeputeLoadSucc.
            lock (deputeObj)
            {
                DeputeList = result.ItemCollection;
            }
            //执行委托数据加载完成回调
            if (DeputeLoadSucc != null)
            {
                // Raised outside the lock, so subscribers can call GetAllDeputes without waiting
                // on this method.
                DeputeLoadSucc();
            }
        }
        #endregion

        #region 加载持仓数据结束
        /// <summary>
        /// 加载持仓数据结束
        /// </summary>
        /// <param name="result"></param>
        public void loadPositionFunc_FuncResult(ListModel_out<PositionModel_out> result)
        {
            // Public like the depute handler, so a position list can be supplied from outside.
            // That list then replaces PositionList and raises PositionLoadSucc.
            lock (positionObj)
            {
                PositionList = result.ItemCollection;
            }
            //执行持仓数据加载完成回调
            if(PositionLoadSucc != null)
            {
                // Subscribers reading through the position getters see the list stored just above.
                PositionLoadSucc();
            }
        }
        #endregion
    }
}
