///////////// FACILITY
using UnityEngine;


/// <summary>
/// Row keyed by facilHpnKey that lists four weighted entries, each pairing an sbyte weight with a
/// name, plus an sbyte count kept alongside them.
/// </summary>
public class FacilityHpns // #DT_FacilityHpns
{
    // 최소 구동 여건
    public int uid;
    public string facilHpnKey;
    public sbyte countNoHpns;

    public sbyte hpnWt1;
    public string hpnUName1;
    public sbyte hpnWt2;
    public string hpnUName2;
    public sbyte hpnWt3;
    public string hpnUName3;
    public sbyte hpnWt4;
    public string hpnUName4;
}


/// <summary>
/// Row that groups three tier names under one uName and has a flag marking special entries.
/// </summary>
public class FacilityTierData
{
    public int uid;
    public string uName;
    public bool isSpecial;
    public string tier1UName;
    public string tier2UName;
    public string tier3UName;
}
