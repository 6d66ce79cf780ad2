/*
 * HTTP helpers shared by every reader, each sending the same User-Agent. GetBbs is a plain GET
 * that decodes the body with the given encoding and turns any exception into an Error response.
 * GetChThread adds If-Modified-Since and a byte range and maps 304 and 416 replies onto response
 * types. PostBbs sends an urlencoded form, judges success from the reply's title and catches
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Web;


namespace Bbs.Net
{
    public static class BbsNet
    {
        const string UserAgent = "Monazilla/1.00";
        
        
        public static BbsResponse GetBbs(string url, Encoding enc)
        {
            try
            {
                var request = WebRequest.Create(url) as HttpWebRequest;
                request.UserAgent = UserAgent;
                // Gzip replies are decompressed before decoding.
                request.AutomaticDecompression = DecompressionMethods.GZip;
                // Bypasses the local HTTP cache so every call reaches the server.
                request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

                var res = request.GetResponse();
                var returnValue = new BbsResponse();
                using (var resStream = res.GetResponseStream())
                {
                    using (var sr = new StreamReader(resStream, enc))
                    {
                        returnValue.ContentData = sr.ReadToEnd();
                    }

                }
                returnValue.Type = BbsResponseType.Sucsses;
                // Convert.ToDateTime of a missing header (null) gives DateTime.MinValue, and
                // ContentLength is -1 when the server sends none.
                returnValue.LastModified = Convert.ToDateTime(res.Headers["Last-Modified"]);
                returnValue.ContentLength = res.ContentLength;
                return returnValue;
            }
            catch (Exception)
            {
                // Any failure, including HTTP error statuses thrown as WebException, yields Error
                // with empty content, so callers can split ContentData without a null check.
                var returnValue = new BbsResponse();
                returnValue.Type = BbsResponseType.Error;
                returnValue.ContentData = "";
                returnValue.ContentLength = 0;
                returnValue.LastModified = DateTime.MinValue;
                return returnValue;
            }

        }

        /// <summary>
        /// フォームを送って書き込む。返ってきたページのタイトルが「書きこみました」なら成功
        /// </summary>
        public static BbsResponse PostBbs(string url, string referer, Encoding enc, Dictionary<string, string> form)
        {
            var param = new List<string>();
            foreach (var f in form)
            {
                // Only values are encoded, using the target encoding; keys go out as written. The
                // encoded pairs are ASCII, which is why Encoding.ASCII builds the body below.
                param.Add(f.Key + "=" + HttpUtility.UrlEncode(f.Value, enc));
            }
            var data = Encoding.ASCII.GetBytes(string.Join("&", param));

            var request = WebRequest.Create(url) as HttpWebRequest;
            request.UserAgent = UserAgent;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Referer = referer;
            request.ContentLength = data.Length;
            using (var reqStream = request.GetRequestStream())
            {
                reqStream.Write(data, 0, data.Length);
            }

            // Network and HTTP errors propagate to the caller as exceptions.
            var res = request.GetResponse();
            var returnValue = new BbsResponse();
            using (var resStream = res.GetResponseStream())
            {
                using (var sr = new StreamReader(resStream, enc))
                {
                    returnValue.ContentData = sr.ReadToEnd();
                }
            }
            returnValue.Type = returnValue.ContentData.Match(@"<title>[^<]*書きこみました[^<]*</title>").Success ? BbsResponseType.Sucsses : BbsResponseType.Error;
            returnValue.ContentLength = res.ContentLength;
            return returnValue;
        }

        public static BbsResponse GetChThread(string url, Encoding enc, DateTime lastModefied, long contentLength)
        {
            try
            {
                var request = WebRequest.Create(url) as HttpWebRequest;
                request.UserAgent = UserAgent;
                request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

                // Together with the range below, this lets the server answer 304 when nothing
                // changed, or send only the bytes past contentLength.
                request.IfModifiedSince = lastModefied;

                //レンジは2chから
                request.AddRange(contentLength);

                var res = request.GetResponse();
                var returnValue = new BbsResponse();
                using (var resStream = res.GetResponseStream())
                {
                    using (var sr = new StreamReader(resStream, enc))
                    {
                        returnValue.ContentData = sr.ReadToEnd();
                    }
                }
                returnValue.Type = BbsResponseType.Sucsses;
                returnValue.LastModified = Convert.ToDateTime(res.Headers["Last-Modified"]);
                returnValue.ContentLength = res.ContentLength;
                return returnValue;

            }
            catch (WebException e)
            {
                var returnValue = new BbsResponse();
                returnValue.Type = BbsResponseType.Error;
                returnValue.ContentData = "";
                returnValue.ContentLength = 0;
                // Keeps the caller's timestamp, so a failed or unchanged fetch does not reset it.
                returnValue.LastModified = lastModefied;

                //更新なし
                var res = e.Response as HttpWebResponse;
                if (res != null)
                {
                    switch (res.StatusCode)
                    {
                        // A 304 counts as success with empty content and length 0, so the caller
                        // appends nothing.
                        case HttpStatusCode.NotModified:
                            returnValue.Type = BbsResponseType.Sucsses;
                            break;
                        // A 416 means the offset lies past the file's end. It is reported as
                        // Abone, which ChThread treats as a failure and answers with full
                        // refetches.
                        case HttpStatusCode.RequestedRangeNotSatisfiable:
                            //長い間更新されていないスレ
                            returnValue.Type = BbsResponseType.Abone;
                            break;
                        default:
                            //不明な場合かその他のエラー　ほっとく
                            break;
                    }
                }
                return returnValue;
            }
            catch (Exception)
            {
                // Non-web failures, such as an invalid URL, also become Error and keep the input
                // timestamp.
                var returnValue = new BbsResponse();
                returnValue.Type = BbsResponseType.Error;
                returnValue.ContentData = "";
                returnValue.ContentLength = 0;
                returnValue.LastModified = lastModefied;
                return returnValue;
            }
        }

    }
}
