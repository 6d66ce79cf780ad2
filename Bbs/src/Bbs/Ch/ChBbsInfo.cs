/*
 * Mutable state for one Ch board or thread reader, seeded from a parsed URL. CurrentNo counts the
 * items numbered so far. LastModified and Range carry the timestamp and byte offset that
 * ChThread's incremental fetch resumes from, and they start at MinValue and 0 so the first fetch
 * reads everything.
 */
using System;

namespace Bbs.Ch
{
    public class ChBbsInfo : IBbsInfo
    {

        public string Url { get; set; }

        public string Title { get; set; }

        public int ThreadMax { get; set; }
        public int CurrentNo { get; set; }

        public DateTime LastModified { get; set; }
        public long Range { get; set; }

        public ChBbsInfo(ChUrlParse p)
        {
            this.Url = p.Url;
            this.Title = "";
            this.ThreadMax = 1000;
            this.CurrentNo = 0;
            this.LastModified = DateTime.MinValue;
            this.Range = 0;
        }

    }
}
