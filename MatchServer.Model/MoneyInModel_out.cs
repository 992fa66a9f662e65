/*
 * Describes one money-in record with bank, card, amount, note, merchant and two DateTime values.
 * It serializes every public property with Json.NET, so FinishTime and SysCreateTime appear in its
 * default date format.
 */
using System;
using Galnelix.Framework.WinFormMVC;
using Galnelix.Framework.WinFormMVC.Foundation;
using Newtonsoft.Json;


namespace MatchServer.Model
{
    public class MoneyInModel_out : Galnelix.Framework.WinFormMVC.ModelOutBase
    {
        public int Id { get; set; }
        public DateTime FinishTime { get; set; }
        public string BankName { get; set; }
        public string BankDetailName { get; set; }

        public string BankCard { get; set; }

        public string BankUserName { get; set; }
        public decimal Money { get; set; }

        public string Note { get; set; }
        public DateTime SysCreateTime { get; set; }
        public string Merchant { get; set; }
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

}
