/*
 * Declares no members beyond what UnityAnimationsGroup already provides.
 */
using UnityEngine;
using BsUtils;

public class CityAnimations : UnityAnimationsGroup
{
}
