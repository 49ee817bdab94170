/*
 * Pairs a category name with a drawing color in one value.
 */
using System.Drawing;

namespace MyMicroBalance.Datamodel
{
  internal struct CategoryDiagramTempObject
  {
    public string categoryName;
    public Color color;
  }
}
