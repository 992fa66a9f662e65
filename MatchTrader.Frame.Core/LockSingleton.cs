/*
 * Gives out one lock object per product id from a single process-wide instance. Each object is
 * created on the first request for its id. Callers that lock on the returned object for the same
 * id then run one at a time.
 */
using System.Collections.Generic;

namespace MatchTrader.Frame.Core
{
    public class LockSingleton
    {
        private Dictionary<int, object> productDict = new Dictionary<int, object>();

        private LockSingleton()
        {
        }

        private static LockSingleton instance = new LockSingleton();

        private static object dictLock = new object();

        /// <summary>
        /// 返回Product对象锁。
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        public object GetProductObj(int productId)
        {
            object productLock = null;
            // dictLock guards the check and the insert together, so two threads asking for a new
            // id at once get the same object. A Dictionary is also not safe for concurrent writes.
            lock (dictLock)
            {
                if (!this.productDict.ContainsKey(productId))
                {
                    this.productDict[productId] = new object();
                }
                productLock = this.productDict[productId];
            }
            return productLock;
        }


        public static LockSingleton CreateInstance()
        {
            return instance;
        }
    }
}
