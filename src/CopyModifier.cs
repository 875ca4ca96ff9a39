/*
 * Base for copying modifiers: modify yields nothing by default, and copies stays serialized but
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CopyModifier : Modifier
{
    protected virtual IEnumerable<GameObject> modify()
    {
        yield break;
    }

    [SerializeField, HideInInspector]
    List<GameObject> copies = new List<GameObject>();
}
