/*
 * Checks how BbsManager reads URLs. Create picks the thread or board class for 2ch or Livedoor
 * from the host and the shape of the path. ThreadToBoardUrl removes read.cgi and the key to get
 * the board address. These tests write no files on the server.
 */
using Bbs;
using Bbs.Ch;
using Bbs.Livedoor;
using ObviVex.Framework.Manager;
using Xunit;

namespace ObviVex.Tests
{
    public class UrlTests
    {
        [Fact]
        public void CreateChoosesTheBbsByUrl()
        {
            var chThread = BbsManager.Create("http://tv.2ch.net/test/read.cgi/livenhk/1234567890/");
            Assert.IsType<ChThread>(chThread);
            Assert.Equal(BbsModeType.Thread, chThread.ModeType);

            var chBoard = BbsManager.Create("http://tv.2ch.net/livenhk/");
            Assert.IsType<ChBoard>(chBoard);
            Assert.Equal(BbsModeType.Board, chBoard.ModeType);

            var ldThread = BbsManager.Create("http://jbbs.livedoor.jp/bbs/read.cgi/music/10176/1157452265/");
            Assert.IsType<LivedoorThread>(ldThread);
            Assert.Equal(BbsModeType.Thread, ldThread.ModeType);

            var ldBoard = BbsManager.Create("http://jbbs.livedoor.jp/music/10176/");
            Assert.IsType<LivedoorBoard>(ldBoard);
            Assert.Equal(BbsModeType.Board, ldBoard.ModeType);

            // An unknown host gives null instead of a Bbs.
            Assert.Null(BbsManager.Create("http://www.example.com/foo/"));
        }

        [Fact]
        public void ThreadToBoardUrlGivesTheBoard()
        {
            // For 2ch the board is the host plus board name. For Livedoor it is the host plus
            // category and number.
            Assert.Equal("http://tv.2ch.net/livenhk/", BbsManager.ThreadToBoardUrl("http://tv.2ch.net/test/read.cgi/livenhk/1234567890/"));
            Assert.Equal("http://jbbs.livedoor.jp/music/10176/", BbsManager.ThreadToBoardUrl("http://jbbs.livedoor.jp/bbs/read.cgi/music/10176/1157452265/"));
            // A board URL is not a thread, so there is no board to give and the result is null.
            Assert.Null(BbsManager.ThreadToBoardUrl("http://tv.2ch.net/livenhk/"));
        }
    }
}
