/*
 * Shuffles a list in place with a Fisher–Yates pass using UnityEngine.Random, or shuffles a new
 * List copy instead when asked, and returns whichever list was shuffled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
    public static IList<T> RandomShuffle<T>(this IList<T> list, bool create_and_return_copy = false)
    {
        if (create_and_return_copy)
        {
            IList<T> new_list = new List<T>();
            for (int i = 0; i < list.Count; i++)
            {
                new_list.Add(list[i]);
            }
            list = new_list;
        }

        int n = list.Count;
        // n moves down from the end, and slot n swaps with an index drawn from the first n+1
        // slots. For example, with 3 items, n=2 draws from 0..2. Lists of 0 or 1 items come back
        // unchanged.
        while (n > 1)
        {
            n--;

            int k = (int)(UnityEngine.Random.value * (n + 1));
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }

        return list;
    }
}
