/*
 * Stores an overlay-check flag and the typed block prefab list.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelEditor : MonoBehaviour {
    public bool checkOverlays = true;

    public List<LevelBlockAndType> prefabs = new List<LevelBlockAndType>();

}
