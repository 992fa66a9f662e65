/*
 * Loads product categories and then products through the remote FuncCall service. The items go
 * into the shared GlobalSingleton product pool, and progress is reported through three
 * NoticeHandler events. Load runs LoadCategory first, then LoadProduct. Each load treats any entry
 * Call puts in its out dictionary as a failure and raises LoadErr with a fixed message; otherwise
 * it attaches the result and error handlers. A FuncError passes the server's message to LoadErr.
 */
using System.Collections.Generic;
using MatchServer.Model;
using MatchTrader.NetCore;
using Galnelix.Framework.WinFormMVC;

namespace MatchTrader.Frame.Core
{
    public class ProductLoader
    {
        public event NoticeHandler LoadErr;//异常

        public event NoticeHandler LoadCategorySucc;//加载品种类别成功

        public event NoticeHandler LoadProductSucc;//加载产品成功

        GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();


        public void Load()
        {
            LoadCategory();
            LoadProduct();
        }

        public void LoadCategory()
        {
            FuncCall<ModelInBase, ListModel_out<ProductCategoryModel_out>> funcCall = new FuncCall<ModelInBase, ListModel_out<ProductCategoryModel_out>>();
            ModelInBase inModel = new ModelInBase();

            Dictionary<string, string> outData = new Dictionary<string, string>();
            funcCall.Call("ProductCategoryLoader", inModel, out outData);
            // Any entry in outData counts as an error, but its contents are not passed to LoadErr.
            if (outData.Count > 0)
            {
                if (LoadErr != null)
                {
                    LoadErr("加载错误");
                }
            }
            else
            {
                // The handlers are attached only on this branch, after Call has returned.
                funcCall.FuncError += new FuncErrorHandler(funcCall_FuncError);
                funcCall.FuncResult += new FuncResultHandler<ListModel_out<ProductCategoryModel_out>>(funcCall_FuncResult);
            }

        }


        public void LoadProduct()
        {
            FuncCall<ModelInBase, ListModel_out<ProductModel_out>> funcCall = new FuncCall<ModelInBase, ListModel_out<ProductModel_out>>();
            ModelInBase inModel = new ModelInBase();

            Dictionary<string, string> outData = new Dictionary<string, string>();
            funcCall.Call("ProductLoader", inModel, out outData);
            if (outData.Count > 0)
            {
                if (LoadErr != null)
                {
                    LoadErr("加载错误");
                }
            }
            else
            {
                funcCall.FuncError += new FuncErrorHandler(productFuncCall_FuncError);
                funcCall.FuncResult += new FuncResultHandler<ListModel_out<ProductModel_out>>(productFuncCall_FuncResult);
            }
        }

        void productFuncCall_FuncResult(ListModel_out<ProductModel_out> result)
        {
            // Items are added to the pool even when the list is empty.
            globalSingleton.ProductPoolCache.AddProduct(result.ItemCollection);
            if (result.ItemCollection.Count > 0)
            {
                // The first product in the list becomes current. With an empty list,
                // CurrentProductId keeps its earlier value.
                globalSingleton.CurrentProductId = result.ItemCollection[0].Id;
            }
            // This event fires even when no products came back.
            if (LoadProductSucc != null)
            {
                LoadProductSucc("产品设置加载完成");
            }
        }

        void productFuncCall_FuncError(ErrorModel_out error)
        {
            if (LoadErr != null)
            {
                LoadErr(error.ErrorMsg);
            }
        }

        void funcCall_FuncResult(ListModel_out<ProductCategoryModel_out> result)
        {
            globalSingleton.ProductPoolCache.AddCategory(result.ItemCollection);
            if (LoadCategorySucc != null)
            {
                LoadCategorySucc("产品分类加载完成");
            }

        }

        void funcCall_FuncError(ErrorModel_out error)
        {
            if (LoadErr != null)
            {
                LoadErr(error.ErrorMsg);
            }
        }
    }
}
