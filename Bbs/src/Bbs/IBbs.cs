/*
 * The contract implemented by ChBoard, ChThread and LivedoorThread: flags and mode, lazily built
 * info, a full GetList, an incremental GetNewList, and Kakikomi for posting. IBbsInfo holds the
 * shared mutable state, with CurrentNo as the numbering cursor.
 */
using System;
using System.Collections.Generic;


namespace Bbs
{
    public interface IBbs
    {

        bool IsEnabled { get; }
        BbsType Type { get;}
        BbsModeType ModeType { get;}
        bool IsKakikomi { get; }

        IBbsInfo GetInfo();
        List<BbsItem> GetList();

        List<BbsItem> GetNewList();
        void Kakikomi(string name, string mail, string text);



    }

    public interface IBbsInfo
    {

        string Url { get; set; }

        string Title { get; set; }
        int ThreadMax { get; set; }
        int CurrentNo { get; set; }

    }

}
