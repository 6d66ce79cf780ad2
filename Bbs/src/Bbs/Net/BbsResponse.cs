/*
 * The result of a BbsNet call: Type signals success, error or Abone, and ContentData holds the
 * decoded text alongside its length and Last-Modified time.
 */
using System;

namespace Bbs.Net
{
    public enum BbsResponseType
    {
        Sucsses,
        Error,
        Abone
    }

    public class BbsResponse
    {
        public BbsResponseType Type { get; set; }


        public string ContentData { get; set; }
        public long ContentLength { get; set; }
        public DateTime LastModified { get; set; }

        public BbsResponse() { }

    }
}
