/*
 * Serializable row that pairs one happening effect type with a single string parameter, tooltip
 * text and three icon names.
 */
using System;

[Serializable]
public class HappeningEffectData // #DT_HappeningEffect
{
    // MAIN COLUMN
    public int uid;
    // SUB COLUMN
    public string uName;
    public HpnEffectType hpnEffectType;

    public string param1;

    public string descForToolTip;
    public string iconOnNotice;
    public string iconOnDecision;
    public string iconOnResult;
}
