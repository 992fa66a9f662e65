/*
 * Checks ModelInBase.Validate on concrete input models, covering required, maximum length, minimum
 * length, matching-property rules and display names. Params turns every public property into the
 * string map that Validate reads. Errors runs Validate on that map, asserts that an error map
 * always comes back and that the bool result agrees with it, then returns the map keyed by
 * property name for the test to inspect.
 */
using System.Collections.Generic;
using System.Linq;
using Galnelix.Framework.WinFormMVC;
using MatchServer.Model;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// ModelInBase.Validate on 002's own IN models, with the values stringified as FuncCall sends them.
    /// </summary>
    public class ModelValidateTests
    {
        static Dictionary<string, string> Params(ModelInBase model)
        {
            return model.GetType().GetProperties().ToDictionary(p => p.Name, p =>
            {
                object value = p.GetValue(model, null);
                // Null becomes "", a bool becomes lowercase "true" or "false", and anything else
                // uses ToString. Zero therefore arrives as "0" and false as "false", which are not
                // empty.
                return value == null ? "" : value is bool ? value.ToString().ToLower() : value.ToString();
            });
        }

        static Dictionary<string, string> Errors(ModelInBase model)
        {
            Dictionary<string, string> errors;
            bool ok = model.Validate(Params(model), out errors);
            Assert.NotNull(errors);
            // Validation passes exactly when no errors are reported.
            Assert.Equal(ok, errors.Count == 0);
            return errors;
        }

        [Fact]
        public void Required_RefusesEmptyButPassesZeroAndFalse()
        {
            var bank = new BankSignDetailModel_in { BankName = "工商银行", BankNo = "6222" };
            Assert.Equal("签约类型不能为空", Errors(bank)["SettingName"]);
            Assert.Equal("不能为空", Errors(new ModifySelfPasswordModel_in { Password = "abcdef", Password2 = "abcdef" })["OldPassword"]);

            // All-zero and false values still pass Required, because they stringify to non-empty
            // text.
            Assert.Empty(Errors(new DeputeModel_in { ProductId = 0, IsDepute = true, IsBuy = false, Price = 0m, Count = 0 }));
            Assert.Empty(Errors(new CancelAllDeputeModel_in { Type = 0 }));
            Assert.Equal("不能为空", Errors(new ReLoginModel_in())["SignStr"]);
        }

        [Fact]
        public void MaxLength_RefusesLongerValues()
        {
            // City fails at 31 characters and passes at 30, so these asserts set its limit at 30.
            var bank = new BankSignDetailModel_in { SettingName = "中金", BankName = "工商银行", BankNo = "6222", City = new string('x', 31) };
            Assert.Equal("字符过长", Errors(bank)["City"]);
            bank.City = new string('x', 30);
            Assert.Empty(Errors(bank));
            Assert.Equal("不能多于20个字符", Errors(new ModifySelfPasswordModel_in { OldPassword = "a", Password = new string('p', 21), Password2 = new string('p', 21) })["Password"]);
        }

        [Fact]
        public void MinLength_RefusesShorterValues()
        {
            var model = new ModifySelfPasswordModel_in { OldPassword = "old", Password = "abcd", Password2 = "abcd" };
            // Exactly one error is expected, even though Password2 is also only four characters.
            Assert.Equal("不能少于5个字符", Errors(model).Single().Value);
            model.Password = model.Password2 = "abcde";
            Assert.Empty(Errors(model));
        }

        [Fact]
        public void EqualWith_RefusesAValueUnlikeTheOtherProperty()
        {
            var model = new ModifySelfPasswordModel_in { OldPassword = "old", Password = "abcdef", Password2 = "abcdeg" };
            Assert.Equal("确认新密码和新密码不一致", Errors(model)["Password2"]);
        }

        [Fact]
        public void GetDisplayName_ReadsTheAttribute()
        {
            Assert.Equal("签约类型", new BankSignDetailModel_in().GetDisplayName("SettingName"));
        }
    }
}
