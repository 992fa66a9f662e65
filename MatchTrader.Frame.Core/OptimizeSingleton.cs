/*
 * One shared instance passes on three load notifications. Components subscribe to ProductLoaded,
 * TradeContainerLoaded or MainFormLoaded, and another component calls the matching BroadCast_
 * method to notify them. Handlers run synchronously on the caller's thread.
 */
namespace MatchTrader.Frame.Core
{
    public class OptimizeSingleton
    {
        public event FormLoadedHandler ProductLoaded;

        public event FormLoadedHandler TradeContainerLoaded;

        public event FormLoadedHandler MainFormLoaded;

        private OptimizeSingleton() { }

        private static OptimizeSingleton instance = new OptimizeSingleton();

        public static OptimizeSingleton CreateInstance()
        {
            return instance;
        }

        public void BroadCast_ProductListLoaded()
        {
            // The null check skips the call when nobody is subscribed. A handler that subscribes
            // later does not get broadcasts already made.
            if (ProductLoaded != null)
            {
                ProductLoaded();
            }
        }

        public void BroadCast_TradeContainerLoaded()
        {
            if (TradeContainerLoaded != null)
            {
                TradeContainerLoaded();
            }
        }

        public void BroadCast_MainFormLoaded()
        {
            if (MainFormLoaded != null)
            {
                MainFormLoaded();
            }
        }
    }
}
