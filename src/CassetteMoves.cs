/*
 * Serializable wrapper holding one list of cassette moves.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CassetteMoves
{
    public List<CassetteMove> Moves = new List<CassetteMove>();
}
