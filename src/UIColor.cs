/*
 * Named UI palette colors. Every property is a getter that builds a new Color on each read, and
 * every alpha is 1, so callers get a copy and changing it leaves the palette unchanged.
 */
using UnityEngine;

public struct UIColor
{
    /// <summary>
    /// The Unique, Rare and Normal character colors each pair a base tone with a lighter variant.
    /// </summary>
    public static Color CharUnique => new Color(0.8f, 0.2f, 1, 1f);
    public static Color CharUniqueLight => new Color(0.9411765f, 0.54901963f, 1f, 1f);
    public static Color CharRare => new Color(0,0.6313726f,0.8117647f,1);
    public static Color CharRareLight => new Color(0.4f, 0.87058824f, 1, 1f);
    public static Color CharNormal => new Color(0.60784316f, 0.6156863f, 0.61960787f, 1);
    public static Color CharNormalWhite => new Color(0.84705883f, 0.8745098f, 0.8980392f, 1);
    public static Color CampSeaside => new Color(0.30588236f, 0.5058824f, 0.96862745f, 1);
    public static Color CampMountain => new Color(0.03137255f, 0.6117647f, 0.36078432f, 1);
    /// <summary>
    /// In the red and blue groups, each step from Light to base to Dark lowers or keeps every
    /// channel.
    /// </summary>
    public static Color LightRed => new Color(1f, 0.60784316f, 0.78431374f, 1);
    public static Color Red => new Color(0.94509804f, 0.24705882f, 0.56078434f, 1);
    public static Color DarkRed => new Color(0.85490197f, 0.16862746f, 0.47843137f, 1);
    public static Color LightBlue => new Color(0.27058825f, 1, 0.9529412f, 1);
    public static Color Blue => new Color(0, 0.6117647f, 0.8f, 1);
    public static Color DarkBlue => new Color(0, 0.40784314f, 0.5686275f, 1);
    public static Color DarkBrown => new Color(0.101960786f, 0.07450981f, 0.0627451f, 1);
    public static Color Brown => new Color(0.23921569f, 0.1764706f, 0.13333334f, 1);
    /// <summary>
    /// Brown100 through Brown600 darken as the number rises, and each step lowers all three
    /// channels.
    /// </summary>
    public static Color Brown100 => new Color(0.96862745f, 0.90588236f, 0.6784314f, 1);
    public static Color Brown200 => new Color(0.87058824f, 0.80784315f, 0.5921569f, 1);
    public static Color Brown300 => new Color(0.78039217f, 0.6862745f, 0.49803922f, 1);
    public static Color Brown400 => new Color(0.6509804f, 0.5137255f, 0.35686275f, 1);
    public static Color Brown500 => new Color(0.50980395f, 0.34117648f, 0.19215687f, 1);
    public static Color Brown600 => new Color(0.38039216f, 0.23529412f, 0.13333334f, 1);
    public static Color LightBrown => new Color(0.5019608f, 0.34509805f, 0.22352941f, 1);
    public static Color SecondaryDark => new Color(0.8f, 0.41568628f, 0.1254902f, 1);
    public static Color SecondaryLight => new Color(1, 0.5803922f, 0.23921569f, 1);

    /// <summary>
    /// The Safe scale also darkens from Safe300 to Safe600: red and green fall at each step, and
    /// blue reaches 0 by Safe500.
    /// </summary>
    public static Color Safe300 => new Color(0.6313726f, 0.9607843f, 0.25882354f, 1);
    public static Color Safe400 => new Color(0.4862745f, 0.8784314f, 0.03529412f, 1);
    public static Color Safe500 => new Color(0.3882353f, 0.7294118f, 0f, 1);
    public static Color Safe600 => new Color(0.30588236f, 0.5686275f, 0f, 1);
    public static Color Yellow => new Color(1, 0.8509804f, 0.21176471f, 1);
    public static Color Empty => new UnityEngine.Color(0.8509804f, 0.8039216f, 0.6431373f, 1);
    /// <summary>
    /// White is not pure white: its green and blue channels are below 1.
    /// </summary>
    public static Color White => new Color(1, 0.9843137f, 0.85882354f, 1);
}
