/*
 * Carries a worker's id, IP, name and note, extended with a money amount or a list of money-out
 * ids. Each class serializes every public property through Json.NET.
 */
using System.Collections.Generic;
using Galnelix.Framework.WinFormMVC;
using Galnelix.Framework.WinFormMVC.Foundation;

namespace MatchServer.Model.ManageModel
{
    public class NetModelBase : Galnelix.Framework.WinFormMVC.ModelOutBase
    {
        public int WorkerId { get; set; }
        public string WorkerIP { get; set; }
        public string WorkerName { get; set; }
        public string Note { get; set; }

        public override string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }

    public class CustomerMoneyChange : NetModelBase
    {

        public decimal Money { get; set; }
        
    }


    public class RejectMoneyOut : NetModelBase
    {
        public List<int> MoneyOutIdList { get; set; }
    }
    
        
    
}
