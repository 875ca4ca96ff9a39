/*
 * Enumerates three social platform choices: Bbm, Facebook and Twitter.
 */
using UnityEngine;

public enum SocialPlatform
{
	Bbm, Facebook, Twitter
}
