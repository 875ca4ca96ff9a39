/*
 * Serializable record of one cassette move as a direction plus a normal; SameTo compares
 * directions only, so two moves with different normals still count as the same.
 */
using System;
using UnityEngine;

[Serializable]
public class CassetteMove
{
    public Vector3 moveDir;
    public Vector3 normal;

    public CassetteMove(Vector3 moveDir, Vector3 normal)
    {
        this.moveDir = moveDir;
        this.normal = normal;
    }


    public bool SameTo(CassetteMove other)
    {
        return moveDir == other.moveDir;
    }
}
