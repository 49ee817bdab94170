using System;
using System.Drawing;
using MyMicroBalance.Datamodel;

namespace MyMicroBalance.Function.Diagram
{
    /// <summary>
    /// One category of a category chart as a whole: the sums of its income and of its
    /// expenditures, both positive.
    /// </summary>
    public class CategoryByCategoryObject : CategoryDiagramObject
    {
        private double income, expenditures;

        public CategoryByCategoryObject(string name, Color color)
            : base(name, color)
        {
        }

        public double Income
        {
            get { return income; }
        }

        public double Expenditures
        {
            get { return expenditures; }
        }

        public override void addValue(DateTime dateTime, double amount, EntryKind entryKind)
        {
            if (entryKind == EntryKind.Income)
            {
                income += Math.Abs(amount);
            }
            else
            {
                expenditures += Math.Abs(amount);
            }
        }
    }
}
