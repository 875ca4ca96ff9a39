/*
 * Holds only the nested category enum, separating sound effects from music.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
	public enum SoundCategory
	{
		Sound,
		Music
	}
}
