/*
 * Adds an AddRange extension to IDataParameterCollection. It appends each parameter in array order
 * and returns how many were added; a null or empty array adds nothing and gives 0.
 */
using System;
using System.Linq;
using System.Data;

namespace SeldaVel
{
    public static class SqlHelperExt
    {
        public static int AddRange(this IDataParameterCollection coll, IDataParameter[] par)
        {
            int count = 0;
            if (par != null && par.Count() > 0)
            {
                foreach (var p in par)
                {
                    coll.Add(p);
                    count++;
                }
            }
            return count;
        }
    }
}
