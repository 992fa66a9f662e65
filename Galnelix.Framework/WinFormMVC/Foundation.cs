/*
 * Declares property validators that judge a value already turned into a string, plus a
 * display-name attribute and a JSON helper. ModelInBase.Validate reads these attributes by
 * reflection. It passes each property's string from the request dictionary (empty when absent)
 * together with the whole dictionary, so a rule such as EqualWith can compare against a sibling
 * entry. A failing validator supplies its ErrorMessage as the message for that property.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Galnelix.Framework.WinFormMVC.Foundation
{
    /// <summary>
    /// 验证特性基类：value 为已转成字符串的属性值（null 为 ""）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public abstract class ValidateAttribute : Attribute
    {
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Returns false when the value breaks the rule; paramDict holds every submitted value
        /// keyed by property name and may be null.
        /// </summary>
        public abstract bool IsValid(string value, Dictionary<string, string> paramDict);
    }

    /// <summary>
    /// 必填：空字符串不通过，0 和 false 通过
    /// </summary>
    public class RequiredAttribute : ValidateAttribute
    {
        public RequiredAttribute() : this("不能为空")
        {
        }

        public RequiredAttribute(string msg)
        {
            ErrorMessage = msg;
        }

        public override bool IsValid(string value, Dictionary<string, string> paramDict)
        {
            // Only the exact empty string fails, so whitespace such as " " passes because it is a
            // non-empty string.
            return value != "";
        }
    }

    public class MaxLengthAttribute : ValidateAttribute
    {
        public int Length { get; private set; }

        public MaxLengthAttribute(int length) : this(length, "字符过长")
        {
        }

        public MaxLengthAttribute(int length, string msg)
        {
            Length = length;
            ErrorMessage = msg;
        }

        public override bool IsValid(string value, Dictionary<string, string> paramDict)
        {
            // Counts UTF-16 characters, so with Length 5 "abcde" passes and "abcdef" fails; a null
            // value would throw, which ModelInBase avoids by passing "" instead.
            return value.Length <= Length;
        }
    }

    public class MinLengthAttribute : ValidateAttribute
    {
        public int Length { get; private set; }

        public MinLengthAttribute(int length, string msg)
        {
            Length = length;
            ErrorMessage = msg;
        }

        public override bool IsValid(string value, Dictionary<string, string> paramDict)
        {
            // With Length 6, "" fails, so this rule also rejects empty input unless Length is 0.
            return value.Length >= Length;
        }
    }

    /// <summary>
    /// 与另一个属性的值相等
    /// </summary>
    public class EqualWithAttribute : ValidateAttribute
    {
        public string OtherProperty { get; private set; }

        public EqualWithAttribute(string otherProperty, string msg)
        {
            OtherProperty = otherProperty;
            ErrorMessage = msg;
        }

        public override bool IsValid(string value, Dictionary<string, string> paramDict)
        {
            string other;
            // A null dictionary, a missing key or a null entry all count as "", so two absent
            // fields compare equal and pass.
            if (paramDict == null || !paramDict.TryGetValue(OtherProperty, out other) || other == null)
            {
                other = "";
            }
            // Ordinal, case-sensitive string comparison: "Abc" and "abc" differ.
            return value == other;
        }
    }

    /// <summary>
    /// Carries only a label; ModelInBase.GetDisplayName reads it, and it plays no part in
    /// validation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DisplayNameAttribute : Attribute
    {
        public string DisplayName { get; private set; }

        public DisplayNameAttribute(string name)
        {
            DisplayName = name;
        }
    }

    public static class Utility
    {
        /// <summary>
        /// 字典转成 JSON 对象，值都是字符串
        /// </summary>
        public static string ToJsonData(Dictionary<string, string> dict)
        {
            // Produces a flat JSON object such as {"a":"1"} from the dictionary's string pairs.
            return JsonConvert.SerializeObject(dict);
        }
    }
}
