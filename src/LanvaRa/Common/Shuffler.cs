/*
 * Shuffles a list in place with one Fisher–Yates pass that uses a single shared Random.
 */
using System;
using System.Collections.Generic;

namespace LanvaRa.Common
{
    public class Shuffler
    {
        private static readonly Random Random = new Random();

        public Shuffler()
        {

        }
        public static void Shuffle<T>(ref List<T> array)
        {
            int n = array.Count;
            for (int i = 0; i < n; i++)
            {
                // NextDouble is below 1, so r falls in i..n-1 and each slot swaps with itself or a
                // later element.
                int r = i + (int)(Random.NextDouble() * (n - i));
                T t = array[r];
                array[r] = array[i];
                array[i] = t;
            }
        }

    }
}
