/*
 * Singleton asset storing the cassette tutorial's move sequences, one CassetteMoves entry per
 * sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class CassetteTutorialData : ScriptableObjectSingleton<CassetteTutorialData>
{
    [SerializeField]
    public List<CassetteMoves> CassetteMovesList = new List<CassetteMoves>();

}
