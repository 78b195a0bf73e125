/*
 * Holds a signed duration as a tick count limited to a symmetric range, and lets it mix with
 * TimeSpan and with nullable forms of both types. Every new value goes through the internal long
 * constructor. Conversions, sums, differences, scaling and negation therefore all re-check the
 * bound and throw ArgumentOutOfRangeException when a result leaves it. Each operator first calls
 * APIInitializer.EnsureAPIInitialized; Equals, GetHashCode, the constructors and Value do not.
 * Comparisons with a nullable operand return false when that operand has no value, and additions
 * or subtractions with one nullable operand return null in that case.
 */
using System;
using NDepend.ReservedLowLevel;

namespace NDepend.TechnicalDebt
{
    /// <summary>
    /// A value type whose default instance holds zero ticks, so default(AnnualInterest) compares
    /// equal to Zero.
    /// </summary>
    public struct AnnualInterest 
    {
        /// <summary>
        /// The only state. It is readonly, so every operator below builds a new instance rather
        /// than changing an existing one.
        /// </summary>
        internal readonly long m_Ticks;
        /// <summary>
        /// Sits 5807 ticks below long.MaxValue, so every in-range tick count is a valid TimeSpan
        /// and the negated bound is still a long.
        /// </summary>
        internal const long MAX_TICKS = 9223372036854770000L;
        /// <summary>
        /// Negating the upper bound gives -9223372036854770000, which is 5808 ticks above
        /// long.MinValue.
        /// </summary>
        internal const long MIN_TICKS = -MAX_TICKS;
        /// <summary>
        /// Also the result of converting a null TimeSpan? through the implicit operator below.
        /// </summary>
        public static readonly AnnualInterest Zero = new AnnualInterest(0L);
        internal const string OVERFLOW_MESSAGE = "AnnualInterest/TimeSpan Overflow, Duration too long";
        /// <summary>
        /// Goes through the checked constructor. A TimeSpan whose Ticks lie past the bound, such as
        /// TimeSpan.MaxValue with long.MaxValue ticks, throws ArgumentOutOfRangeException.
        /// </summary>
        public AnnualInterest(TimeSpan value) : this(value.Ticks) { }
        /// <summary>
        /// Cannot go out of range, because any stored tick count fits in TimeSpan's long tick
        /// range.
        /// </summary>
        public TimeSpan Value => new TimeSpan(m_Ticks);

        /// <summary>
        /// The single gate for the range rule. Both ends are inclusive, so MAX_TICKS itself is
        /// accepted and MAX_TICKS + 1 is rejected.
        /// </summary>
        internal AnnualInterest(long ticks) {
            if (ticks<MIN_TICKS || ticks> MAX_TICKS)
                throw new ArgumentOutOfRangeException("ticks", OVERFLOW_MESSAGE);
            // Stores the ticks exactly as given, with no rounding to any larger unit.
            m_Ticks = ticks;
        }

        /// <summary>
        /// Because the conversion is implicit, a TimeSpan can be passed wherever an AnnualInterest
        /// is expected, but the conversion can throw for out-of-range durations.
        /// </summary>
        public static implicit operator AnnualInterest(TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return new AnnualInterest(timeSpan);
        }

        /// <summary>
        /// A null input becomes Zero rather than failing. The comparison operators below differ:
        /// they treat a null operand as making the comparison false.
        /// </summary>
        public static implicit operator AnnualInterest(TimeSpan? nullableTimeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            if (nullableTimeSpan == null)
                return Zero;
            else
                return new AnnualInterest(nullableTimeSpan.Value);
        }

        /// <summary>
        /// Every stored value fits in a TimeSpan, so this direction cannot fail the range check.
        /// </summary>
        public static implicit operator TimeSpan(AnnualInterest annualInterest)
        {
            APIInitializer.EnsureAPIInitialized();
            return annualInterest.Value;
        }

        /// <summary>
        /// Only a boxed AnnualInterest can match. A boxed TimeSpan with the same ticks returns
        /// false here, even though the == overload taking a TimeSpan would return true.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj==null ||!(obj is AnnualInterest))
                return false;
            AnnualInterest a=(AnnualInterest)obj;
            return m_Ticks==a.m_Ticks;
        }

        /// <summary>
        /// Folds the low and high 32 bits of the tick count together with XOR, so equal tick counts
        /// give equal hashes, as Equals requires. For example, 1 tick gives 1 ^ 0 = 1, and -1 tick
        /// gives -1 ^ -1 = 0 because the right shift keeps the sign.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)m_Ticks ^ (int)(m_Ticks >> 32);
        }

        /// <summary>
        /// Equality compares raw ticks only, with no conversion and no range check.
        /// </summary>
        public static bool operator ==(AnnualInterest annualInterest, AnnualInterest y)
        {
            APIInitializer.EnsureAPIInitialized();
            return annualInterest.m_Ticks == y.m_Ticks;
        }

        /// <summary>
        /// Reads TimeSpan.Ticks directly instead of converting, so an out-of-range TimeSpan
        /// compares unequal here rather than throwing.
        /// </summary>
        public static bool operator ==(AnnualInterest annualInterest, TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return annualInterest.m_Ticks == timeSpan.Ticks;
        }

        public static bool operator ==(TimeSpan timeSpan, AnnualInterest annualInterest)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan.Ticks == annualInterest.m_Ticks;
        }

        /// <summary>
        /// Inequality is the exact negation of the matching == overload for every non-nullable
        /// pairing.
        /// </summary>
        public static bool operator !=(AnnualInterest x, AnnualInterest y)
        {
            APIInitializer.EnsureAPIInitialized();
            return x.m_Ticks != y.m_Ticks;
        }

        public static bool operator !=(AnnualInterest annualInterest, TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return annualInterest.m_Ticks != timeSpan.Ticks;
        }

        public static bool operator !=(TimeSpan timeSpan, AnnualInterest annualInterest)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan.Ticks != annualInterest.m_Ticks;
        }

        /// <summary>
        /// The non-nullable ordering overloads compare ticks directly and never throw, even for a
        /// TimeSpan beyond the bound.
        /// </summary>
        public static bool operator <=(AnnualInterest x, AnnualInterest y)
        {
            APIInitializer.EnsureAPIInitialized();
            return x.m_Ticks <= y.m_Ticks;
        }

        public static bool operator <=(AnnualInterest annualInterest, TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return annualInterest.m_Ticks <= timeSpan.Ticks;
        }

        public static bool operator <=(TimeSpan timeSpan, AnnualInterest annualInterest)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan.Ticks <= annualInterest.m_Ticks;
        }

        /// <summary>
        /// From here on, each ordering operator with a nullable operand returns false when that
        /// operand is null instead of lifting it. Both x &lt;= null and x &gt; null are false, so
        /// !(a &lt; b) cannot stand in for a &gt;= b when either side may be null.
        /// </summary>
        public static bool operator <=(AnnualInterest? x, AnnualInterest y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !x.HasValue ? false : x.Value.m_Ticks <= y.m_Ticks ;
        }

        public static bool operator <=(AnnualInterest x, AnnualInterest? y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !y.HasValue ? false : x.m_Ticks <= y.Value.m_Ticks;
        }

        /// <summary>
        /// Both sides must have a value; null &lt;= null is false.
        /// </summary>
        public static bool operator <=(AnnualInterest? x, AnnualInterest? y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !x.HasValue || !y.HasValue ? false : x.Value.m_Ticks <= y.Value.m_Ticks;
        }

        /// <summary>
        /// The overloads mixing AnnualInterest? with TimeSpan apply the same null rule and then
        /// compare ticks directly.
        /// </summary>
        public static bool operator <=(AnnualInterest? debt, TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return !debt.HasValue ? false : debt.Value.m_Ticks <= timeSpan.Ticks;
        }

        public static bool operator <=(TimeSpan timeSpan, AnnualInterest? debt)
        {
            APIInitializer.EnsureAPIInitialized();
            return !debt.HasValue ? false : timeSpan.Ticks <= debt.Value.m_Ticks;
        }

        /// <summary>
        /// The TimeSpan? overloads test for a missing value with == null instead of HasValue, which
        /// gives the same result.
        /// </summary>
        public static bool operator <=(AnnualInterest debt, TimeSpan? timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null ? false : debt.m_Ticks <= timeSpan.Value.Ticks;
        }

        public static bool operator <=(TimeSpan? timeSpan, AnnualInterest debt)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null ? false : timeSpan.Value.Ticks <= debt.m_Ticks;
        }

        /// <summary>
        /// With two nullable operands, either one missing gives false, whichever side it is on.
        /// </summary>
        public static bool operator <=(AnnualInterest? debt, TimeSpan? timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null || !debt.HasValue ? false : debt.Value.m_Ticks <= timeSpan.Value.Ticks;
        }

        public static bool operator <=(TimeSpan? timeSpan, AnnualInterest? debt)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null || !debt.HasValue ? false : timeSpan.Value.Ticks <= debt.Value.m_Ticks;
        }

        /// <summary>
        /// Same shape as the &lt;= group: exact tick comparison for non-nullable operands, and
        /// false whenever a nullable operand is null.
        /// </summary>
        public static bool operator >=(AnnualInterest x, AnnualInterest y) 
        { 
            APIInitializer.EnsureAPIInitialized();
            return x.m_Ticks >= y.m_Ticks;
        }

        public static bool operator >=(AnnualInterest annualInterest, TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return annualInterest.m_Ticks >= timeSpan.Ticks;
        }

        public static bool operator >=(TimeSpan timeSpan, AnnualInterest annualInterest)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan.Ticks >= annualInterest.m_Ticks;
        }

        public static bool operator >=(AnnualInterest? x, AnnualInterest y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !x.HasValue ? false : x.Value.m_Ticks >= y.m_Ticks ;
        }

        public static bool operator >=(AnnualInterest x, AnnualInterest? y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !y.HasValue ? false : x.m_Ticks >= y.Value.m_Ticks;
        }

        public static bool operator >=(AnnualInterest? x, AnnualInterest? y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !x.HasValue || !y.HasValue ? false : x.Value.m_Ticks >= y.Value.m_Ticks;
        }

        public static bool operator >=(AnnualInterest? debt, TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return !debt.HasValue ? false : debt.Value.m_Ticks >= timeSpan.Ticks;
        }

        public static bool operator >=(TimeSpan timeSpan, AnnualInterest? debt)
        {
            APIInitializer.EnsureAPIInitialized();
            return !debt.HasValue ? false : timeSpan.Ticks >= debt.Value.m_Ticks;
        }

        public static bool operator >=(AnnualInterest debt, TimeSpan? timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null ? false : debt.m_Ticks >= timeSpan.Value.Ticks;
        }

        public static bool operator >=(TimeSpan? timeSpan, AnnualInterest debt)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null ? false : timeSpan.Value.Ticks >= debt.m_Ticks;
        }

        public static bool operator >=(AnnualInterest? debt, TimeSpan? timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null || !debt.HasValue ? false : debt.Value.m_Ticks >= timeSpan.Value.Ticks;
        }

        public static bool operator >=(TimeSpan? timeSpan, AnnualInterest? debt)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null || !debt.HasValue ? false : timeSpan.Value.Ticks >= debt.Value.m_Ticks;
        }

        /// <summary>
        /// Strict ordering follows the same rules, so a &lt; b and b &lt; a are both false when
        /// either value is null.
        /// </summary>
        public static bool operator <(AnnualInterest x, AnnualInterest y) 
        {
            APIInitializer.EnsureAPIInitialized();
            return x.m_Ticks < y.m_Ticks;
        }

        public static bool operator <(AnnualInterest annualInterest, TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return annualInterest.m_Ticks < timeSpan.Ticks;
        }

        public static bool operator <(TimeSpan timeSpan, AnnualInterest annualInterest)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan.Ticks < annualInterest.m_Ticks;
        }

        public static bool operator <(AnnualInterest? x, AnnualInterest y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !x.HasValue ? false : x.Value.m_Ticks < y.m_Ticks ;
        }

        public static bool operator <(AnnualInterest x, AnnualInterest? y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !y.HasValue ? false : x.m_Ticks < y.Value.m_Ticks;
        }

        public static bool operator <(AnnualInterest? x, AnnualInterest? y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !x.HasValue || !y.HasValue ? false : x.Value.m_Ticks < y.Value.m_Ticks;
        }

        public static bool operator <(AnnualInterest? debt, TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return !debt.HasValue ? false : debt.Value.m_Ticks < timeSpan.Ticks;
        }

        public static bool operator <(TimeSpan timeSpan, AnnualInterest? debt)
        {
            APIInitializer.EnsureAPIInitialized();
            return !debt.HasValue ? false : timeSpan.Ticks < debt.Value.m_Ticks;
        }

        public static bool operator <(AnnualInterest debt, TimeSpan? timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null ? false : debt.m_Ticks < timeSpan.Value.Ticks;
        }

        public static bool operator <(TimeSpan? timeSpan, AnnualInterest debt)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null ? false : timeSpan.Value.Ticks < debt.m_Ticks;
        }

        public static bool operator <(AnnualInterest? debt, TimeSpan? timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null || !debt.HasValue ? false : debt.Value.m_Ticks < timeSpan.Value.Ticks;
        }

        public static bool operator <(TimeSpan? timeSpan, AnnualInterest? debt)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null || !debt.HasValue ? false : timeSpan.Value.Ticks < debt.Value.m_Ticks;
        }

        /// <summary>
        /// Mirrors the &lt; group with the operands' roles reversed, keeping the same false-on-null
        /// rule.
        /// </summary>
        public static bool operator >(AnnualInterest x, AnnualInterest y) 
        {
            APIInitializer.EnsureAPIInitialized();
            return x.m_Ticks > y.m_Ticks;
        }

        public static bool operator >(AnnualInterest annualInterest, TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return annualInterest.m_Ticks > timeSpan.Ticks;
        }

        public static bool operator >(TimeSpan timeSpan, AnnualInterest annualInterest)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan.Ticks > annualInterest.m_Ticks;
        }

        public static bool operator >(AnnualInterest? x, AnnualInterest y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !x.HasValue ? false : x.Value.m_Ticks > y.m_Ticks;
        }

        public static bool operator >(AnnualInterest x, AnnualInterest? y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !y.HasValue ? false : x.m_Ticks > y.Value.m_Ticks;
        }

        public static bool operator >(AnnualInterest? x, AnnualInterest? y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !x.HasValue || !y.HasValue ? false : x.Value.m_Ticks > y.Value.m_Ticks;
        }

        public static bool operator >(AnnualInterest? debt, TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return !debt.HasValue ? false : debt.Value.m_Ticks > timeSpan.Ticks;
        }

        public static bool operator >(TimeSpan timeSpan, AnnualInterest? debt)
        {
            APIInitializer.EnsureAPIInitialized();
            return !debt.HasValue ? false : timeSpan.Ticks > debt.Value.m_Ticks;
        }

        public static bool operator >(AnnualInterest debt, TimeSpan? timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null ? false : debt.m_Ticks > timeSpan.Value.Ticks;
        }

        public static bool operator >(TimeSpan? timeSpan, AnnualInterest debt)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null ? false : timeSpan.Value.Ticks > debt.m_Ticks;
        }

        public static bool operator >(AnnualInterest? debt, TimeSpan? timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null || !debt.HasValue ? false : debt.Value.m_Ticks > timeSpan.Value.Ticks;
        }

        public static bool operator >(TimeSpan? timeSpan, AnnualInterest? debt)
        {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan == null || !debt.HasValue ? false : timeSpan.Value.Ticks > debt.Value.m_Ticks;
        }

        /// <summary>
        /// Scaling multiplies the tick count as a double and casts back to long, which truncates
        /// toward zero. For example, 10 ticks times 0.25 gives 2.5 and then 2, and -10 ticks times
        /// 0.25 gives -2.
        /// </summary>
        public static AnnualInterest operator *(double factor, AnnualInterest x)
        {
            APIInitializer.EnsureAPIInitialized();
            // The scaled result passes the range check afterwards, so a product that still fits in
            // a long but exceeds MAX_TICKS throws ArgumentOutOfRangeException.
            return new AnnualInterest((long)(x.m_Ticks * factor));
        }

        /// <summary>
        /// Same computation as the overload above with the operands swapped, so scaling works from
        /// either side.
        /// </summary>
        public static AnnualInterest operator *(AnnualInterest x, double factor)
        {
            APIInitializer.EnsureAPIInitialized();
            return new AnnualInterest((long)(x.m_Ticks * factor));
        }

        /// <summary>
        /// Divides by a double and truncates the result, so 7 ticks divided by 2 gives 3.5 and then
        /// 3.
        /// </summary>
        public static AnnualInterest operator /(AnnualInterest x, double quotient)
        {
            APIInitializer.EnsureAPIInitialized();
            // The check is needed because floating-point division by zero yields infinity or NaN
            // instead of throwing. The string passed here becomes the exception message.
            if (quotient == 0)
                throw new DivideByZeroException("quotient");
            return new AnnualInterest((long)(x.m_Ticks / quotient));
        }

        /// <summary>
        /// Sums are computed in long and then range-checked, so MAX_TICKS plus one tick, which
        /// still fits in a long, throws ArgumentOutOfRangeException.
        /// </summary>
        public static AnnualInterest operator +(AnnualInterest x, AnnualInterest y)
        {
            APIInitializer.EnsureAPIInitialized();
            return new AnnualInterest(x.m_Ticks + y.m_Ticks);
        }

        /// <summary>
        /// Mixing with a TimeSpan uses its raw ticks, so the sum is validated once, in the
        /// constructor, and not at conversion.
        /// </summary>
        public static AnnualInterest operator +(AnnualInterest annualInterest, TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return new AnnualInterest(annualInterest.m_Ticks + timeSpan.Ticks);
        }

        public static AnnualInterest operator +(TimeSpan timeSpan, AnnualInterest annualInterest)
        {
            APIInitializer.EnsureAPIInitialized();
            return new AnnualInterest(timeSpan.Ticks + annualInterest.m_Ticks);
        }

        /// <summary>
        /// A null operand gives null rather than being treated as Zero, unlike the TimeSpan?
        /// conversion.
        /// </summary>
        public static AnnualInterest? operator +(AnnualInterest? x, AnnualInterest y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !x.HasValue ? null : new AnnualInterest(x.Value.m_Ticks + y.m_Ticks);
        }

        public static AnnualInterest? operator +(AnnualInterest x, AnnualInterest? y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !y.HasValue ? null : new AnnualInterest(x.m_Ticks + y.Value.m_Ticks);
        }

        /// <summary>
        /// Differences pass the same check, so MIN_TICKS minus one tick throws.
        /// </summary>
        public static AnnualInterest operator -(AnnualInterest x, AnnualInterest y)
        {
            APIInitializer.EnsureAPIInitialized();
            return new AnnualInterest(x.m_Ticks - y.m_Ticks);
        }

        public static AnnualInterest operator -(AnnualInterest annualInterest, TimeSpan timeSpan)
        {
            APIInitializer.EnsureAPIInitialized();
            return new AnnualInterest(annualInterest.m_Ticks - timeSpan.Ticks);
        }

        /// <summary>
        /// The order matters here: the result is the TimeSpan's ticks minus the stored ticks.
        /// </summary>
        public static AnnualInterest operator -(TimeSpan timeSpan, AnnualInterest annualInterest)
        {
            APIInitializer.EnsureAPIInitialized();
            return new AnnualInterest(timeSpan.Ticks - annualInterest.m_Ticks);
        }

        /// <summary>
        /// Follows the same null rule as addition: a missing nullable operand yields null.
        /// </summary>
        public static AnnualInterest? operator -(AnnualInterest? x, AnnualInterest y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !x.HasValue ? null : new AnnualInterest(x.Value.m_Ticks - y.m_Ticks);
        }
        public static AnnualInterest? operator -(AnnualInterest x, AnnualInterest? y)
        {
            APIInitializer.EnsureAPIInitialized();
            return !y.HasValue ? null : new AnnualInterest(x.m_Ticks - y.Value.m_Ticks);
        }

        /// <summary>
        /// Cannot fail the range check, because the bounds are symmetric and negation maps each
        /// in-range value to another in-range value.
        /// </summary>
        public static AnnualInterest operator -(AnnualInterest x)
        {
            APIInitializer.EnsureAPIInitialized();
            return new AnnualInterest(-x.m_Ticks);
        }
    }
}
