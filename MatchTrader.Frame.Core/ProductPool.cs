/*
 * Keeps the in-memory products in three views that are filled together: a dictionary by id, a list
 * in insertion order, and per-category lists, plus a separate list of categories. A caller usually
 * loads the pool once with the list form of AddProduct, then serves lookups and previous/next
 * navigation from it. Notice dictionaries passed to ModifyProducts change the stored product
 * objects in place, so any reference handed out earlier sees the new values. Each update takes the
 * product's LockSingleton object and then the static pool lock. It returns the ids it handled so
 * the caller knows which products to refresh.
 */
using System;
using System.Collections.Generic;
using MatchServer.Model;
using MatchTrader.NetCore;
using MatchServer.Model.Notices;

namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// 产品池。
    /// 整个系统只存在一个。
    /// </summary>
    public class ProductPool
    {
        /// <summary>
        /// This lock is static, so it guards every instance; per-product updates take it inside
        /// their LockSingleton object, so a reload cannot change the collections under them.
        /// </summary>
        static object poolLock = new object();
        /// <summary>
        /// Main lookup by product id. For a given id it holds the same object as productCollection
        /// and categoryProductDict.
        /// </summary>
        Dictionary<int, ProductModel_out> productDict = new Dictionary<int, ProductModel_out>();

        /// <summary>
        /// 产品分类集合。
        /// </summary>
        List<ProductCategoryModel_out> categoryCollection = new List<ProductCategoryModel_out>();

        /// <summary>
        /// 根据ID获取产品。
        /// </summary>
        /// <param name="id">产品ID</param>
        /// <returns></returns>
        public ProductModel_out GetProduct(int id, out bool isExist)
        {
            ProductModel_out product = null;
            lock (poolLock)
            {
                // TryGetValue sets product to null and isExist to false when the id is missing, so
                // callers can tell a miss from a found entry.
                isExist = productDict.TryGetValue(id, out product);
            }
            return product;
        }

        /// <summary>
        /// Linear search by code, returning the first match or null.
        /// </summary>
        public ProductModel_out GetProduct(string code)
        {
            ProductModel_out product = null;
            lock (poolLock)
            {
                foreach (KeyValuePair<int, ProductModel_out> pair in productDict)
                {
                    // Plain == on strings compares by value, and in C# a null code only matches a
                    // null argument.
                    if (pair.Value.Code == code)
                    {
                        product = pair.Value;
                        break;
                    }
                }
            }
            return product;
        }

        /// <summary>
        /// Linear search by name, returning the first match or null.
        /// </summary>
        public ProductModel_out GetProductByName(string name)
        {
            ProductModel_out product = null;
            lock (poolLock)
            {
                foreach (KeyValuePair<int, ProductModel_out> pair in productDict)
                {
                    if (pair.Value.Name == name)
                    {
                        product = pair.Value;
                        break;
                    }
                }
            }
            return product;
        }

        /// <summary>
        /// 添加产品。
        /// </summary>
        /// <param name="product"></param>
        public bool AddProduct(ProductModel_out product)
        {
            bool isAdded = false;
            lock (poolLock)
            {
                // For an id that is already present, the indexer replaces the dictionary entry,
                // but the list and the category list still get the product appended as a second
                // entry.
                productDict[product.Id] = product;
                productCollection.Add(product);
                if (!categoryProductDict.ContainsKey(product.CategoryId))
                {
                    categoryProductDict[product.CategoryId] = new List<ProductModel_out>();
                }
                categoryProductDict[product.CategoryId].Add(product);
                isAdded = true;
            }
            return isAdded;
        }

        /// <summary>
        /// Replaces the entire pool with the given list. The return value is always true, even for
        /// an empty list.
        /// </summary>
        public bool AddProduct(List<ProductModel_out> products)
        {
            bool isAdded = true;
            lock (poolLock)
            {
                // All three views are cleared together so they always describe the same set of
                // products.
                productDict.Clear();
                productCollection.Clear();
                categoryProductDict.Clear();
                // Duplicate ids in the input behave as in the single AddProduct: the dictionary
                // keeps the last one and both lists keep every one.
                foreach (ProductModel_out product in products)
                {
                    productDict[product.Id] = product;
                    productCollection.Add(product);
                    if (!categoryProductDict.ContainsKey(product.CategoryId))
                    {
                        categoryProductDict[product.CategoryId] = new List<ProductModel_out>();
                    }
                    categoryProductDict[product.CategoryId].Add(product);

                    isAdded = true;
                }
            }
            return isAdded;
        }

        /// <summary>
        /// 添加产品类别。
        /// </summary>
        /// <param name="category"></param>
        public void AddCategory(ProductCategoryModel_out category)
        {
            lock (poolLock)
            {
                // Categories are stored apart from categoryProductDict, so adding a category
                // creates no product list for it.
                categoryCollection.Add(category);
            }
        }

        public void AddCategory(List<ProductCategoryModel_out> categories)
        {
            lock (poolLock)
            {
                categoryCollection.AddRange(categories);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see later changes and iterate without the
        /// lock.
        /// </summary>
        public List<ProductModel_out> GetAllProduct()
        {
            // Read without poolLock, so a reload by the list form of AddProduct empties this same
            // list while a caller may be iterating it.
            return this.productCollection;
        }

        /// <summary>
        /// 获取所有产品分类。
        /// </summary>
        /// <returns></returns>
        public List<ProductCategoryModel_out> GetAllCategory()
        {
            // Also the live list, with no lock taken.
            return this.categoryCollection;
        }

        /// <summary>
        /// Insertion order of this list is the order that GetNextProduct and GetLastProduct follow.
        /// </summary>
        List<ProductModel_out> productCollection = new List<ProductModel_out>();

        /// <summary>
        /// Keyed by ProductModel_out.CategoryId. A list exists only for categories that have at
        /// least one product.
        /// </summary>
        Dictionary<int, List<ProductModel_out>> categoryProductDict = new Dictionary<int, List<ProductModel_out>>();
        /// <summary>
        /// 根据品种分类ID获取该品种下的所有产品
        /// </summary>
        /// <returns></returns>
        public List<ProductModel_out> GetAllProduct(int categoryId)
        {
            // Unlike the parameterless overload, this returns a new list copied under the lock, so
            // the caller can change or iterate it freely.
            List<ProductModel_out> productList = new List<ProductModel_out>();
            lock (poolLock)
            {
                // A category id of 0 means all products. An unknown category id gives an empty
                // list, not null.
                if (categoryId == 0)
                {
                    productList.AddRange(this.productCollection);
                }
                else if (this.categoryProductDict.ContainsKey(categoryId))
                {
                    productList.AddRange(this.categoryProductDict[categoryId]);
                }
            }
            return productList;
        }

        #region 产品状态变更

        /// <summary>
        /// 修改产品集合。
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<int> ModifyProducts(Dictionary<int, ProductNotice> model)
        {
            List<int> list = new List<int>();
            ProductModel_out modP;
            foreach (KeyValuePair<int, ProductNotice> pair in model)
            {
                // The per-product object comes from a process-wide table, so any other code that
                // locks on the same id's object waits for this update.
                object productLock = LockSingleton.CreateInstance().GetProductObj(pair.Key);
                lock (productLock)
                lock (poolLock)
                {
                    // Every key in the notice is added to the result, even when the pool has no
                    // such product.
                    list.Add(pair.Key);
                    if (productDict.ContainsKey(pair.Key))
                    {
                        // Only the dictionary entry is updated here, which reaches the list views
                        // as well when they hold the same object.
                        modP = productDict[pair.Key];
                        ModifyProduct(modP, pair.Value);
                    }
                }
            }
            return list;
        }

        public List<int> ModifyProducts(Dictionary<int, ProductDeputeCountModel> model)
        {
            List<int> list = new List<int>();
            ProductModel_out modP;
            foreach (KeyValuePair<int, ProductDeputeCountModel> pair in model)
            {
                object productLock = LockSingleton.CreateInstance().GetProductObj(pair.Key);
                lock (productLock)
                lock (poolLock)
                {
                    list.Add(pair.Key);
                    // Stays 0 when the id is not in the dictionary, so the category step then
                    // looks up category 0.
                    int catetoryId = 0;
                    if (productDict.ContainsKey(pair.Key))
                    {
                        modP = productDict[pair.Key];
                        ModifyProduct(modP, pair.Value);
                        catetoryId = modP.CategoryId;
                    }

                    //处理productCollection
                    for (int i = 0; i < productCollection.Count; i++)
                    {
                        if (productCollection[i].Id == pair.Key)
                        {
                            ModifyProduct(productCollection[i], pair.Value);
                            break;
                        }
                    }

                    //处理categoryProductDict
                    if (categoryProductDict.ContainsKey(catetoryId))
                    {
                        List<ProductModel_out> products = categoryProductDict[catetoryId];
                        for (int i = 0; i < products.Count; i++)
                        {
                            modP = products[i];
                            if (modP.Id == pair.Key)
                            {
                                ModifyProduct(modP, pair.Value);
                                break;
                            }
                        }
                    }
                }
            }
            return list;
        }

        void ModifyProduct(ProductModel_out oldP, ProductNotice pn)
        {
            // Open is taken from the current price while no opening price or no trade has been
            // recorded yet.
            if (oldP.Open == 0 || oldP.DayAllTrade == 0)
            {
                oldP.Open = pn.P;
            }
            // All other fields are copied from the notice as they are, so a zero in the notice
            // also overwrites the stored value.
            oldP.Price = pn.P;
            oldP.NowCount = pn.NC;
            oldP.SellFirstPrice = pn.SFP;
            oldP.SellFirstCount = pn.SFC;
            oldP.BuyFirstPrice = pn.BFP;
            oldP.BuyFirstCount = pn.BFC;
            oldP.DayAllTrade = pn.AC;
            oldP.MaxPrice = pn.MxP;
            oldP.MinPrice = pn.MiP;
            oldP.AllMoney = pn.AM;
            oldP.DeputeSCount = pn.DSC;
            oldP.DeputeBCount = pn.DBC;
            oldP.BuyVolume = pn.BC;
            oldP.SellVolume = pn.SC;
        }

        /// <summary>
        /// Updates only first bid/ask and depute counts; price and volume are left untouched.
        /// </summary>
        void ModifyProduct(ProductModel_out oldP, ProductDeputeCountModel pcm)
        {
            oldP.SellFirstPrice = pcm.SFP;
            oldP.SellFirstCount = pcm.SFC;
            oldP.BuyFirstPrice = pcm.BFP;
            oldP.BuyFirstCount = pcm.BFC;
            oldP.DeputeSCount = pcm.DSC;
            oldP.DeputeBCount = pcm.DBC;
        }


        /// <summary>
        /// isInit is passed through to the product's own detail update.
        /// </summary>
        public List<int> ModifyProducts(Dictionary<int, ProductDetailsNotice> model, bool isInit = false)
        {
            List<int> list = new List<int>();
            foreach (KeyValuePair<int, ProductDetailsNotice> pair in model)
            {
                object productLock = LockSingleton.CreateInstance().GetProductObj(pair.Key);
                lock (productLock)
                lock (poolLock)
                {
                    list.Add(pair.Key);
                    if (productDict.ContainsKey(pair.Key))
                    {
                        ProductModel_out modP = productDict[pair.Key];
                        ModifyProductDetail(modP, pair.Value, isInit);
                    }
                }
            }
            return list;
        }

        void ModifyProductDetail(ProductModel_out oldP, ProductDetailsNotice productDetailsNotice, bool isInit = false)
        {
            // Forwards to the product model's own method, which receives isInit unchanged.
            oldP.ModifyProductDetail(productDetailsNotice, isInit);
        }

        #endregion

        /// <summary>
        /// Converts milliseconds since 1970-01-01 to local time. For example, 86400000 is one day
        /// after the local conversion of that date.
        /// </summary>
        public static DateTime ConvertIntDateTime(double milliseconds)
        {
            // Adds the milliseconds to the local-time conversion of 1970-01-01. Example: 1000
            // gives one second after that local value.
            return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddMilliseconds(milliseconds);
        }

        /// <summary>
        /// 获取下一个产品
        /// </summary>
        /// <returns></returns>
        public int GetNextProduct(int productId)
        {
            int id = productId;
            int index = -1;
            lock (poolLock)
            {
                // Index 0 is kept when the id is not found, so an unknown id leads to the first
                // product in the list.
                index = 0;
                for (int i = 0; i < productCollection.Count; i++)
                {
                    if (productCollection[i].Id == productId)
                    {
                        index = i + 1;
                        break;
                    }
                }
                // Example with ids [3, 7, 9]: 3 gives 7 and 7 gives 9. For 9 the index equals
                // Count, so 9 is returned unchanged. An unknown id gives 3. An empty pool returns
                // the argument.
                if (index < productCollection.Count && index >= 0)
                {
                    id = productCollection[index].Id;
                }
            }
            return id;
        }

        /// <summary>
        /// 获取上一个产品
        /// </summary>
        /// <returns></returns>
        public int GetLastProduct(int productId)
        {
            int id = productId;
            int index = -1;
            lock (poolLock)
            {
                // As in GetNextProduct, an id that is not in the list leaves index 0 and leads to
                // the first product.
                index = 0;
                for (int i = 0; i < productCollection.Count; i++)
                {
                    if (productCollection[i].Id == productId)
                    {
                        index = i - 1;
                        break;
                    }
                }
                // Example with ids [3, 7, 9]: 9 gives 7 and 7 gives 3. For 3 the index becomes -1,
                // so 3 is returned unchanged. An unknown id gives 3.
                if (index < productCollection.Count && index >= 0)
                {
                    id = productCollection[index].Id;
                }
            }
            return id;
        }

    }
}
