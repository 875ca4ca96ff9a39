/*
 * Unity asset that holds one EaserData object and an index that starts at -1.
 */
using System;
using UnityEngine;

namespace EaserCore
{

[Serializable]
public class EaserDataWrapper : ScriptableObject
{
    [HideInInspector]
    public EaserData data = null;
    [HideInInspector]
    public int current = -1;
}

}
