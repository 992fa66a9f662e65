/*
 * Plain tick record with price, counts, a type and an input time; it has no base class.
 */
namespace MatchServer.Model
{
    using System;

    public class TickItem
    {
        public decimal Price { get; set; }

        public int Count { get; set; }

        public int OtherCount { get; set; }

        public int TrickType { get; set; }

        public DateTime Inputtime { get; set; }
    }
}
