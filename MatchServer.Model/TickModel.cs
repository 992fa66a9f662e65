/*
 * Tick row whose DateTime property is a string, holding already formatted time.
 */
namespace MatchServer.Model
{
    using System;

    public class TickModel
    {
        public string DateTime { get; set; }

        public decimal Price { get; set; }

        public int Count { get; set; }

        public int Type { get; set; }
    }
}
