/*
 * Declares an empty SkillData class with no fields or members.
 */
using UnityEngine;
using UnityEngine.Playables;


public class SkillData
{ 

}
