/*
 * Returns random integers in [minRange, maxRange) with no repeats. Once every value has been drawn
 * it returns -1. If min is greater than max, the range shrinks to the single value max - 1, so
 * UniqueRandom(5, 3) returns 2 and then -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UniqueRandom
{
    public int minRange = 0;
    public int maxRange = 0;
    List<int> list;

    public UniqueRandom(int min, int max)
    {
        this.minRange = min;
        this.maxRange = max;
        if (minRange > maxRange)
        {
            minRange = maxRange - 1; //aralığı aşarsa son sayıyı seçer.
        }
        list = new List<int>();
    }

    public int GetNext()
    {
        if (list.Count >= (maxRange - minRange))
        {
            UnityEngine.Debug.Log("UniqueRandom - liste boyutu aşıldı");
            return -1;
        }
        int rndNumber = UnityEngine.Random.Range(minRange, maxRange);
        // The loop redraws on repeats. The count check above guarantees that at least one unused
        // value remains, so the loop ends.
        while (list.Contains(rndNumber))
            rndNumber = UnityEngine.Random.Range(minRange, maxRange);
        list.Add(rndNumber);
        return rndNumber;
    }
}
