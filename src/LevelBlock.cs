/*
 * Level block with an isFinal flag, plus a serializable PointType-to-block pairing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelBlock : EditorSelectionReceiver {
    public bool isFinal = false;
}


[System.Serializable]
public class LevelBlockAndType {
    public PointType PointType;
    public LevelBlock LevelBlock;
}
