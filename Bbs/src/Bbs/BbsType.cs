/*
 * Enums that tag which site family a reader serves and which listing level it reads.
 */
namespace Bbs
{
    public enum BbsType
    {
        Ch,
        Livedoor,
        YY
    }

    public enum BbsModeType
    {
        Root,
        Board,
        Thread,
        Etc
    }

}
