// Stand-in for the Infragistics Windows Forms controls: the chart's enums and its namespaces.
// A namespace that only using lines name holds one internal class, so that it exists in the assembly.
namespace Infragistics.UltraChart.Core.Layers { internal static class StandInCoreLayers { } }
namespace Infragistics.UltraChart.Core.Primitives { internal static class StandInCorePrimitives { } }
namespace Infragistics.UltraChart.Data.Models { internal static class StandInDataModels { } }
namespace Infragistics.UltraChart.Resources.SQLparser { internal static class StandInResourcesSQLparser { } }
namespace Infragistics.UltraChart.Shared.Events { internal static class StandInSharedEvents { } }
namespace Infragistics.UltraChart.Shared.Styles.Balloon { internal static class StandInSharedStylesBalloon { } }
namespace Infragistics.UltraChart.Shared.Styles.Diagram { internal static class StandInSharedStylesDiagram { } }
namespace Infragistics.UltraChart.Util { internal static class StandInUtil { } }

namespace Infragistics.UltraChart.Shared.Styles
{
    public enum ChartType
    {
        ColumnChart, ColumnChart3D, BarChart, BarChart3D, StackColumnChart, StackBarChart, Stack3DBarChart,
        LineChart, LineChart3D, PieChart, PieChart3D, FunnelChart, FunnelChart3D, HierarchicalFunnelChart3D,
        TreeMapChart, CompositeChart
    }
    public enum AxisLabelLayoutBehaviors { Auto, None }
    public enum AxisTickStyle { Percentage, DataInterval, Smart }
    public enum TextOrientation { Horizontal, VerticalLeftFacing, VerticalRightFacing, Stacked, Custom }
    public enum LineDrawStyle { Solid, Dot }
    public enum ColorModels { LinearRange, CustomLinear, CustomSkin }
    public enum ColorScaling { None, Oscillating, SeriesWise }
    public enum LineCapStyle { NoAnchor, ArrowAnchor, RoundAnchor }
    public enum PaintElementType { SolidFill, None, Gradient }
    public enum GradientStyle { None, GlassTop }
    public enum LegendLocation { Right, Bottom }
    public enum LocationType { Pixels, Absolute, Percentage, Rectangle }
    public enum AxisNumber { X_Axis, Y_Axis, X2_Axis }
    public enum AxisDataType { Numeric, String }
    public enum SetLabelAxisType { GroupBySeries }
    public enum MeasureType { Pixels, Percentage }
}
