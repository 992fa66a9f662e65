/*
 * Fetches news through the remote FuncCall service in two ways: by date range and page, or as
 * items newer than a stored id. Results are passed on through events. The highest news id seen is
 * kept in the config ini file under NewsCache/MaxNewsId. Both result handlers raise their event,
 * then update that id, so the paged list also moves the starting point for GetNewsListByMaxId. The
 * error handlers are empty, so a failed call raises no event. An empty result raises no event and
 * leaves the stored id as it is.
 */
using System;
using System.Collections.Generic;
using MatchServer.Model;
using Galnelix.Framework.Communication;
using Galnelix.Framework.WinFormMVC;

namespace MatchTrader.Frame.Core
{
    public class NewsLoader
    {
        private GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();

        public event NewsListLoadByMaxFinishEventHandler NewsListByMaxIdLoadFinish;

        public void GetNewsListByMaxId()
        {
            // If no id is stored yet, ReadMaxId returns 0, so the first request asks for news
            // after id 0.
            int curMaxNewsId = ReadMaxId();
            Dictionary<string, string> result = new Dictionary<string, string>();
            FuncCall<IDModel_in, ListModel_out<NewsModel_out>> fc = new FuncCall<IDModel_in, ListModel_out<NewsModel_out>>();
            // The handlers are attached before Call, so a result raised during Call still reaches
            // them.
            fc.FuncResult += new FuncResultHandler<ListModel_out<NewsModel_out>>(getListByMaxIdFunc_FuncResult);
            fc.FuncError += new FuncErrorHandler(getListByMaxIdFunc_FuncError);
            IDModel_in inModel = new IDModel_in() { Id = curMaxNewsId };
            fc.Call("GetNewsListByMaxId", inModel, out result);
        }

        void getListByMaxIdFunc_FuncError(ErrorModel_out error)
        {
        }

        public event NewsListLoadFinishEventHandler NewsListLoadFinish;

        public void GetNewsList(DateTime? startDate, DateTime endDate, int page, int pageSize)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            FuncCall<DateTimePageModel_in, PageResultModel_out<NewsModel_out>> fc = new FuncCall<DateTimePageModel_in, PageResultModel_out<NewsModel_out>>();
            fc.FuncResult += new FuncResultHandler<PageResultModel_out<NewsModel_out>>(newsListLoadFunc_FuncResult);
            fc.FuncError += new FuncErrorHandler(newsListLoadFunc_FuncError);
            DateTimePageModel_in inModel = new DateTimePageModel_in();
            inModel.EndDate = endDate;
            inModel.Page = page;
            inModel.PageSize = pageSize;
            inModel.StartDate = startDate;
            fc.Call("NewsList", inModel, out result);
        }

        void newsListLoadFunc_FuncError(ErrorModel_out error)
        {

        }

        void newsListLoadFunc_FuncResult(PageResultModel_out<NewsModel_out> result)
        {
            if (result.EntityCollection.Count > 0)
            {
                if (NewsListLoadFinish != null)
                {
                    // Subscribers run before WriteMaxId. If one of them throws, the new maximum is
                    // not stored, and the next by-id request asks again from the old id.
                    NewsListLoadFinish(result);
                }
                #region 接收到数据之后，保存本次最大新闻ID，以待下次使用

                WriteMaxId(result.EntityCollection);


                #endregion
            }
        }

        /// <summary>
        /// The stored id never moves back. Example: ids 5, 9, 7 store 9; with 12 stored, they
        /// leave 12.
        /// </summary>
        private void WriteMaxId(List<NewsModel_out> newsList)
        {
            // Starting from the stored value rather than from zero is what keeps the id from
            // moving back.
            int curMaxNewsId = ReadMaxId();
            for (int i = 0; i < newsList.Count; i++)
            {
                if (newsList[i].Id > curMaxNewsId)
                {
                    curMaxNewsId = newsList[i].Id;
                }
            }
            IniFile iniCfg = new IniFile(globalSingleton.CfgFilePath);
            iniCfg.WriteValue("NewsCache", "MaxNewsId", curMaxNewsId.ToString());
        }

        void getListByMaxIdFunc_FuncResult(ListModel_out<NewsModel_out> result)
        {
            if (result.ItemCollection.Count > 0)
            {
                if (NewsListByMaxIdLoadFinish != null)
                {
                    NewsListByMaxIdLoadFinish(result.ItemCollection);
                }

                // This is the same bookkeeping as the paged path; both paths write to the same ini
                // key.
                WriteMaxId(result.ItemCollection);
            }
        }

        private int ReadMaxId()
        {
            IniFile iniCfg = new IniFile(globalSingleton.CfgFilePath);
            string maxId = iniCfg.ReadValue("NewsCache", "MaxNewsId");
            int readId = 0;
            // TryParse leaves readId at 0 when it fails, so a missing or non-numeric value reads
            // as 0.
            int.TryParse(maxId, out readId);
            return readId;
        }

    }
}
