/*
 * Start fills the shared static indices with consecutive pairs 0-1, 1-2, up to 65533-65534.
 * DoubleArray does this by doubling every interior value, so [a, b, c] becomes [a, b, b, c], of
 * length (n - 1) * 2.
 */
using System.Collections.Generic;
using UnityEngine;

public class Holder : MonoBehaviour {


    public static int[] indices;

    public void Start()
    {
        var l = new List<int>();
        for (var k = 0; k < 65535; k++)
            l.Add(k);

        indices = DoubleArray(l);
    }

    private T[] DoubleArray<T>(List<T> list)
    {
        // An empty list yields null, and a single item yields that item twice.
        if (list.Count == 0)
            return null;
        if (list.Count == 1)
            return new T[] { list[0], list[0] };
        var a = new T[(list.Count - 1) * 2];
        a[0] = list[0];
        a[a.Length - 1] = list[list.Count - 1];
        for (var i = 1; i < list.Count - 1; i++)
            a[i * 2 - 1] = a[i * 2] = list[i];
        return a;
    }
}
