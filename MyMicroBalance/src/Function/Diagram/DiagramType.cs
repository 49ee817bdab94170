/*
 * Three chart kinds; BarChart has value zero and is the default.
 */
namespace MyMicroBalance.Function.Diagram
{
    public enum DiagramType
    {
        BarChart,
        LineChart,
        PieChart
    }
}
