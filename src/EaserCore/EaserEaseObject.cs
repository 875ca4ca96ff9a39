/*
 * Serializable named ease entry whose default curve runs linearly from (0,0) to (1,1).
 */
using System;
using UnityEngine;

namespace EaserCore
{

[Serializable]
public class EaserEaseObject
{
    public string name = string.Empty;
    public AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
}

}
