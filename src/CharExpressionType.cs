/// <summary>
/// Emotes shown over a character's HUD; the value indexes CharacterExpression's expression list.
/// </summary>
public enum CharExpressionType
{
    FREAK_OUT = 0,
    DISPLEASED,
}
