using System.Collections.Generic;
using UnityEngine;

public static class MathUtil {

    /// <summary>
    /// A new list with the same items in random order (UnityEngine.Random, so a seeded Random
    /// repeats the order); the given list is left as it is.
    /// </summary>
    public static List<T> RandomSort<T>(List<T> list) {
        List<T> result = new List<T>(list);
        for (int i = result.Count - 1; i > 0; i--) {
            int j = Random.Range(0, i + 1);
            T tmp = result[i];
            result[i] = result[j];
            result[j] = tmp;
        }
        return result;
    }
}
