/*
 * Serializable row that places an object on a stage, with row and lane scopes and two values all
 * kept as strings.
 */
using System;
using UnityEngine;


[Serializable]
public class StageInitPosData
{
    public int uid;
    public string uName;
    public string stageCode;
    public StageObjType objectType;
    public CampType campType;
    public string rowScope;
    public string laneScope;
    public string objName;
    public string value1;
    public string value2;
}
