/*
 * Holds two flags, a remote IP and a CodeList of strings that starts empty; it has no base class
 * and no ToJson.
 */
using System.Collections.Generic;
using MatchTrader.NetCore;

namespace MatchServer.Model.Notices
{
    public class CustomerNotice
    {
        public CustomerNotice()
        {
            this.CodeList = new List<string>();
        }

        public bool IsNotice { get; set; }

        public bool IsRemoteLogin { get; set; }

        public string RemoteIP { get; set; }

        public List<string> CodeList = new List<string>();
        
    }
 
}
