/*
 * Declares a happening effect that adds no behaviour of its own.
 */
using UnityEngine;

public class HpnEffect_Spawn : HappeningEffect
{

}
