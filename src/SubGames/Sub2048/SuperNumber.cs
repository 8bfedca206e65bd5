/*
 * Serializable number stored as value × 10^unit. It supports ordering, division, addition and
 * subtraction, and ToString formats it through ToBigBossString with four as its last argument. A
 * null operand ranks below any non-null one. In + and -, a null operand makes the other one the
 * result: + returns that same instance, while - returns a new negated copy of a lone b.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Object = System.Object;

namespace EvlaLio.SubGames.Sub2048

{
    [Serializable]
    public class SuperNumber : IComparer<SuperNumber>, IComparable<SuperNumber>
    {
        /// <summary>
        /// Mantissa. Every operator scales it by 10 raised to the difference in unit.
        /// </summary>
        public int value;
        public int unit;

        public override string ToString()
        {
            if (unit<0)
            {
                // A negative unit is clamped to 0 and written back into the field, so calling
                // ToString can change the object.
                unit = 0;
            }
            return value.ToBigBossString(unit, 4);
        }


        //比较
        #region Math

        public int Compare(SuperNumber a, SuperNumber b)
        {
            // A null a against a non-null b gives -1, the reverse gives 1, and two nulls give 0.
            if (a == null || b == null)
            {
                if (b != null)
                {
                    return -1;
                }

                if (a != null)
                {
                    return 1;
                }

                return 0;
            }

            else if (a.value == b.value)
            {
                // Equal values with different units fall through to the ratio test.
                if (a.unit == b.unit)
                {
                    return 0;
                }
            }

            // Against a zero b, a ranks by its own sign.
            if (b.value == 0)
            {
                return a.value.CompareTo(0);
            }

            // Example: a = {3,2}, b = {5,1} gives 3/5 × 10 = 6, so a ranks higher.
            var ratio = (float) a.value / b.value * Mathf.Pow(10, a.unit - b.unit);

            if (ratio > 1)
            {
                return 1;
            }
            else if (ratio < 1)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        public int CompareTo(SuperNumber other)
        {
            return Compare(this, other);
        }

        public static float operator /(SuperNumber a, SuperNumber b)
        {
            if (a == null || b == null)
            {
                return 0;
            }

            // Dividing by zero, whatever its unit, or by a null operand yields 0.
            if (b.value == 0)
            {
                return 0;
            }

            // Example: {6,3} / {2,1} = 3 × 10^2 = 300.
            return (float) a.value / b.value * Mathf.Pow(10, a.unit - b.unit);
        }

        public static SuperNumber operator +(SuperNumber a, SuperNumber b)
        {
            if (a == null || b == null)
            {
                if (b != null)
                {
                    return b;
                }

                if (a != null)
                {
                    return a;
                }

                return null;
            }

            // The result keeps the larger unit and truncates: {5,2} + {3,1} gives 5 + 0.3, stored
            // as {5,2}, and {3,1} + {5,2} the same.
            var unit = Mathf.Max(a.unit, b.unit);
            return new SuperNumber()
            {
                value = (int) (a.value * Mathf.Pow(10, a.unit - unit) + b.value * Mathf.Pow(10, b.unit - unit)), unit = unit
            };
        }

        public static SuperNumber operator -(SuperNumber a, SuperNumber b)
        {
            if (a == null || b == null)
            {
                if (b != null)
                {
                    // With a null a, the result is a new object holding -b, not b itself.
                    return new SuperNumber() { value = -b.value, unit = b.unit };
                }

                if (a != null)
                {
                    return a;
                }

                return null;
            }

            // The smaller-unit operand is scaled down and the sum is truncated by the int cast:
            // {5,2} - {3,1} gives 5 - 0.3 = 4.7, stored as {4,2}.
            var unit = Mathf.Max(a.unit, b.unit);
            return new SuperNumber()
            {
                value = (int) (a.value * Mathf.Pow(10, a.unit - unit) - b.value * Mathf.Pow(10, b.unit - unit)), unit = unit
            };
        }

        #endregion
    }
}
