/*
 * An asset that can be created from the editor's asset menu and holds only an array of stage
 * background prefabs.
 */
using System;
using UnityEngine;

#region 스테이지 배경 에셋

//---------------------------------------------------------------
// 스테이지 배경 에셋

[CreateAssetMenu(fileName = "Data", menuName = "Scriptable Object/StageBackgroundDataAsset", order = 3)]
public class StageBackgroundDataAsset : ScriptableObject
{
    public GameObject[] StageBackgroundPrefab;

}
//---------------------------------------------------------------

#endregion 스테이지 배경 에셋
