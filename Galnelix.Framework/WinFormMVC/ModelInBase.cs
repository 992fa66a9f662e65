/*
 * Base for request models that checks submitted string values against validation attributes
 * declared on the model's own properties. Validate walks every public property found by
 * reflection, so a subclass adds rules just by decorating its properties. It fills a dictionary of
 * messages keyed by property name. GetDisplayName reads the label attached to a property so
 * callers can show it beside an error.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Galnelix.Framework.WinFormMVC.Foundation;

namespace Galnelix.Framework.WinFormMVC
{
    /// <summary>
    /// 请求模型基类：这五个公共属性之外不得再有公共属性（所有公共属性都会被签名并发送）
    /// </summary>
    public class ModelInBase
    {
        public string Sys_Controller { get; set; }
        public string Sys_Timestamp { get; set; }
        public int Sys_CustomerId { get; set; }
        public string Sys_UserName { get; set; }
        public string Sys_Key { get; set; }

        /// <summary>
        /// 按属性上的验证特性检查 paramDict 中的值（键为属性名），错误信息按属性名给出
        /// </summary>
        public bool Validate(Dictionary<string, string> paramDict, out Dictionary<string, string> errorMsgDictionary)
        {
            // A fresh dictionary on each call, so results from an earlier call are never carried
            // over.
            errorMsgDictionary = new Dictionary<string, string>();
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                string value;
                // Absent or null values become "", so with paramDict null every property marked
                // Required fails.
                if (paramDict == null || !paramDict.TryGetValue(property.Name, out value) || value == null)
                {
                    value = "";
                }
                foreach (ValidateAttribute attribute in property.GetCustomAttributes(typeof(ValidateAttribute), true))
                {
                    if (!attribute.IsValid(value, paramDict))
                    {
                        errorMsgDictionary[property.Name] = attribute.ErrorMessage;
                        // Stop at the first failing rule so each property keeps exactly one
                        // message.
                        break;
                    }
                }
            }
            return errorMsgDictionary.Count == 0;
        }

        /// <summary>
        /// 属性的显示名称（DisplayName 特性），没有时为 null
        /// </summary>
        public string GetDisplayName(string propertyName)
        {
            // Matches public members by exact, case-sensitive name; an unknown name returns null
            // here.
            PropertyInfo property = GetType().GetProperty(propertyName);
            if (property == null)
            {
                return null;
            }
            DisplayNameAttribute attribute = property.GetCustomAttributes(typeof(DisplayNameAttribute), true)
                .OfType<DisplayNameAttribute>().FirstOrDefault();
            return attribute == null ? null : attribute.DisplayName;
        }
    }
}
