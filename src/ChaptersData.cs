/*
 * Singleton asset holding the chapter list and additional scene objects; levelToEdit is excluded
 * from serialization and hidden in the inspector.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ChaptersData : ScriptableObjectSingleton<ChaptersData>
{
    [NonSerialized, HideInInspector]
    public Level levelToEdit = null;

    [SerializeField]
    public List<UnityEngine.Object> AdditionalScenes = new List<UnityEngine.Object>();

    [SerializeField]
    public List<Chapter> Chapters = new List<Chapter>();
}
