/*
 * Three category diagram groupings; CategoriesByDay is zero and the default.
 */
namespace MyMicroBalance.Function.Diagram
{
    public enum CategoryDiagramType
    {
        CategoriesByDay,
        CategoriesByMonth,
        CategoriesByCategory,
    }
}
