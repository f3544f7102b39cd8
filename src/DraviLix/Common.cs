namespace DraviLix
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using UnityEngine;

    public class Common
    {
        /// <summary>
        /// 交换数组中两个元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_list"></param>
        /// <param name="_a"></param>
        /// <param name="_b"></param>
        public static void Swap<T>(IList<T> _list, int _a, int _b)
        {
            // Indices must be valid for the list, or the indexer throws before anything is
            // changed.
            var tmp = _list[_a];
            _list[_a] = _list[_b];
            _list[_b] = tmp;
        }
    }
}
