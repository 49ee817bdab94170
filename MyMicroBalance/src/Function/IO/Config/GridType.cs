/*
 * Eight grid kinds, numbered 0 to 7 in declaration order, with Income first.
 */
namespace MyMicroBalance.Function.IO.Config
{
    public enum GridType
    {
        Income,
        Expenditure,
        Search,
        YearlyReEx,
        YearlyCat,
        YearlyCatHistory,
        YearlyTopTenRe,
        YearlyTopTenEx
    }
}
