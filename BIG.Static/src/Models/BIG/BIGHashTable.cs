/*
 * Turns Hashtable into a multi-map: each key holds an ArrayList of distinct values, Add appends to
 * it and RemoveItem drops one value from it.
 */
using System;
using System.Collections;

namespace BIG.Static.Models.BIG
{
    public class BIGHashTable : Hashtable
    {
        public override void Add(object key, object value)
        {
            ArrayList arrayList;
            if (base.ContainsKey(key))
            {
                arrayList = (ArrayList)base[key];
                // A value already listed under the key is ignored, so each list holds no
                // duplicates.
                if (!arrayList.Contains(value))
                {
                    arrayList.Add(value);
                    base[key] = arrayList;
                }
            }
            else
            {
                arrayList = new ArrayList();
                arrayList.Add(value);
                base.Add(key, arrayList);
            }
        }

        public void RemoveItem(object key, object value)
        {
            if (base.ContainsKey(key))
            {
                ArrayList arrayList = (ArrayList)base[key];
                // An emptied list stays under its key; the key itself is never removed here.
                arrayList.Remove(value);
                base[key] = arrayList;
            }
        }
    }
}
