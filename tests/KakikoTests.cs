/*
 * Posts through KakikoManager to a thread of each kind. It then reads the thread back with
 * BbsManager to confirm the post arrived as the next response and was kept for ContainsText. It
 * also checks the exception messages for a board URL, an unknown site and a thread that does not
 * exist.
 */
using System;
using System.Linq;
using ObviVex.Framework.Manager;
using Xunit;

namespace ObviVex.Tests
{
    public class KakikoTests
    {
        /// <summary>
        /// 書き込んだレスがスレの末尾に読め、書き込みのキャッシュにも残る
        /// </summary>
        static void AssertPosted(string url, string text)
        {
            KakikoManager.Kakiko(url, "名無しさん", "sage", text);

            var last = BbsManager.Create(url).GetList().Last();
            // Each thread is written with one line, so the posted response must be number 2.
            Assert.Equal(2, last.No);
            Assert.Equal("名無しさん", last.Name);
            Assert.Equal("sage", last.Mail);
            Assert.Equal(text, last.Text);
            Assert.True(KakikoManager.ContainsText(text));
        }

        [Fact]
        public void PostToChThreadIsWritten()
        {
            TestServer.Write("hayabusa.2ch.net/livenhk/dat/1765000000.dat", "名無し<><>d<>一<>書き込みスレ");
            AssertPosted("http://hayabusa.2ch.net/test/read.cgi/livenhk/1765000000/", "2chへ書き込みテスト");
        }

        [Fact]
        public void PostToLivedoorThreadIsWritten()
        {
            TestServer.Write("jbbs.livedoor.jp/game/3000/dat/1765000000.dat", "1<>名無し<><>d<>一<>書き込みスレ<>a");
            AssertPosted("http://jbbs.livedoor.jp/bbs/read.cgi/game/3000/1765000000/", "したらばへ書き込みテスト");
        }

        [Fact]
        public void PostIsRefusedOrFails()
        {
            // A board URL is recognized, but posting to it is refused. An unknown host instead
            // fails before any Bbs is made.
            Assert.Equal("Bbsの書き込み処理が許可されていません。",
                Assert.Throws<Exception>(() => KakikoManager.Kakiko("http://hayabusa.2ch.net/livenhk/", "", "", "板へ")).Message);
            Assert.Equal("Bbsの生成に失敗しました。",
                Assert.Throws<Exception>(() => KakikoManager.Kakiko("http://www.example.com/", "", "", "不明へ")).Message);
            // No dat exists for this key, so the post fails. The text of a failed post must not be
            // kept.
            Assert.Equal("書き込みに失敗しました。",
                Assert.Throws<Exception>(() => KakikoManager.Kakiko("http://hayabusa.2ch.net/test/read.cgi/livenhk/1000000000/", "", "", "無いスレへ")).Message);
            Assert.False(KakikoManager.ContainsText("無いスレへ"));
        }
    }
}
