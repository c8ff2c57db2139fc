/*
 * A Unity component with two private serialized inspector fields: a project name and a
 * GameBuildType.
 */
using System;

using UnityEngine;

public class AppInfo : MonoBehaviour
{
    [Header("Project Name")]
    [SerializeField]
    string projectName = string.Empty;

    [Header("Project Obtaion Type")]
    [SerializeField]
    GameBuildType gameBuildType;

}
