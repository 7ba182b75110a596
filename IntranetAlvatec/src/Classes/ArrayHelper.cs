/*
 * Provides a linear search for a value in a two-dimensional array.
 */
using System;
using System.Drawing;

namespace IntranetAlvatec.Classes
{
    public static class ArrayHelper
    {
        /// <summary>
        /// Scans row by row using the array's actual bounds, so non-zero lower bounds work. Returns
        /// the first match as Point(row, column), or (-1, -1) when nothing matches.
        /// </summary>
        public static Point FindInDimensions<T>(this T[,] target, T searchTerm)
        {
            var h1 = target.GetLowerBound(0);
            var h2 = target.GetUpperBound(0);
            var v1 = target.GetLowerBound(1);
            var v2 = target.GetUpperBound(1);
            for (var i = h1; i <= h2; i++)
            {
                for (var j = v1; j <= v2; j++)
                {
                    if (target[i, j].Equals(searchTerm))
                    {
                        return new Point(i, j);
                    }
                }
            }
            return new Point(-1, -1);
        }
    }
}
