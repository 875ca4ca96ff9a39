/*
 * Exposes inspector-set debug colors through static getters that read from the last DebugColors
 * instance to run Awake. Reading a getter before any instance has set Instance throws a
 * NullReferenceException.
 */
using UnityEngine;

public class DebugColors : MonoBehaviour {

   public Color navLinkColor, navPointBusyColor, navPointColor, navPointInvisibleColor;

   private static DebugColors Instance;

   public static Color NavLinkColor
   {
      get { return Instance.navLinkColor; }
   }

   public static Color NavPointBusyColor
   {
      get { return Instance.navPointBusyColor; }
   }

   public static Color NavPointColor
   {
      get { return Instance.navPointColor; }
   }

   public static Color NavPointInvisibleColor
   {
      get { return Instance.navPointInvisibleColor; }
   }

   private void Awake()
   {
      Instance = this;
   }

   /// <summary>
   /// Calling Awake here registers this instance whenever its inspector values change in the
   /// editor, so the getters work there too.
   /// </summary>
   private void OnValidate()
   {
      Awake();
   }
}
