/*
 * Editor-creatable asset that only holds an array of text files.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Object/LocalizationFileDataAsset", fileName = "Data")]
public class LocalizationFileDataAsset : ScriptableObject
{
    public TextAsset[] textAssets;
}
