// Stand-in for the Infragistics Windows Forms controls: the settings objects of the chart.
using System.Collections.Generic;
using System.Drawing;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Data.Series
{
    /// <summary>
    /// Only a DataSource is kept here. In the real library the series data also names its label and
    /// value columns. The drawing in this stub takes labels and values from the table's own layout
    /// instead.
    /// </summary>
    public class NumericSeriesData
    {
        public object DataSource { get; set; }
    }

    /// <summary>A named series whose values come from its DataSource table.</summary>
    public class NumericSeries
    {
        public NumericSeries() { Data = new NumericSeriesData(); }
        public string Label { get; set; }
        public NumericSeriesData Data { get; private set; }
    }
}

namespace Infragistics.UltraChart.Resources.Appearance
{
    public class PaintElement
    {
        public PaintElementType ElementType { get; set; }
        public Color Fill { get; set; }
        public byte FillOpacity { get; set; } = 255;
        public Color FillStopColor { get; set; }
        public GradientStyle FillGradientStyle { get; set; }
        public Color Stroke { get; set; }
        public int StrokeWidth { get; set; } = 1;
    }

    public class View3DAppearance
    {
        public float XRotation { get; set; }
        public float YRotation { get; set; }
        public float ZRotation { get; set; }
        public float Scale { get; set; } = 100;
    }

    /// <summary>Value labels on the data points; Row and Column -2 mean every row or column.</summary>
    public class ChartTextAppearance
    {
        public Font ChartTextFont { get; set; }
        public int Column { get; set; }
        public int Row { get; set; }
        public string ItemFormatString { get; set; }
        public StringAlignment VerticalAlign { get; set; }
        public bool Visible { get; set; } = true;
    }

    public abstract class ChartTextHolderAppearance
    {
        public List<ChartTextAppearance> ChartText { get; } = new List<ChartTextAppearance>();
    }
    public class ColumnChartAppearance : ChartTextHolderAppearance { public int SeriesSpacing { get; set; } }
    public class LineChartAppearance : ChartTextHolderAppearance { }
    public class ColumnLineChartAppearance { public ColumnChartAppearance Column { get; } = new ColumnChartAppearance(); }
    public class DoughnutChartAppearance { }
    public class SplineAreaChart3DAppearance { }
    public class SplineChart3DAppearance { }
    public class GradientEffect { }
    public class RadarChartAppearance { public float SplineTension { get; set; } }

    public class LabelStyle
    {
        public Font Font { get; set; } = new Font("Microsoft Sans Serif", 8f);
        public StringAlignment HorizontalAlign { get; set; }
        public StringAlignment VerticalAlign { get; set; }
    }
    public class LineStyle { public LineCapStyle EndStyle { get; set; } }
    public class GanttChartAppearance
    {
        public PaintElement CompletePercentagesPE { get; set; }
        public PaintElement EmptyPercentagesPE { get; set; }
        public LineStyle LinkLineStyle { get; } = new LineStyle();
        public LabelStyle OwnersLabelStyle { get; } = new LabelStyle();
    }
    public class TreeMapChartAppearance
    {
        public int[] IndexOrder { get; set; }
        public LabelStyle LabelStyle { get; } = new LabelStyle();
    }

    /// <summary>Slices under OthersCategoryPercent percent of the total are drawn as one slice named OthersCategoryText.</summary>
    public class Hierarchical3DAppearance
    {
        public string OthersCategoryText { get; set; } = "Others";
        public double OthersCategoryPercent { get; set; } = 3;
    }
    public class SliceLabelAppearance
    {
        public string FormatString { get; set; } = "<ITEM_LABEL>";
        public bool Visible { get; set; } = true;
        public bool LeaderLinesVisible { get; set; } = true;
    }
    public class PieChartAppearance : Hierarchical3DAppearance
    {
        public SliceLabelAppearance Labels { get; } = new SliceLabelAppearance();
    }

    public interface IAnnotation { }
    public class AnnotationLocation
    {
        public LocationType Type { get; set; }
        public double LocationX { get; set; }
        public double LocationY { get; set; }
    }
    /// <summary>A text box over the chart; a Width or Height of -1 fits it to the text.</summary>
    public class BoxAnnotation : IAnnotation
    {
        public int Width { get; set; } = -1;
        public int Height { get; set; } = -1;
        public bool Visible { get; set; } = true;
        public string Text { get; set; }
        public PaintElement PE { get; set; } = new PaintElement();
        public AnnotationLocation Location { get; } = new AnnotationLocation();
        public LabelStyle TextStyle { get; } = new LabelStyle();
    }
    public class AnnotationsAppearance
    {
        public List<IAnnotation> Annotations { get; } = new List<IAnnotation>();
        public void Add(IAnnotation annotation) { Annotations.Add(annotation); }
    }

    public class LabelLayoutAppearance { public AxisLabelLayoutBehaviors Behavior { get; set; } }
    public class AxisLabelAppearanceBase
    {
        public Font Font { get; set; } = new Font("Microsoft Sans Serif", 7.8f);
        public Color FontColor { get; set; } = Color.Black;
        public StringAlignment HorizontalAlign { get; set; }
        public StringAlignment VerticalAlign { get; set; }
        public TextOrientation Orientation { get; set; }
        public int OrientationAngle { get; set; }
        public LabelLayoutAppearance Layout { get; } = new LabelLayoutAppearance();
        public bool Visible { get; set; } = true;
    }
    /// <summary>Format of the group labels, with &lt;SERIES_LABEL&gt;.</summary>
    public class AxisSeriesLabelAppearance : AxisLabelAppearanceBase
    {
        public string FormatString { get; set; }
    }
    /// <summary>Format of the item or value labels, with &lt;ITEM_LABEL&gt; or &lt;DATA_VALUE:format&gt;.</summary>
    public class AxisLabelAppearance : AxisLabelAppearanceBase
    {
        public string ItemFormatString { get; set; }
        public AxisSeriesLabelAppearance SeriesLabels { get; } = new AxisSeriesLabelAppearance();
    }
    public class GridlinesAppearance
    {
        public byte AlphaLevel { get; set; } = 255;
        public Color Color { get; set; } = Color.Gainsboro;
        public LineDrawStyle DrawStyle { get; set; }
        public bool Visible { get; set; }
    }
    public class AxisAppearance
    {
        public int Extent { get; set; }
        public int LineThickness { get; set; } = 1;
        public bool Visible { get; set; } = true;
        public AxisTickStyle TickmarkStyle { get; set; } = AxisTickStyle.Smart;
        public double TickmarkInterval { get; set; }
        public GridlinesAppearance MajorGridLines { get; } = new GridlinesAppearance { Visible = true };
        public GridlinesAppearance MinorGridLines { get; } = new GridlinesAppearance();
        public AxisLabelAppearance Labels { get; } = new AxisLabelAppearance();
    }
    public class AxisAppearances
    {
        public Color BackColor { get; set; }
        public PaintElement PE { get; set; }
        public AxisAppearance X { get; } = new AxisAppearance();
        public AxisAppearance X2 { get; } = new AxisAppearance { Visible = false };
        public AxisAppearance Y { get; } = new AxisAppearance();
        public AxisAppearance Y2 { get; } = new AxisAppearance { Visible = false };
        public AxisAppearance Z { get; } = new AxisAppearance { Visible = false };
        public AxisAppearance Z2 { get; } = new AxisAppearance { Visible = false };
    }

    public class TitleAppearance
    {
        public string Text { get; set; }
        public Font Font { get; set; } = new Font("Microsoft Sans Serif", 7.8f);
        public StringAlignment HorizontalAlign { get; set; }
        public bool Visible { get; set; } = true;
    }
    public class LegendAppearance
    {
        public bool Visible { get; set; }
        public LegendLocation Location { get; set; }
    }
    public class TooltipsAppearance
    {
        public Color BackColor { get; set; } = Color.LightYellow;
        public Color BorderColor { get; set; } = Color.Gray;
        public int BorderThickness { get; set; } = 1;
        public Color FontColor { get; set; } = Color.Black;
        public string FormatString { get; set; } = "<DATA_VALUE:0.##>";
        public Color HighlightFillColor { get; set; }
        public Color HighlightOutlineColor { get; set; }
    }

    /// <summary>With ApplyRowWise the paint elements colour the rows of the data in turn, else its columns.</summary>
    public class SkinAppearance
    {
        public bool ApplyRowWise { get; set; } = true;
        public List<PaintElement> PEs { get; } = new List<PaintElement>();
    }
    /// <summary>CustomSkin takes the skin's paint elements; the other models run from ColorBegin to ColorEnd.</summary>
    public class ColorAppearance
    {
        public byte AlphaLevel { get; set; } = 255;
        public Color ColorBegin { get; set; }
        public Color ColorEnd { get; set; }
        public ColorModels ModelStyle { get; set; }
        public ColorScaling Scaling { get; set; }
        public SkinAppearance Skin { get; } = new SkinAppearance();
    }

    public class EffectsAppearance { public List<GradientEffect> Effects { get; } = new List<GradientEffect>(); }

    public class AxisItem
    {
        public AxisNumber OrientationType { get; set; }
        public AxisDataType DataType { get; set; }
        public SetLabelAxisType SetLabelAxisType { get; set; }
        public int Extent { get; set; }
        public AxisLabelAppearance Labels { get; } = new AxisLabelAppearance();
    }
    public class ChartArea { public List<AxisItem> Axes { get; } = new List<AxisItem>(); }
    public class ChartLayerAppearance
    {
        public ChartType ChartType { get; set; }
        public ChartArea ChartArea { get; set; }
        public AxisItem AxisX { get; set; }
        public AxisItem AxisY { get; set; }
        public List<NumericSeries> Series { get; } = new List<NumericSeries>();
    }
    public class BorderAppearance
    {
        public int CornerRadius { get; set; }
        public int Thickness { get; set; } = 1;
    }
    public class CompositeLegend
    {
        public List<ChartLayerAppearance> ChartLayers { get; } = new List<ChartLayerAppearance>();
        public Rectangle Bounds { get; set; }
        public MeasureType BoundsMeasureType { get; set; }
        public PaintElement PE { get; } = new PaintElement();
        public BorderAppearance Border { get; } = new BorderAppearance();
    }
    /// <summary>Layers drawn by a CompositeChart; each layer draws its series' tables with its own chart type.</summary>
    public class CompositeChartAppearance
    {
        public List<ChartArea> ChartAreas { get; } = new List<ChartArea>();
        public List<ChartLayerAppearance> ChartLayers { get; } = new List<ChartLayerAppearance>();
        public List<CompositeLegend> Legends { get; } = new List<CompositeLegend>();
        public List<NumericSeries> Series { get; } = new List<NumericSeries>();
    }
}
