using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Turns the icon tokens of game text ([GOLD], [FAME_M], [DOUBT_S], [ABIL1], [EMBLEM_S],
/// [WISPIE]...) into TextMesh Pro sprite tags. Other bracketed text is left as it is, so the
/// replacement can run again on text already replaced.
/// </summary>
public static class UITextReplacer
{
    private static readonly Regex _tokenPattern = new Regex(@"\[([A-Z][A-Z0-9_]*)\] ?");

    private static Dictionary<string, string> _iconNames;

    /// <summary>
    /// Token name to sprite name, from the common resource names.
    /// </summary>
    private static Dictionary<string, string> IconNames
    {
        get
        {
            if (_iconNames == null)
            {
                string[] fame = DICommonResourceNames.SpriteName_FameIcon;
                string[] doubt = DICommonResourceNames.SpriteName_DoubtIcon;
                string[] emblem = DICommonResourceNames.SpriteName_CampEmblem;
                string[] exp = DICommonResourceNames.ExpIconName;
                _iconNames = new Dictionary<string, string>
                {
                    { "GOLD", DICommonResourceNames.SpriteName_GoldIcon },
                    { "FAME_S", fame[0] }, { "FAME_M", fame[1] },
                    { "DOUBT_S", doubt[0] }, { "DOUBT_M", doubt[1] },
                    { "EMBLEM_S", emblem[0] }, { "EMBLEM_M", emblem[1] },
                    { "ABIL1", exp[0] }, { "ABIL2", exp[1] }, { "ABIL3", exp[2] },
                };
                foreach (WorkerType worker in new[] { WorkerType.WISPIE, WorkerType.SARA, WorkerType.BUTTER, WorkerType.BAMI, WorkerType.MAY })
                {
                    string token = DICommonResourceNames.GetStringRichText_WorkerType((int)worker).Trim('[', ']');
                    _iconNames[token] = DICommonResourceNames.GetSpriteCommonIconName_WorkerType((int)worker);
                }
            }
            return _iconNames;
        }
    }

    /// <summary>
    /// With spaceAfterIcon each icon is followed by one space, for table text that writes a token
    /// right before a word or number; text built in code, which spaces its tokens itself, passes
    /// false and keeps its own spacing.
    /// </summary>
    public static string ReplaceToRichText(this string text, bool spaceAfterIcon = true)
    {
        if (string.IsNullOrEmpty(text)) return text ?? "";

        return _tokenPattern.Replace(text, match =>
        {
            if (!IconNames.TryGetValue(match.Groups[1].Value, out string spriteName))
            {
                return match.Value;
            }
            bool hadSpace = match.Value.EndsWith(" ");
            return $"<sprite name=\"{spriteName}\">" + (spaceAfterIcon || hadSpace ? " " : "");
        });
    }
}
