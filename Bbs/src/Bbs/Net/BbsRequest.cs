using System;
using System.Text;

namespace Bbs.Net
{
    public class BbsRequest
    {
        public string Url { get; set; }
        public Encoding Encode { get; set; }

        DateTime _l;
        public DateTime LastModefied
        {
            get { return _l; }
            set { _l = value; }
        }
        public long NowContentLength { get; set; }

        public BbsRequest(){}

    }
}
