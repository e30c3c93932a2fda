/*
 * On every GUI call, counts each loaded object by its runtime type name and shows one label per
 * type, sorted by count with the largest first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetectLeaks : MonoBehaviour {
  void OnGUI() {
    // A full search of all loaded objects runs on every OnGUI call, so the cost grows with the
    // number of objects.
    Object[] objects = FindObjectsOfType(typeof(Object));
    Dictionary<string, int> objCounts = new Dictionary<string, int>();
    foreach (Object o in objects) {
      string objType = o.GetType().ToString();
      if (objCounts.ContainsKey(objType)) {
        objCounts[objType]++;
      } else {
        objCounts[objType] = 1;
      }
    }
    
    // Convert to a list such that it can be sorted.
    List<KeyValuePair<string, int> > list = new List<KeyValuePair<string, int> >(objCounts);
    list.Sort(delegate(KeyValuePair<string, int> firstPair,
                                      KeyValuePair<string, int> nextPair)
    {
        // Comparing the second pair against the first sorts in descending order. With counts 3 and
        // 7, the type counted 7 is listed first.
        return nextPair.Value.CompareTo(firstPair.Value);
    });

    // Output text block.
    foreach (KeyValuePair<string, int> kvp in list) {
      GUILayout.Label(kvp.Key + ": " + kvp.Value);
    }
  }
}
