/*
 * A plain holder for a request's URL, text encoding, last-modified time and current content
 * length; LastModefied wraps a backing field.
 */
using System;
using System.Text;

namespace Bbs.Net
{
    public class BbsRequest
    {
        public string Url { get; set; }
        public Encoding Encode { get; set; }

        DateTime _lastModefied;
        public DateTime LastModefied
        {
            get { return _lastModefied; }
            set { _lastModefied = value; }
        }
        public long NowContentLength { get; set; }

        public BbsRequest(){}

    }
}
