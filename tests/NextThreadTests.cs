/*
 * Checks the move to a next thread when the watched thread is full. Board writes a Livedoor board
 * that stops threads at 3 responses, so a thread written with 3 lines counts as full.
 * LiveManager.Add starts watching with a Recorder. The test then waits for three notices in order:
 * move started, moved, then the new thread info. Remove runs in finally so watching stops even
 * after a timeout.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Bbs;
using ObviVex.Framework.Manager;
using Xunit;

namespace ObviVex.Tests
{
    public class NextThreadTests
    {
        /// <summary>
        /// 3レスで埋まるしたらばの板に、埋まったスレと候補のスレを書く
        /// </summary>
        static string Board(string board, params (string key, string title, int count)[] threads)
        {
            // With BBS_THREAD_STOP=3, a thread holding 3 responses has reached the limit.
            TestServer.Write($"jbbs.livedoor.jp/news/{board}/setting.txt", "BBS_TITLE=ニュース実況", "BBS_THREAD_STOP=3");
            foreach (var (key, title, count) in threads)
            {
                for (var i = 1; i <= count; i++)
                {
                    // Write appends, so each pass adds one numbered line starting at 1. Only the
                    // first line carries the title.
                    TestServer.Write($"jbbs.livedoor.jp/news/{board}/dat/{key}.dat", $"{i}<>名無し<><>d<>{i}<>{(i == 1 ? title : "")}<>a");
                }
            }
            return $"http://jbbs.livedoor.jp/bbs/read.cgi/news/{board}/";
        }

        /// <summary>
        /// 埋まったスレから次スレへ移り、移った先のスレを報告する
        /// </summary>
        static void AssertMoves(string url, string title, string nextUrl, string nextTitle)
        {
            var recorder = new Recorder();
            LiveManager.Add(recorder, url, title);
            try
            {
                recorder.Next<string>(x => x == "次スレ移動開始");
                recorder.Next<string>(x => x == "次スレに移動しました");
                // Next drops earlier events, so the thread info read here is the one sent after
                // the moved message.
                var info = recorder.Next<List<IBbsInfo>>(x => true)[0];
                Assert.Equal(nextUrl, info.Url);
                Assert.Equal(nextTitle, info.Title);
            }
            finally
            {
                LiveManager.Remove(recorder);
            }
        }

        [Fact]
        public void WithTitleMovesToTheSimilarTitle()
        {
            // The full thread is two hours old. The candidates are one hour old, and 3600 and 3601
            // keep their keys distinct.
            string full = TestServer.Key(7200), similar = TestServer.Key(3600), busy = TestServer.Key(3601);
            // With a title given, Part2 is picked for its similar title, even though the chat
            // thread has more responses.
            var board = Board("4000", (full, "テスト実況 Part1", 3), (similar, "テスト実況 Part2", 1), (busy, "雑談スレ", 2));
            AssertMoves(board + full + "/", "テスト実況 Part1", board + similar + "/", "テスト実況 Part2");
        }

        [Fact]
        public void BoardThatFailsToLoadIsReadAgain()
        {
            string full = TestServer.Key(7200), similar = TestServer.Key(3600);
            var board = Board("6000", (full, "テスト実況 Part1", 3), (similar, "テスト実況 Part2", 1));
            var dat = Path.Combine(TestServer.DataDir, "jbbs.livedoor.jp/news/6000/dat");

            // 埋まったスレを読んだところで板が読めなくなり、次スレ探しが始まってから戻る
            var recorder = new Recorder();
            // The hook clears itself so it acts only on the first thread notice. It then moves the
            // dat folder away, so reading the board fails.
            recorder.OnLiveThread = () => { recorder.OnLiveThread = null; Directory.Move(dat, dat + ".bak"); };
            LiveManager.Add(recorder, board + full + "/", "テスト実況 Part1");
            try
            {
                recorder.Next<string>(x => x == "次スレ移動開始");
                // The board stays unreadable for three seconds of the search before it is
                // restored. The move must still finish, which shows the board is read again.
                Thread.Sleep(3000);
                Directory.Move(dat + ".bak", dat);
                recorder.Next<string>(x => x == "次スレに移動しました");
                Assert.Equal(board + similar + "/", recorder.Next<List<IBbsInfo>>(x => true)[0].Url);
            }
            finally
            {
                LiveManager.Remove(recorder);
            }
        }

        [Fact]
        public void WithoutTitleMovesToTheBusiestOtherThread()
        {
            // otherFull is also full and is passed over. Without a title, the thread with 2
            // responses wins over the one with 1.
            string full = TestServer.Key(7200), otherFull = TestServer.Key(7201), quiet = TestServer.Key(3600), busy = TestServer.Key(3601);
            var board = Board("5000", (full, "今のスレ", 3), (otherFull, "埋まったスレ", 3), (quiet, "静かなスレ", 1), (busy, "賑やかなスレ", 2));
            AssertMoves(board + full + "/", "", board + busy + "/", "賑やかなスレ");
        }
    }
}
