/*
 * Checks that boards of both kinds are read through the shared test server. Each test writes its
 * files under the data directory first. BbsManager.Create then builds a board, and the test checks
 * GetInfo and GetList. Thread keys come from TestServer.Key, so each thread's age is known and its
 * Ikioi can be checked against a range.
 */
using System.Linq;
using Bbs.Ch;
using ObviVex.Framework.Manager;
using Xunit;

namespace ObviVex.Tests
{
    public class BoardTests
    {
        [Fact]
        public void ChMenuListsBoardsAndNamesTheBoard()
        {
            // 読めなかった板一覧は覚えずに、次に読み直す
            Assert.Null(ChRoot.GetList(false));
            TestServer.Write("menu.2ch.net/bbsmenu.html",
                "<B>地上波</B><br>",
                "<A HREF=http://tv.2ch.net/livenhk/>NHK実況</A><br>",
                "<A HREF=http://tv.2ch.net/weekly/>週刊誌</A><br>");
            Assert.Equal(new[] { "http://tv.2ch.net/livenhk/", "http://tv.2ch.net/weekly/" }, ChRoot.GetList(false).Select(x => x.Url));

            var key = TestServer.Key(3600);
            TestServer.Write($"tv.2ch.net/livenhk/dat/{key}.dat", "名無し<><>2026/12/11<>一<>NHKスレ", "名無し<><>2026/12/11<>二<>");
            var board = BbsManager.Create("http://tv.2ch.net/livenhk/");
            // The 2ch board title is the link text from the menu written above, not a setting
            // file.
            Assert.Equal("NHK実況", board.GetInfo().Title);

            var thread = Assert.Single(board.GetList());
            Assert.Equal($"http://tv.2ch.net/test/read.cgi/livenhk/{key}/", thread.Url);
            Assert.Equal("NHKスレ", thread.Text);
            // The count is the number of dat lines written for the thread.
            Assert.Equal(2, thread.Count);
            // Two responses in a thread one hour old come to 48 per day. The range leaves room for
            // the time the test takes to run.
            Assert.InRange(thread.Ikioi, 47, 48);
        }

        [Fact]
        public void LivedoorBoardListsThreadsWithItsSetting()
        {
            var key = TestServer.Key(3600);
            // A Livedoor board takes its title and its thread limit from setting.txt.
            TestServer.Write("jbbs.livedoor.jp/anime/1000/setting.txt", "BBS_TITLE=アニメ実況", "BBS_THREAD_STOP=500");
            TestServer.Write($"jbbs.livedoor.jp/anime/1000/dat/{key}.dat", "1<>名無し<><>2026/12/11<>一<>アニメスレ<>abc");
            var board = BbsManager.Create("http://jbbs.livedoor.jp/anime/1000/");
            Assert.Equal("アニメ実況", board.GetInfo().Title);
            Assert.Equal(500, board.GetInfo().ThreadMax);

            var thread = Assert.Single(board.GetList());
            Assert.Equal($"http://jbbs.livedoor.jp/bbs/read.cgi/anime/1000/{key}/", thread.Url);
            Assert.Equal("アニメスレ", thread.Text);
            Assert.Equal(1, thread.Count);
            // One response in one hour comes to 24 per day, with the same room for elapsed time.
            Assert.InRange(thread.Ikioi, 23, 24);
        }

        [Fact]
        public void MissingChBoardGivesNull()
        {
            // A board with no files on the server gives a null list, not an exception.
            Assert.Null(BbsManager.Create("http://tv.2ch.net/nosuchboard/").GetList());
        }
    }
}
