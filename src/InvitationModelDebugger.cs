using UnityEngine;

// ReSharper disable once CheckNamespace
public class InvitationModelDebugger : MonoBehaviour
{
}
