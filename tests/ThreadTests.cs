/*
 * Checks thread reading. Live watching of both kinds sends the thread info first, then only new
 * responses with numbers that carry on, and records the URL in history. A 2ch thread read again
 * with GetNewList copes with its dat being replaced by a shorter one or deleted. OneRun runs again
 * after an action has thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Bbs;
using ObviVex.Framework.Manager;
using ObviVex.Framework.Utility;
using Xunit;

namespace ObviVex.Tests
{
    public class ThreadTests
    {
        /// <summary>
        /// 実況: 初回はスレ情報、追記後は新着だけが続きの番号で届き、歴史に残る
        /// </summary>
        static void AssertLive(string url, string title, string dat, string[] newLines)
        {
            var recorder = new Recorder();
            LiveManager.Add(recorder, url, title);
            try
            {
                // The first notice is the thread info. CurrentNo 2 matches the two lines written.
                var info = recorder.Next<List<IBbsInfo>>(x => true)[0];
                Assert.Equal(title, info.Title);
                Assert.Equal(2, info.CurrentNo);

                // Last-Modifiedは秒単位なので、一秒過ぎてから書き足す
                Thread.Sleep(1100);
                TestServer.Write(dat, newLines);
                // Initial loads and empty polls are skipped until the appended lines arrive.
                var items = recorder.Next<(List<BbsItem> items, bool init)>(x => 0 < x.items.Count && !x.init).items;
                // The new responses continue from 2 as 3 and 4.
                Assert.Equal(new[] { 3, 4 }, items.Select(x => x.No));
                Assert.Equal(new[] { "三", "四" }, items.Select(x => x.Text));
                Assert.True(SettingManager.History.Contains(url));
            }
            finally
            {
                LiveManager.Remove(recorder);
            }
        }

        [Fact]
        public void LiveChThreadDeliversNewResponses()
        {
            var dat = TestServer.Write("live23.2ch.net/livejupiter/dat/1765000000.dat", "名無し<>sage<>2026/12/11<>一<>実況スレ", "名無し<><>2026/12/11<>二<>");
            AssertLive("http://live23.2ch.net/test/read.cgi/livejupiter/1765000000/", "実況スレ", dat,
                new[] { "名無し<><>2026/12/11<>三<>", "名無し<><>2026/12/11<>四<>" });
        }

        [Fact]
        public void LiveLivedoorThreadDeliversNewResponses()
        {
            TestServer.Write("jbbs.livedoor.jp/sports/2000/setting.txt", "BBS_TITLE=スポーツ実況", "BBS_THREAD_STOP=1000");
            // A Livedoor dat line starts with its response number and ends with one more field.
            var dat = TestServer.Write("jbbs.livedoor.jp/sports/2000/dat/1765000000.dat", "1<>名無し<><>2026/12/11<>一<>野球スレ<>a", "2<>名無し<><>2026/12/11<>二<><>b");
            AssertLive("http://jbbs.livedoor.jp/bbs/read.cgi/sports/2000/1765000000/", "野球スレ", dat,
                new[] { "3<>名無し<><>2026/12/11<>三<><>c", "4<>名無し<><>2026/12/11<>四<><>d" });
        }

        [Fact]
        public void ReplacedChDatIsReadAgainWithoutOldResponses()
        {
            var dat = TestServer.Write("live23.2ch.net/liveanb/dat/1765000000.dat", "名無し<><>d<>一<>スレ", "名無し<><>d<>二<>", "名無し<><>d<>三<>");
            var thread = BbsManager.Create("http://live23.2ch.net/test/read.cgi/liveanb/1765000000/");
            // Three dat lines give three responses.
            Assert.Equal(3, thread.GetList().Count);

            // datが短く差し替えられて、保存したレンジが末尾を越える(416)
            Thread.Sleep(1100);
            File.Delete(dat);
            TestServer.Write("live23.2ch.net/liveanb/dat/1765000000.dat", "名無し<><>d<>一<>スレ", "名無し<><>d<>二<>");
            // After the dat is replaced by a shorter one, no new responses come and the old third
            // one is not sent again.
            Assert.Empty(thread.GetNewList());

            Thread.Sleep(1100);
            TestServer.Write("live23.2ch.net/liveanb/dat/1765000000.dat", "名無し<><>d<>新<>");
            // The line added to the new two-line file becomes number 3, so numbering follows the
            // replaced file.
            var item = Assert.Single(thread.GetNewList());
            Assert.Equal(3, item.No);
            Assert.Equal("新", item.Text);

            // datが消えて読み直しも失敗したら null
            File.Delete(dat);
            // Once the dat is gone and reading it again also fails, the result is null.
            Assert.Null(thread.GetNewList());
        }

        [Fact]
        public void OneRunRunsAgainAfterAFailure()
        {
            var oneRun = new OneRun();
            // The exception passes out of Execute. The next Execute still runs its action, so a
            // failure does not block later runs.
            Assert.Throws<InvalidOperationException>(() => oneRun.Execute(() => throw new InvalidOperationException()));
            var ran = false;
            oneRun.Execute(() => ran = true);
            Assert.True(ran);
        }
    }
}
