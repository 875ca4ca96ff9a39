/*
 * Declares a modifier type with no members beyond those it inherits.
 */
using UnityEngine;

public class ChildsReplaceModifier : Modifier
{
}
