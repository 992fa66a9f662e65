/*
 * Wraps HttpWebRequest and WebClient in GET, POST, download and multipart upload helpers that
 * return the response body as a string or byte array. Most overloads take a caller-owned
 * CookieContainer by ref, attach it to the request, and copy each cookie from the response back
 * into it, so reusing one container across calls carries a session from request to request. Nine
 * overloads catch every exception and return an empty string or null; the byte-array Post and both
 * Upload overloads let exceptions reach the caller. The class holds no fields, so each call builds
 * its own request from its arguments alone.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
namespace Galnelix.Framework.NetWork
{
    /// <summary>
    /// HTTP方法
    /// </summary>
    public class Http
    {
        /// <summary>  
        /// 使用GET下载文件  
        /// </summary>
        /// <param name="url">下载的URL</param>
        /// <param name="referer">请求来源地址</param>
        /// <returns>接口返回值值</returns>  
        public byte[] Download(string url, string referer)
        {
            // Any exception, whether from a malformed URL, a failed connection or a non-success
            // HTTP status, is swallowed, so null is the only failure signal; a successful download
            // returns a non-null array, possibly empty.
            try
            {
                WebClient wc = new WebClient();
                // The header goes to the single-argument Add as one "name: value" string; a null
                // referer turns into "referer: " and so sends an empty value.
                wc.Headers.Add("referer: " + referer);
                return wc.DownloadData(url);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>  
        /// 使用GET下载文件  
        /// </summary>
        /// <param name="url">下载的URL(不带参数)</param>  
        /// <returns>接口返回值值</returns>  
        public byte[] Download(string url, string referer, ref CookieContainer myCookieContainer, Encoding encoder, string UserAgent)
        {
            // If the request fails, the caller gets null, as from the other Download overload.
            byte[] ret = null;
            try
            {
                // The `as` cast yields null for a non-HTTP scheme such as ftp, so the next
                // assignment throws and the catch turns that into a null result.
                HttpWebRequest request = HttpWebRequest.Create(url) as HttpWebRequest;
                // The empty collection is only a placeholder; it is replaced by response.Cookies
                // before anything reads it.
                System.Net.CookieCollection cook = new System.Net.CookieCollection();


                request.Method = "GET";
                // Only an exact empty string skips the Referer; null passes this test and is
                // assigned as null.
                if (referer != "")
                {
                    request.Referer = referer;
                }
                request.Accept = "*/*";

                request.ContentType = "application/x-www-form-urlencoded";
                // Every request from this overload carries this extra header with a fixed literal
                // value, under the name exactly as written.
                request.Headers.Add("HTTP_X_FORWARDED_FOR", "203.0.113.13");
                if (UserAgent != "")
                {
                    request.UserAgent = UserAgent;
                }
                else
                {
                    // Fallback user agent for an empty UserAgent argument; the same string is used
                    // by the Get overloads and the form and content-type Post overloads.
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; Trident/4.0; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";

                }

                request.KeepAlive = true;
                // A null container is accepted by the request, but the copy loop below calls Add
                // on it, so a null container fails only when the response carries cookies, and
                // that failure ends in a null result.
                request.CookieContainer = myCookieContainer;



                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Adding a cookie whose name, domain and path match one already in the
                    // container replaces it, so repeating this over the same container does not
                    // pile up duplicates.
                    cook = response.Cookies;
                    foreach (System.Net.Cookie ck in cook)
                    {
                        myCookieContainer.Add(ck);
                    }
                    // Read before the body is consumed; only the exact lowercase value "gzip"
                    // triggers decompression below, so a deflate-encoded body is returned as
                    // received.
                    string ContentEncoding = response.Headers[HttpResponseHeader.ContentEncoding];
                    // ContentLength is -1 when the response has no Content-Length header, as with
                    // chunked transfer, which selects the growing-buffer branch.
                    int contentLength = (int)response.ContentLength;
                    using (Stream stream = response.GetResponseStream())
                    {
                        if (contentLength < 0)
                        {
                            // Reads at most 8 bytes per call and reallocates after each read,
                            // copying everything read so far. Trace of a 20-byte body arriving as
                            // 8, 8, 4: totals 8, 16, 20, buffers grown to 16, 24, 28, and the
                            // final Resize trims 28 to 20.
                            int Bsize = 8;
                            int totalLength = 0;
                            ret = new byte[Bsize];
                            int n = stream.Read(ret, 0, Bsize);
                            while (n > 0)
                            {
                                totalLength += n;
                                byte[] dest = new byte[totalLength + Bsize];
                                System.Array.Copy(ret, dest, totalLength);
                                ret = dest;
                                n = stream.Read(ret, totalLength, Bsize);
                            }
                            // For an empty body the first Read returns 0, the loop never runs, and
                            // the result is a zero-length array, not null.
                            System.Array.Resize(ref ret, totalLength);
                        }
                        else
                        {
                            // Read may return fewer bytes than asked, so the loop keeps reading
                            // until the declared length is filled; if the stream ends early it
                            // breaks, and the unread tail stays zero-filled, so the array length
                            // always equals the declared Content-Length.
                            ret = new byte[contentLength];
                            int offset = 0;
                            while (contentLength > 0)
                            {
                                int n = stream.Read(ret, offset, contentLength);
                                if (n <= 0)
                                {
                                    break;
                                }
                                offset += n;
                                contentLength -= n;
                            }
                        }
                        // Decompression runs on the fully buffered body; the compare is
                        // case-sensitive.
                        if (ContentEncoding == "gzip")
                        {

                            MemoryStream ms = new MemoryStream();
                            MemoryStream mis = new MemoryStream(ret);
                            //解压缩

                            System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(mis, System.IO.Compression.CompressionMode.Decompress);

                            // Decompresses in 10240-byte chunks into ms until Read returns 0. If
                            // the body is not valid gzip, the exception is caught after ret
                            // already holds the raw bytes, so the caller receives the
                            // undecompressed body rather than null.
                            byte[] dBuffer = new byte[10240];
                            int size = zip.Read(dBuffer, 0, 10240);


                            while (size > 0)
                            {

                                ms.Write(dBuffer, 0, size);

                                size = zip.Read(dBuffer, 0, 10240);
                            }
                            zip.Close();
                            mis.Close();

                            ret = ms.ToArray();
                            ms.Close();


                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // ret is null only when the failure came before the body was buffered.
            return ret;
        }

        /// <summary>
        /// 简体中文GB2312编码SearchString的 16进制表示
        /// </summary>
        /// <param name="strSearch">待转换的字符</param>
        /// <returns>转换后输出</returns>
        public string GB2Unicode(string strSearch)
        {
            // Each byte adds "%" plus its two lowercase hex digits, so byte 0x0A adds "%0a".
            string strReturn = "";
            // In GB2312 an ASCII character is one byte and a Chinese character two, so "a" gives
            // "%61" and one Chinese character gives two %xx groups; a null strSearch makes
            // GetBytes throw, and nothing here catches it.
            System.Text.Encoding uGB = System.Text.Encoding.GetEncoding("GB2312");
            byte[] bSearch = uGB.GetBytes(strSearch);
            for (int i = 0; i < bSearch.Length; i++)
            {
                string b = "%" + bSearch[i].ToString("x2");
                strReturn = strReturn + b;
            }
            return strReturn;
        }

        /// <summary>  
        /// 使用GET方式请求URL  
        /// </summary>
        /// <param name="url">GET的URL</param>
        /// <param name="referer">请求来源地址</param>
        /// <param name="encoder">返回值编码</param>
        /// <returns>接口返回值值</returns> 
        public string Get(string url, string referer, System.Text.Encoding encoder)
        {
            // An empty string is returned both on failure and for an empty body, so callers cannot
            // tell the two apart.
            string response = "";
            try
            {
                WebClient wc = new WebClient();
                wc.Headers.Add("referer: " + referer);
                byte[] resp = wc.DownloadData(url);
                // The whole byte array is decoded with the caller's encoding; a null encoder
                // throws inside the try and also yields "".
                response = encoder.GetString(resp);
            }
            catch (Exception ex)
            {
            }
            return response;
        }


        /// <summary>  
        /// 使用GET方式请求URL  
        /// </summary>
        /// <param name="url">GET的URL(不带参数)</param>  
        /// <returns>接口返回值值</returns> 
        public string Get(string url, string referer, ref CookieContainer myCookieContainer, Encoding encoder, string UserAgent)
        {
            // Same request setup as the cookie-aware Download, minus the Accept and extra
            // forwarded header, and the body is decoded as text with encoder instead of being
            // returned as bytes.
            try
            {
                HttpWebRequest request = HttpWebRequest.Create(url) as HttpWebRequest;
                System.Net.CookieCollection cook = new System.Net.CookieCollection();


                request.Method = "GET";
                if (referer != "")
                {
                    request.Referer = referer;
                }

                request.ContentType = "application/x-www-form-urlencoded";
                if (UserAgent != "")
                {
                    request.UserAgent = UserAgent;
                }
                else
                {
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; Trident/4.0; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";

                }


                request.KeepAlive = true;
                request.CookieContainer = myCookieContainer;


                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    cook = response.Cookies;
                    foreach (System.Net.Cookie ck in cook)
                    {
                        myCookieContainer.Add(ck);
                    }

                    using (Stream stream = response.GetResponseStream())
                    {
                        // StreamReader detects a byte order mark by default, so a BOM at the start
                        // of the body overrides encoder.
                        using (StreamReader reader = new StreamReader(stream, encoder))
                        {
                            // Returning from inside the using blocks disposes reader, stream and
                            // response before the string reaches the caller.
                            return reader.ReadToEnd();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
            }
            // Reached only when an exception was caught.
            return "";
        }
        /// <summary>
        /// Same as the previous Get, except that each entry of myHeaderCollection is added to the
        /// request headers first.
        /// </summary>
        public string Get(string url, string referer, ref CookieContainer myCookieContainer, Encoding encoder, string UserAgent, List<RequestHeader> myHeaderCollection)
        {
            try
            {
                
                HttpWebRequest request = HttpWebRequest.Create(url) as HttpWebRequest;
                System.Net.CookieCollection cook = new System.Net.CookieCollection();


                request.Method = "GET";
                if (referer != "")
                {
                    request.Referer = referer;
                }
                // A null list throws here and yields ""; WebHeaderCollection.Add rejects headers
                // HttpWebRequest reserves for its properties, such as Referer or User-Agent, so
                // one of those in the list also ends the call with "". Adding the same name twice
                // appends the second value to the first.
                foreach (RequestHeader header in myHeaderCollection)
                {
                    request.Headers.Add(header.Names, header.Values);
                }

                request.ContentType = "application/x-www-form-urlencoded";
                if (UserAgent != "")
                {
                    request.UserAgent = UserAgent;
                }
                else
                {
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; Trident/4.0; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
                }


                request.KeepAlive = true;
                request.CookieContainer = myCookieContainer;
                

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    cook = response.Cookies;
                    foreach (System.Net.Cookie ck in cook)
                    {
                        myCookieContainer.Add(ck);
                    }

                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream, encoder))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
            }
            return "";
        }
        /// <summary>
        /// 发送HTTP请求
        /// </summary>
        /// <param name="url">请求地址(可带参数)</param>
        /// <param name="paramData">参数(form表单提交，可为null)</param>
        /// <param name="dataEncode">编码方式(LINUX为gb2312,WINDOWS为utf-8,不传为utf-8)</param>
        /// <param name="responseEncode">获取反馈编码方式</param>
        /// <returns>服务器响应的内容</returns>
        public string Post(string url, string paramData = null, Encoding dataEncode = null, Encoding responseEncode = null)
        {
            // Any failure leaves this empty and it is returned as is.
            string responseContent = string.Empty;
            try
            {
                if (dataEncode == null)
                {
                    // Only the request body uses dataEncode; the response has its own default
                    // below.
                    dataEncode = Encoding.UTF8;
                }
                // new Uri rejects relative or malformed URLs with an exception, which the catch
                // turns into an empty result.
                HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(new Uri(url)); //创建HTTP请求
                httpWebRequest.Method = "POST";//请求方式
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";//按照表单提交参数
                // Null or empty paramData sends an explicit zero Content-Length, so the POST
                // carries no body.
                if (!string.IsNullOrEmpty(paramData))
                {
                    byte[] paramBytes = dataEncode.GetBytes(paramData); //设置提交参数
                    // ContentLength counts bytes, not characters: "a=中" is 3 characters but 5
                    // bytes in UTF-8.
                    httpWebRequest.ContentLength = paramBytes.Length; //设置参数长度
                    Stream stream = httpWebRequest.GetRequestStream();
                    stream.Write(paramBytes, 0, paramBytes.Length); //提交参数
                    stream.Close();
                }
                else
                {
                    httpWebRequest.ContentLength = 0;
                }
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();//得到服务器返回的响应
                // A null responseEncode falls back to UTF-8, independently of dataEncode.
                StreamReader responseReader = new StreamReader(httpWebResponse.GetResponseStream(), responseEncode == null ? Encoding.UTF8 : responseEncode);
                responseContent = responseReader.ReadToEnd();
                responseReader.Close();
                httpWebResponse.Close();
            }
            catch (Exception ex)
            {
            }
            return responseContent;
        }

        /// <summary>
        /// Unlike the other Post overloads this has no catch, so connection errors and non-success
        /// statuses reach the caller as exceptions, and it does not copy response cookies into the
        /// container itself.
        /// </summary>
        public string Post(string url, string referer, ref CookieContainer myCookieContainer, byte[] mybuf)
        {
            HttpWebRequest request = HttpWebRequest.Create(url) as HttpWebRequest;
            request.Method = "POST";
            request.Headers.Add("Accept-Language", "zh-CN");
            request.Referer = referer;
            request.ContentType = "application/octet-stream";
            request.Headers.Add("Accept-Encoding", "gzip, deflate");
            request.UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; Trident/4.0; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729; InfoPath.2)";
            request.KeepAlive = true;
            // A null buffer sends a zero-length body.
            if (mybuf != null)
            {
                request.ContentLength = mybuf.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(mybuf, 0, mybuf.Length);
                }
            }
            else
            {
                request.ContentLength = 0;
            }
            request.CookieContainer = myCookieContainer;
            request.Headers.Add("Cache-Control", "no-cache");
            request.ServicePoint.Expect100Continue = false;


            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream stream = response.GetResponseStream())
                {
                    // With no encoding given, StreamReader decodes as UTF-8, still honouring a
                    // byte order mark.
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// 发送HTTP请求
        /// </summary>
        /// <param name="url">请求地址(可带参数)</param>
        /// <param name="referer">请求来源地址(可带参数)</param>
        /// <param name="myCookieContainer"></param>
        /// <param name="encoder">编码方式(LINUX为gb2312,WINDOWS为utf-8,不传为utf-8)</param>
        /// <param name="UserAgent">请求代理</param>
        /// <param name="postStr">请求参数</param>
        /// <returns>服务器响应的内容</returns>
        public string Post(string url, string referer, ref CookieContainer myCookieContainer, Encoding encoder, string UserAgent, string postStr)
        {
            // Form-post variant: postStr is encoded with the same encoder that later decodes the
            // response.
            try
            {
                HttpWebRequest request = HttpWebRequest.Create(url) as HttpWebRequest;//创建HTTP请求
                System.Net.CookieCollection cook = new System.Net.CookieCollection();

                request.Method = "POST";
                if (referer != "")
                {
                    request.Referer = referer;
                }

                request.Accept = "*/*";

                request.ContentType = "application/x-www-form-urlencoded";
                // Turns off the "Expect: 100-continue" handshake so the body is sent without
                // waiting for a 100 reply; the setting lives on the ServicePoint, which is shared
                // by requests to the same host.
                request.ServicePoint.Expect100Continue = false;
                if (UserAgent != "")
                {
                    request.UserAgent = UserAgent;
                }
                else
                {
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; Trident/4.0; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
                }

                request.KeepAlive = true;
                request.CookieContainer = myCookieContainer;


                // A null postStr throws and yields ""; an empty one sends a zero-length body.
                byte[] mybuf = encoder.GetBytes(postStr);

                // Must be the encoded byte count: with GB2312, "name=张三" is 7 characters but 9
                // bytes.
                request.ContentLength = mybuf.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(mybuf, 0, mybuf.Length);
                }


                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    cook = response.Cookies;
                    foreach (System.Net.Cookie ck in cook)
                    {
                        myCookieContainer.Add(ck);
                    }
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream, encoder))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return "";
        }


        /// <summary>
        /// Identical to the previous Post except that Content-Type comes from the caller.
        /// </summary>
        public string Post(string url, string referer, ref CookieContainer myCookieContainer, Encoding encoder, string UserAgent, string postStr, string ContentType)
        {
            try
            {
                HttpWebRequest request = HttpWebRequest.Create(url) as HttpWebRequest;//创建HTTP请求
                System.Net.CookieCollection cook = new System.Net.CookieCollection();

                request.Method = "POST";
                if (referer != "")
                {
                    request.Referer = referer;
                }

                request.Accept = "*/*";

                // The body is still encoded with encoder; no charset is appended, so any charset
                // the server needs must already be in ContentType.
                request.ContentType = ContentType;
                request.ServicePoint.Expect100Continue = false;
                if (UserAgent != "")
                {
                    request.UserAgent = UserAgent;
                }
                else
                {
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; Trident/4.0; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
                }

                request.KeepAlive = true;
                request.CookieContainer = myCookieContainer;


                byte[] mybuf = encoder.GetBytes(postStr);

                request.ContentLength = mybuf.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(mybuf, 0, mybuf.Length);
                }


                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    cook = response.Cookies;
                    foreach (System.Net.Cookie ck in cook)
                    {
                        myCookieContainer.Add(ck);
                    }
                    
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream, encoder))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return "";
        }

        /// <summary>
        /// Combines the caller-chosen Content-Type with extra headers, and builds the Uri without
        /// escaping.
        /// </summary>
        public string Post(string url, string referer, ref CookieContainer myCookieContainer, Encoding encoder, string UserAgent, string postStr, string ContentType, List<RequestHeader> myHeaderCollection)
        {
            try
            {
                // The dontEscape flag makes Uri take url as already escaped, so any needed
                // percent-encoding must be present in the string.
                Uri uri = new Uri(url, true);
                HttpWebRequest request = HttpWebRequest.Create(uri) as HttpWebRequest;//创建HTTP请求
                System.Net.CookieCollection cook = new System.Net.CookieCollection();

                request.Method = "POST";
                // Custom headers are added before Referer and UserAgent are set; a null list or a
                // reserved header name ends the call with "".
                foreach (RequestHeader header in myHeaderCollection)
                {
                    request.Headers.Add(header.Names, header.Values);
                }
                if (referer != "")
                {
                    request.Referer = referer;
                }

                request.Accept = "*/*";

                request.ContentType = ContentType;
                request.ServicePoint.Expect100Continue = false;
                if (UserAgent != "")
                {
                    request.UserAgent = UserAgent;
                }
                else
                {
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; Trident/4.0; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
                }

                request.KeepAlive = true;
                request.CookieContainer = myCookieContainer;


                byte[] mybuf = encoder.GetBytes(postStr);

                request.ContentLength = mybuf.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(mybuf, 0, mybuf.Length);
                }


                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    cook = response.Cookies;
                    foreach (System.Net.Cookie ck in cook)
                    {
                        myCookieContainer.Add(ck);
                    }

                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream, encoder))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return "";
        }

        
        /// <summary>
        /// 要拼命命名避免返回空指认值
        /// </summary>
        /// <param name="url"></param>
        /// <param name="contentType"></param>
        /// <param name="formName">PHP中的key</param>
        /// <param name="filename"></param>
        /// <param name="QueryString">PHP中的值</param>
        /// <param name="myCookieContainer"></param>
        /// <param name="encoder"></param>
        /// <returns></returns>
        public string Upload(string url, string contentType, string formName, string filename, NameValueCollection QueryString, ref CookieContainer myCookieContainer, Encoding encoder)
        {
            // The boundary is the current tick count in hex behind a run of dashes; the same
            // string frames every part and closes the body.
            string boundary = "-------------------" + DateTime.Now.Ticks.ToString("X");
            // Keeps the text after the last backslash: "C:\\img\\a.png" gives "a.png"; with no
            // backslash LastIndexOf returns -1 and the whole name is kept, so "dir/a.png" stays
            // unchanged.
            string shortFilename = filename.Substring(filename.LastIndexOf("\\") +
            1, filename.Length - filename.LastIndexOf("\\") - 1);
            StringBuilder sb = new StringBuilder();
            // This text is sent after the file bytes, so its leading CRLF ends the file part; each
            // field then gets boundary, Content-Disposition, a blank line and its value, and
            // "--boundary--" closes the body.
            sb.Append("\r\n");
            foreach (string key in QueryString.Keys)
            {
                sb.Append("--");
                sb.Append(boundary);
                sb.Append("\r\n");
                sb.Append(string.Format("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n",key));
                sb.Append(QueryString.Get(key));
                sb.Append("\r\n");
            }

            sb.Append("--");
            sb.Append(boundary);
            sb.Append("--");
            // These bytes form the tail of the body, written last.
            byte[] endBytes = encoder.GetBytes(sb.ToString());

            // Header of the file part, written first, before the file bytes.
            StringBuilder sb1 = new StringBuilder();
            sb1.Append("--");
            sb1.Append(boundary);
            sb1.Append(string.Format("\r\nContent-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n",formName,shortFilename));
            sb1.Append("Content-Type: ");
            sb1.Append(contentType);
            sb1.Append("\r\n\r\n");
            byte[] bBeginBytes = encoder.GetBytes(sb1.ToString());
            // Opened before the try, so a missing file throws straight to the caller; once open,
            // the finally closes it whether or not the request succeeds.
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

            try
            {
                // Content-Length must equal exactly what is written: head + file + tail, so a
                // 100-byte head, 5000-byte file and 60-byte tail give 5160.
                long length = endBytes.Length + bBeginBytes.Length + fs.Length;
                var request = HttpWebRequest.Create(url) as HttpWebRequest;

                request.CookieContainer = myCookieContainer;
                request.Accept = "text/*";
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.Method = "POST";
                request.ContentLength = length;
                request.UserAgent = "Shockwave Flash";
                request.Headers.Add("Cache-Control", "no-cache");
                request.ServicePoint.Expect100Continue = false;
                using (Stream rs = request.GetRequestStream())
                {
                    rs.Write(bBeginBytes, 0, bBeginBytes.Length);

                    // Copy the file in 4k chunks
                    byte[] buffer = new byte[Math.Min(4096, (int)fs.Length)];
                    int bytesRead = 0;
                    // The buffer is the smaller of 4096 and the file length; an empty file makes a
                    // zero-length buffer, Read returns 0 at once, and the part is sent with no
                    // content.
                    while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) !=0)
                        rs.Write(buffer, 0, bytesRead);

                    // Add the file's epilogue boundry (our key to know when to stop sending binary)
                    rs.Write(endBytes, 0, endBytes.Length);

                }

                // No catch: request and response failures propagate to the caller after the
                // finally runs.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream, encoder))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            finally
            {

                // Runs on success and on exception; an exception still propagates after the file
                // is closed.
                fs.Close();
            }
        }


        /// <summary>
        /// The stream is read from its current position, but the length counts the whole stream, so
        /// fileStream must be positioned at 0.
        /// </summary>
        public string Upload(string url, string fileKeyName, string fileName, MemoryStream fileStream, NameValueCollection stringDict)
        {
            // Same body layout as the file-path Upload, but the file comes from a MemoryStream,
            // all text is UTF-8, no cookie container is attached, and fileName is sent exactly as
            // given.
            string boundary = "-------------------" + DateTime.Now.Ticks.ToString("X");

            //以下是发送数据的标准格式，具体可以参考HTTP协议文档
            StringBuilder sb = new StringBuilder();
            sb.Append("\r\n");
            foreach (string key in stringDict.Keys)
            {
                sb.Append("--");
                sb.Append(boundary);
                sb.Append("\r\n");
                sb.Append(string.Format("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n", key));
                sb.Append(stringDict.Get(key));
                sb.Append("\r\n");
            }

            sb.Append("--");
            sb.Append(boundary);
            sb.Append("--");
            byte[] endBytes = Encoding.UTF8.GetBytes(sb.ToString());
            sb = new StringBuilder();
            sb.Append("--");
            sb.Append(boundary);
            sb.Append(string.Format("\r\nContent-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n", fileKeyName, fileName));
            sb.Append("Content-Type: ");
            // The part's Content-Type is always image/jpeg, whatever the stream holds.
            sb.Append("image/jpeg");
            sb.Append("\r\n\r\n");
            byte[] bBeginBytes = Encoding.UTF8.GetBytes(sb.ToString());

            long length = endBytes.Length + bBeginBytes.Length + fileStream.Length;
            var request = HttpWebRequest.Create(url) as HttpWebRequest;
            request.Accept = "text/*";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.Method = "POST";
            request.ContentLength = length;
            request.UserAgent = "Shockwave Flash";
            request.Headers.Add("Cache-Control", "no-cache");
            request.ServicePoint.Expect100Continue = false;
            using (Stream rs = request.GetRequestStream())
            {
                rs.Write(bBeginBytes, 0, bBeginBytes.Length);

                // Copy the file in 4k chunks
                byte[] buffer = new byte[Math.Min(4096, (int)fileStream.Length)];
                // The buffer is the smaller of 4096 and the stream length, and reading continues
                // until Read returns 0.
                int bytesRead = 0;
                while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                    rs.Write(buffer, 0, bytesRead);

                // Add the file's epilogue boundry (our key to know when to stop sending binary)
                rs.Write(endBytes, 0, endBytes.Length);

            }

            // No catch here; the method neither closes nor rewinds fileStream, which the caller
            // still owns and which is left positioned at its end.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
    }
}
