/*
 * Edit-mode base component holding an origin object and an empty overridable update hook.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class Modifier : ExtendedBehaviour
{
    public GameObject origin;

    protected virtual void updateModifier()
    {
    }
}
