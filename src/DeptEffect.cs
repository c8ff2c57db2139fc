/*
 * Holds one dept effect record, copied field by field from a DeptEffectData into private fields
 * and exposed through getters only.
 */
using UnityEngine;

public class DeptEffect
{
    int _uid;
    public int UID
    {
        get { return _uid; }
    }
    string _uName;
    public string UName
    {
        get { return _uName; }
    }

    DeptType _deptType;
    public DeptType DeptType
    {
        get { return _deptType; }
    }
    DeptEffectType _effectType;
    public DeptEffectType EffectType
    {
        get { return _effectType; }
    }
    string _value1, _value2;
    public string Value1
    {
        get { return _value1; }
    }
    public string Value2
    {
        get { return _value2; }
    }

    public DeptEffect(DeptEffectData baseData)
    {
        Init(baseData);
    }

    /// <summary>
    /// Public so one instance can be re-filled from another record, overwriting every field. A null
    /// baseData throws NullReferenceException on the first read.
    /// </summary>
    public void Init(DeptEffectData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;

        _deptType = baseData.deptType;
        _effectType = baseData.deptEffectType;

        _value1 = baseData.value1;
        _value2 = baseData.value2;
    }
}
