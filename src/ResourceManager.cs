/*
 * Singleton holding inspector references to shared fade, touch indicator, shaker and button
 * resources.
 */
using UnityEngine;

public class ResourceManager : Singleton<ResourceManager>
{
  public FadeAnimator Fade;
  public Material[] TouchIndicators;
  public Shake CameraShaker;
  public Sprite[] ButtonSprites;
}
