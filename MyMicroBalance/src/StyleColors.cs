using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The colours of the program's styles. Every array is indexed by the style number
/// (the order of MyMicroBalance.Function.IO.Config.WeltatroAppStyles).
/// </summary>
public class StyleColors
{
    /// <summary>
    /// Main colour of each style: standard, red, salmon, blue, pink, orange, silver, yellow,
    /// green, chocolate, rose.
    /// </summary>
    private static readonly Color[] baseColor = {
        Color.FromArgb(70, 130, 180), Color.FromArgb(192, 57, 43), Color.Salmon, Color.RoyalBlue,
        Color.HotPink, Color.DarkOrange, Color.Gray, Color.Goldenrod, Color.SeaGreen,
        Color.Chocolate, Color.PaleVioletRed };

    public Color[] backgroundColor, btnColor1, btnColor2, btnForeColor, btnMenuColor1, btnMenuColor2,
        divColor1, divColor2, grpxHeaderBgColor, lblColor1, lblColor2, lblForeColorHighContrast,
        listViewBack, menuBack, upColor1, upColor2;

    /// <param name="form">The form the colours are made for.</param>
    public StyleColors(Form form)
    {
        backgroundColor = shades(0.94f);
        btnColor1 = shades(0.75f);
        btnColor2 = shades(0.45f);
        btnForeColor = shades(-0.55f);
        btnMenuColor1 = shades(0.85f);
        btnMenuColor2 = shades(0.6f);
        divColor1 = shades(0f);
        divColor2 = shades(-0.3f);
        grpxHeaderBgColor = shades(0.8f);
        lblColor1 = shades(0.7f);
        lblColor2 = shades(0.4f);
        lblForeColorHighContrast = shades(-0.75f);
        listViewBack = shades(0.88f);
        menuBack = shades(0.96f);
        upColor1 = shades(0.55f);
        upColor2 = shades(0.2f);
    }

    /// <summary>
    /// The main colours mixed with white (amount above 0) or black (below 0).
    /// </summary>
    private static Color[] shades(float amount)
    {
        Color[] colors = new Color[baseColor.Length];
        int target = amount > 0 ? 255 : 0;
        float a = System.Math.Abs(amount);
        for (int i = 0; i < colors.Length; i++)
        {
            Color c = baseColor[i];
            colors[i] = Color.FromArgb((int)(c.R + (target - c.R) * a), (int)(c.G + (target - c.G) * a), (int)(c.B + (target - c.B) * a));
        }
        return colors;
    }
}
