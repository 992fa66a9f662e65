/*
 * Same four fields as TickModel, but derived from ModelOutBase so it can be sent as output.
 */
namespace MatchServer.Model
{
    using Galnelix.Framework.WinFormMVC;
    using System;

    public class TickModel_out : ModelOutBase
    {
        public string DateTime { get; set; }

        public decimal Price { get; set; }

        public int Count { get; set; }

        public int Type { get; set; }
    }
}
