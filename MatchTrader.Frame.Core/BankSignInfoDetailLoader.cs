/*
 * Fetches the detailed bank signing information through the LoadSignInfoDetail controller and
 * reports the outcome through events. LoadSignInfo builds a new FuncCall for each request and
 * wires up its two callbacks. Both callbacks clear the isLoading flag; one forwards a successful
 * result and the other forwards the error message.
 */
using System.Collections.Generic;
using Galnelix.Framework.WinFormMVC;
using MatchServer.Model;
using Galnelix.Framework.Communication;
using Newtonsoft.Json;
using MatchTrader.NetCore;
using System.Windows.Forms;

namespace MatchTrader.Frame.Core
{
    public class BankSignInfoDetailLoader  
    {

        #region 事件
        public event LoadBankSignDetailSuccHandler LoadBankSignDetailSucc;
        public event NoticeHandler LoadError;
        #endregion

        #region 公有方法
        public void LoadSignInfo()
        {
            // Only one request runs at a time, so a call made while one is pending is ignored
            // rather than queued.
            if (isLoading == true)//正在调用
            {
                return;
            }
            isLoading = true;
            FuncCall<ModelInBase, BankSignInfoDetailModel_out> loadFunc
                 = new FuncCall<ModelInBase, BankSignInfoDetailModel_out>();
            loadFunc.FuncError += new FuncErrorHandler(loadFunc_FuncError);
            loadFunc.FuncResult += new FuncResultHandler<BankSignInfoDetailModel_out>(loadFunc_FuncResult);

            Dictionary<string, string> errorMsgDict = new Dictionary<string,string>();


            loadFunc.Call("LoadSignInfoDetail", new ModelInBase(), out errorMsgDict);
        }
        #endregion

        #region FuncCall回调函数
        /// <summary>
        /// 返回结果信息处理
        /// </summary>
        void loadFunc_FuncResult(BankSignInfoDetailModel_out result)
        {
            isLoading = false;
            // A reply whose IsSucc is false raises no event at all, so subscribers hear nothing
            // back for that request.
            if (result.IsSucc)
            {
                //返回数据正确,数据返回
                if (this.LoadBankSignDetailSucc != null)
                {
                    this.LoadBankSignDetailSucc(result);
                }

            }
        }
        /// <summary>
        /// 失败结果信息处理
        /// </summary>
        void loadFunc_FuncError(ErrorModel_out error)
        {
            // Handlers may run off the UI thread, because FuncCall raises send failures from the
            // thread pool.
            isLoading = false;
            if (this.LoadError != null)
            {
                this.LoadError(error.ErrorMsg);
            }
        }
        #endregion
        /// <summary>
        /// 是否正在调用LoadSignInfo
        /// </summary>
        bool isLoading = false;
    }
}
