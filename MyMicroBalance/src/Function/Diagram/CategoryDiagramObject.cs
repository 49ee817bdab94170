/*
 * Holds a category's display name and colour, set once at construction and exposed read-only,
 * while each subclass decides how dated amounts are accumulated through addValue.
 */
using System;
using System.Drawing;
using MyMicroBalance.Datamodel;

namespace MyMicroBalance.Function.Diagram
{
    public abstract class CategoryDiagramObject
    {
        //Member declaration
        protected Color categoryColor;
        protected string categoryName;

        public CategoryDiagramObject(string name, Color color)
        {
            this.categoryColor = color;
            this.categoryName = name;
        }

        //Member access
        public string CategoryName
        {
            get { return categoryName; }
        }
        public Color CategoryColor
        {
            get { return categoryColor; }
        }

        /// <summary>
        /// Each implementation decides how an amount dated at dateTime and tagged with entryKind is
        /// added to this category's data.
        /// </summary>
        public abstract void addValue(DateTime dateTime, double amount, EntryKind entryKind);
        
    }
}
