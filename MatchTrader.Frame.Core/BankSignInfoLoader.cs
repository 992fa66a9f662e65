/*
 * Requests the bank signing information through the LoadSignInfo controller using a guard flag and
 * a new FuncCall per request. The two callbacks reset the flag and raise either LoadBankSignSucc
 * or LoadError.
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
    public class BankSignInfoLoader  
    {

        #region 事件
        public event LoadBankSignSuccHandler LoadBankSignSucc;
        public event NoticeHandler LoadError;
        #endregion

        #region 公有方法
        public void LoadSignInfo()
        {
            if (isLoading == true)//正在调用
            {
                return;
            }
            // The flag is set before the request is built, and only the result or error callback
            // clears it again.
            isLoading = true;
            FuncCall<ModelInBase, BankSignInfoModel_out> loadFunc
                 = new FuncCall<ModelInBase, BankSignInfoModel_out>();
            loadFunc.FuncError += new FuncErrorHandler(loadFunc_FuncError);
            loadFunc.FuncResult += new FuncResultHandler<BankSignInfoModel_out>(loadFunc_FuncResult);

  
            Dictionary<string, string> errorMsgDict = new Dictionary<string,string>();

      
            // The out dictionary receives the validation messages but is not read here. The
            // returned timestamp is also discarded, since the FuncCall instance matches replies to
            // it itself.
            loadFunc.Call("LoadSignInfo", new ModelInBase(), out errorMsgDict);

           
            


        }
        #endregion

        #region FuncCall回调函数
        /// <summary>
        /// 返回结果信息处理
        /// </summary>
        void loadFunc_FuncResult(BankSignInfoModel_out result)
        {
            isLoading = false;
            if (result.IsSucc)
            {
                //返回数据正确,数据返回
                if (this.LoadBankSignSucc != null)
                {
                    this.LoadBankSignSucc(result);
                }

            }
        }
        /// <summary>
        /// 失败结果信息处理
        /// </summary>
        void loadFunc_FuncError(ErrorModel_out error)
        {
            isLoading = false;
            if (this.LoadError != null)
            {
                // Only the message text reaches subscribers; the ErrorCode, such as NET for a
                // failed send, is dropped.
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
