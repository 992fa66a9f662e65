/*
 * Sends one signed request to the server and turns its JSON reply into a typed result or an error
 * event. Call fills the input model's system fields, signs its properties with an MD5 digest,
 * validates them, and passes the URL-encoded string to the shared TCP connection along with a new
 * GUID as the timestamp. FuncDataReceive matches replies to that timestamp, reading each one as an
 * error first and as OUT second. Because the timestamp is stored per instance, a newer Call on the
 * same object makes it ignore replies to the earlier request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Galnelix.Framework.WinFormMVC;
using MatchTrader.Model;
using MatchTrader.NetCore;
using Galnelix.Framework.Communication;
using Newtonsoft.Json;
using System.Reflection;
using System.Windows.Forms;
using MatchServer.Model;
namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// 键-服务端响应
    /// </summary>
    public class FuncCall<IN, OUT>
        where IN : ModelInBase
        where OUT : ModelOutBase
    {
        public string Call(string controller, IN model_in, out Dictionary<string, string> errorMsgDictionary)
        {
            timestamp = Guid.NewGuid().ToString();
            model_in.Sys_Controller = controller;//服务端controller
            model_in.Sys_Timestamp = timestamp;
            model_in.Sys_CustomerId = globalSingleTon.CustomerId;
            model_in.Sys_UserName = globalSingleTon.UserName == null ? "-" : globalSingleTon.UserName;
            string keyStr = globalSingleTon.SignStr;
            // Before a customer is known (CustomerId 0), the request is signed with the password
            // hash; after that it is signed with the session's SignStr.
            if (globalSingleTon.CustomerId == 0)
            {
                keyStr = globalSingleTon.PasswordMD5;
            }

            // Sys_Key holds the raw key only briefly: SplitParam reads it with the other
            // properties and then replaces that entry with the digest.
            model_in.Sys_Key = keyStr;
            Dictionary<string, string> paramDict = SplitParam(model_in, keyStr);

            // If validation fails, nothing is sent and no event is raised; the caller finds the
            // reasons in errorMsgDictionary.
            if (model_in.Validate(paramDict, out errorMsgDictionary))
            {
                string content = Util.DictionaryToUrl(paramDict);
                try
                {
                    globalSingleTon.TCPSingleton.FuncSend(content, timestamp, FuncDataReceive);
                }
                catch (Exception ex)
                {
                    // A request that cannot be sent is answered with an error, on the thread pool
                    // as a reply would be.
                    ErrorModel_out error = new ErrorModel_out { ErrorCode = "NET", ErrorMsg = ex.Message, Timestamp = timestamp };
                    if (this.FuncError != null)
                    {
                        System.Threading.ThreadPool.QueueUserWorkItem(state => this.FuncError(error));
                    }
                }
            }
            return timestamp;
        }

        public event FuncResultHandler<OUT> FuncResult;

        public event FuncErrorHandler FuncError;


        void FuncDataReceive(ReceiveData data)
        {
            #region 判断返回错误
            // Replies are processed only while FuncResult has a subscriber; with only FuncError
            // subscribed, even error replies are dropped.
            if (this.FuncResult != null)
            {
                
                bool isReturnError = false;
                try
                {
                    // A reply counts as an error only if its Timestamp matches and its ErrorCode
                    // is non-null. A reply without ErrorCode falls through to the OUT parse.
                    ErrorModel_out error = JsonConvert.DeserializeObject<ErrorModel_out>(data.Data);
                    if (string.Compare(error.Timestamp, timestamp) == 0)
                    {
                        if (this.FuncError != null && error.ErrorCode != null)
                        {
                            this.FuncError(error);
                            isReturnError = true;
                        }
                    }
                }
                catch
                {
                }

                if (!isReturnError)
                {
                    //返回数据,非错误
                    try
                    {
                        // Parse failures and replies carrying another timestamp are ignored
                        // without any event.
                        OUT model_out = JsonConvert.DeserializeObject<OUT>(data.Data);
                        if (string.Compare(model_out.Timestamp, timestamp) == 0)
                        {
                            if (this.FuncResult != null)
                            {
                                this.FuncResult(model_out);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            
            #endregion
        }

        /// <summary>
        /// 实体对象分割成字典
        /// </summary>
        private Dictionary<string, string> SplitParam(IN model_in, string hashKey)
        {
            Dictionary<string, string> paramDict = new Dictionary<string, string>();
            Type type = model_in.GetType();
            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                string valueStr = "";
                try
                {
                    // A null property value makes ToString throw, and the catch leaves that entry
                    // as an empty string.
                    object value = property.GetValue(model_in, null);
                    if (value is bool)
                    {
                        // Booleans are lowercased, so true is signed as "true" rather than "True".
                        valueStr = value.ToString().ToLower();
                    }
                    else
                    {
                        valueStr = value.ToString();
                    }
                }
                catch
                {
                }
                paramDict.Add(property.Name, valueStr);
            }

            //字典MD5加密同时千万注意不要对Sys_Key进行
            StringBuilder keyValue = new StringBuilder();
            paramDict = Util.SortDictionary(paramDict);

            // For example, if the reordered dictionary holds the values 5 and true besides
            // Sys_Key, and the key is K, the string hashed is 5#true#K.
            foreach (string key in paramDict.Keys)
            {
                if (key != "Sys_Key")
                {
                    keyValue.Append(paramDict[key]);
                    keyValue.Append("#");//用#分隔参数
                }
            }
            keyValue.Append(hashKey);
            paramDict["Sys_Key"] = Util.MD5(keyValue.ToString());

            return paramDict;
        }

        /// <summary>
        /// 本次请求唯一标识服务端响应需要区分返回
        /// </summary>
        private string timestamp;

        /// <summary>
        /// Shared instance that supplies the customer id, user name, signing keys and the TCP
        /// connection.
        /// </summary>
        private GlobalSingleton globalSingleTon = GlobalSingleton.CreateInstance();

    }
}
