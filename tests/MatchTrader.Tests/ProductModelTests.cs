/*
 * Checks two things on ProductModel_out: TradeNotice handling and GetTickList. Notice calls
 * TradeNotice with one price, one tick of that price per given time, and zero or empty values for
 * every other argument. A zero-price notice must leave the day's low, high and last price as they
 * were. GetTickList must return the ticks at or after a given time, newest first.
 */
using System.Collections.Generic;
using System.Linq;
using MatchServer.Model;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// ProductModel_out's notice and tick methods.
    /// </summary>
    public class ProductModelTests
    {
        static void Notice(ProductModel_out product, decimal price, params string[] tickTimes)
        {
            var ticks = tickTimes.Select(t => new TickModel { DateTime = t, Price = price, Count = 1 }).ToList();
            product.TradeNotice(price, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, new List<DeputeModels>(), new List<DeputeModels>(), ticks, 1000000000, 1);
        }

        [Fact]
        public void TradeNotice_KeepsTheDayRangeOnAPriceZeroNotice_AndTicksSinceATimeAreTheNewerOnes()
        {
            var product = new ProductModel_out();
            Notice(product, 12m, "09:30:00");
            Notice(product, 11m, "09:31:00");
            // A price of 0 with no ticks must not overwrite the last price or widen the day range
            // down to 0.
            Notice(product, 0m);
            Assert.Equal(11m, product.MinPrice);
            Assert.Equal(12m, product.MaxPrice);
            Assert.Equal(11m, product.Price);

            Assert.Equal(new[] { "09:31:00" }, product.GetTickList("09:30:30").Select(t => t.DateTime));
            // A time equal to a tick's time still includes that tick, and the order is newest
            // first.
            Assert.Equal(new[] { "09:31:00", "09:30:00" }, product.GetTickList("09:30:00").Select(t => t.DateTime));
        }
    }
}
