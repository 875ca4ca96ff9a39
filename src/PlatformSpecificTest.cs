/*
 * Holds UI Text references for a platform test screen; no behaviour is defined here.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformSpecificTest: ExtendedBehaviour
{
  public Text logLabel, fullVerAvailableLabel, PurchaseDate;
  public Text testField;
}
