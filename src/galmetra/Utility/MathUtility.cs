/*
 * Static helpers for drawing distinct random ints from a range and for reading or setting single
 * bits of an int.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace galmetra.Utility
{
    public class MathUtility
    {
        #region 获取不重复随机数
        static List<int> rndList = new List<int>();
        static List<int> resList = new List<int>();

        /// <summary>
        /// Returns num distinct values from 0 to size-1 in random order, for example size 5 and num
        /// 3 might give [4, 0, 2], or null when size &lt; num. The result is the static resList, so
        /// the next call clears and refills a list a caller may still hold.
        /// </summary>
        public static List<int> GetUnrepeatIntValue(int size, int num)
        {
            if (size < num)
            {
                Debug.LogError("GetUnrepeatIntValue : size < num");
                return null;
            }
            rndList.Clear();
            resList.Clear();
            for (int i = 0; i < size; i++)
            {
                rndList.Add(i);
            }
            for (int i = 0; i < num; i++)
            {
                int k = UnityEngine.Random.Range(0, rndList.Count);
                resList.Add(rndList[k]);
                // Values are unique, so removing by value drops index k and later draws cannot
                // repeat it.
                rndList.Remove(rndList[k]);
            }
            return resList;
        } 
        #endregion

        #region Flag
        //获取位标志状态 0为false 1为true 
        public static int GetFlagValue(int value, int index)
        {
            // Example: value 6 (binary 110) with index 1 gives 1, and with index 0 gives 0.
            return (value >> index) & 1;
        }

        //设置位标志的状态 0为false 1为true 
        public static int SetFlagValue(int value, int index)
        {
            // index & 31 keeps the shift in 0..31, so index 33 sets bit 1. SetFlagValue(4, 0)
            // returns 5.
            return value |= (1 << (index & 31));
        } 
        #endregion
    }
}
