using UnityEngine;

#if !UNITY_4_2
using ArabicSupport;
#endif


[ExecuteInEditMode]
public abstract class EditorSelectionReceiver : MonoBehaviour
{
}
