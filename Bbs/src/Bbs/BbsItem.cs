/*
 * One row of a listing: a board in the root menu, a thread in a board's subject list, or a post in
 * a thread; each reader fills only the fields its source provides.
 */
namespace Bbs
{
    public class BbsItem
    {
        public int No { get; set; }

        public string Date { get; set; }
        public string Name { get; set; }
        public string Mail { get; set; }
        public string Text { get; set; }


        public string ID { get; set; }

        public string Url { get; set; }

        public int Count { get; set; }
        public int Ikioi { get; set; }


        public object Tag { get; set; }


        public BbsItem() { }
    }

}
