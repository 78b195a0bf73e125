/*
 * Converts numbers into durations and defines a closed integer interval. The extension methods
 * turn a count of milliseconds, seconds, minutes, hours or days into a TimeSpan: sbyte, byte,
 * short, ushort and int go straight into TimeSpan constructors, uint, long and ulong are cast to
 * double and routed to the double overloads, and float, decimal and double go through
 * TimeSpan.FromX. Each nullable overload maps null to TimeSpan.Zero and otherwise defers to its
 * non-nullable form. Range stores an inclusive [min, max] pair, ordered at construction, and tests
 * single values or several values for membership, skipping nulls.
 */
using System;

namespace NDepend.Helpers{
  /// <summary>
  /// Two year-based helpers read an existing TimeSpan; the rest are conversions grouped by source
  /// type, five units per type, each group followed by its nullable form.
  /// </summary>
  public static class ExtensionMethodsTimeSpan {
    /// <summary>
    /// sbyte widens implicitly to the int constructor parameters, so negatives work: (sbyte)-5 as
    /// seconds gives minus five seconds. The five-argument constructor takes days, hours, minutes,
    /// seconds, milliseconds, so only the last slot gets the value.
    /// </summary>
    public static TimeSpan ToMilliseconds(this sbyte nbMilliseconds) => new TimeSpan(0, 0, 0, 0, nbMilliseconds);
    public static TimeSpan ToSeconds(this sbyte nbSeconds) => new TimeSpan(0, 0, nbSeconds);
    public static TimeSpan ToMinutes(this sbyte nbMinutes) => new TimeSpan(0, nbMinutes, 0);
    public static TimeSpan ToHours(this sbyte nbHours) => new TimeSpan(nbHours, 0, 0);
    public static TimeSpan ToDays(this sbyte nbDays) => new TimeSpan(nbDays, 0, 0, 0);
    /// <summary>
    /// Every year counts as 365 days, with no leap years: 730 days gives 2.0, while 366 days gives
    /// about 1.0027.
    /// </summary>
    public static double TotalYears(this TimeSpan duration) => duration.TotalDays / 365;
    /// <summary>
    /// Built on TotalYears, so a month is 365/12, about 30.42 days: 365 days gives 12, and 30 days
    /// gives about 0.986.
    /// </summary>
    public static double TotalMonths(this TimeSpan duration) => duration.TotalYears() * 12;
    /// <summary>
    /// Null yields TimeSpan.Zero instead of throwing, so an absent count reads as no time; a value
    /// goes to the sbyte overload. The same pattern repeats for every nullable type below.
    /// </summary>
    public static TimeSpan ToMilliseconds(this sbyte? nullableNbMilliseconds) => nullableNbMilliseconds.HasValue ? nullableNbMilliseconds.Value.ToMilliseconds() : TimeSpan.Zero;
    public static TimeSpan ToSeconds(this sbyte? nullableNbSeconds) => nullableNbSeconds.HasValue ? nullableNbSeconds.Value.ToSeconds() : TimeSpan.Zero;
    public static TimeSpan ToMinutes(this sbyte? nullableNbMinutes) => nullableNbMinutes.HasValue ? nullableNbMinutes.Value.ToMinutes() : TimeSpan.Zero;
    public static TimeSpan ToHours(this sbyte? nullableNbHours) => nullableNbHours.HasValue ? nullableNbHours.Value.ToHours() : TimeSpan.Zero;
    public static TimeSpan ToDays(this sbyte? nullableNbDays) => nullableNbDays.HasValue ? nullableNbDays.Value.ToDays() : TimeSpan.Zero;
    public static TimeSpan ToMilliseconds(this byte nbMilliseconds) => new TimeSpan(0, 0, 0, 0, nbMilliseconds);
    public static TimeSpan ToSeconds(this byte nbSeconds) => new TimeSpan(0, 0, nbSeconds);
    public static TimeSpan ToMinutes(this byte nbMinutes) => new TimeSpan(0, nbMinutes, 0);
    public static TimeSpan ToHours(this byte nbHours) => new TimeSpan(nbHours, 0, 0);
    public static TimeSpan ToDays(this byte nbDays) => new TimeSpan(nbDays, 0, 0, 0);
    public static TimeSpan ToMilliseconds(this byte? nullableNbMilliseconds) => nullableNbMilliseconds.HasValue ? nullableNbMilliseconds.Value.ToMilliseconds() : TimeSpan.Zero;
    public static TimeSpan ToSeconds(this byte? nullableNbSeconds) => nullableNbSeconds.HasValue ? nullableNbSeconds.Value.ToSeconds() : TimeSpan.Zero;
    public static TimeSpan ToMinutes(this byte? nullableNbMinutes) => nullableNbMinutes.HasValue ? nullableNbMinutes.Value.ToMinutes() : TimeSpan.Zero;
    public static TimeSpan ToHours(this byte? nullableNbHours) => nullableNbHours.HasValue ? nullableNbHours.Value.ToHours() : TimeSpan.Zero;
    public static TimeSpan ToDays(this byte? nullableNbDays) => nullableNbDays.HasValue ? nullableNbDays.Value.ToDays() : TimeSpan.Zero;
    public static TimeSpan ToMilliseconds(this short nbMilliseconds) => new TimeSpan(0, 0, 0, 0, nbMilliseconds);
    public static TimeSpan ToSeconds(this short nbSeconds) => new TimeSpan(0, 0, nbSeconds);
    public static TimeSpan ToMinutes(this short nbMinutes) => new TimeSpan(0, nbMinutes, 0);
    public static TimeSpan ToHours(this short nbHours) => new TimeSpan(nbHours, 0, 0);
    public static TimeSpan ToDays(this short nbDays) => new TimeSpan(nbDays, 0, 0, 0);
    public static TimeSpan ToMilliseconds(this short? nullableNbMilliseconds) => nullableNbMilliseconds.HasValue ? nullableNbMilliseconds.Value.ToMilliseconds() : TimeSpan.Zero;
    public static TimeSpan ToSeconds(this short? nullableNbSeconds) => nullableNbSeconds.HasValue ? nullableNbSeconds.Value.ToSeconds() : TimeSpan.Zero;
    public static TimeSpan ToMinutes(this short? nullableNbMinutes) => nullableNbMinutes.HasValue ? nullableNbMinutes.Value.ToMinutes() : TimeSpan.Zero;
    public static TimeSpan ToHours(this short? nullableNbHours) => nullableNbHours.HasValue ? nullableNbHours.Value.ToHours() : TimeSpan.Zero;
    public static TimeSpan ToDays(this short? nullableNbDays) => nullableNbDays.HasValue ? nullableNbDays.Value.ToDays() : TimeSpan.Zero;
    public static TimeSpan ToMilliseconds(this ushort nbMilliseconds) => new TimeSpan(0, 0, 0, 0, nbMilliseconds);
    public static TimeSpan ToSeconds(this ushort nbSeconds) => new TimeSpan(0, 0, nbSeconds);
    public static TimeSpan ToMinutes(this ushort nbMinutes) => new TimeSpan(0, nbMinutes, 0);
    public static TimeSpan ToHours(this ushort nbHours) => new TimeSpan(nbHours, 0, 0);
    public static TimeSpan ToDays(this ushort nbDays) => new TimeSpan(nbDays, 0, 0, 0);
    public static TimeSpan ToMilliseconds(this ushort? nullableNbMilliseconds) => nullableNbMilliseconds.HasValue ? nullableNbMilliseconds.Value.ToMilliseconds() : TimeSpan.Zero;
    public static TimeSpan ToSeconds(this ushort? nullableNbSeconds) => nullableNbSeconds.HasValue ? nullableNbSeconds.Value.ToSeconds() : TimeSpan.Zero;
    public static TimeSpan ToMinutes(this ushort? nullableNbMinutes) => nullableNbMinutes.HasValue ? nullableNbMinutes.Value.ToMinutes() : TimeSpan.Zero;
    public static TimeSpan ToHours(this ushort? nullableNbHours) => nullableNbHours.HasValue ? nullableNbHours.Value.ToHours() : TimeSpan.Zero;
    public static TimeSpan ToDays(this ushort? nullableNbDays) => nullableNbDays.HasValue ? nullableNbDays.Value.ToDays() : TimeSpan.Zero;
    public static TimeSpan ToMilliseconds(this int nbMilliseconds) => new TimeSpan(0, 0, 0, 0, nbMilliseconds);
    public static TimeSpan ToSeconds(this int nbSeconds) => new TimeSpan(0, 0, nbSeconds);
    public static TimeSpan ToMinutes(this int nbMinutes) => new TimeSpan(0, nbMinutes, 0);
    /// <summary>
    /// TimeSpan spans only about 10.7 million days, so for int the hours and days constructors
    /// throw ArgumentOutOfRangeException on large counts, e.g. 20000000.ToDays(); byte, sbyte,
    /// short and ushort cannot reach that limit in any unit.
    /// </summary>
    public static TimeSpan ToHours(this int nbHours) => new TimeSpan(nbHours, 0, 0);
    public static TimeSpan ToDays(this int nbDays) => new TimeSpan(nbDays, 0, 0, 0);
    public static TimeSpan ToMilliseconds(this int? nullableNbMilliseconds) => nullableNbMilliseconds.HasValue ? nullableNbMilliseconds.Value.ToMilliseconds() : TimeSpan.Zero;
    public static TimeSpan ToSeconds(this int? nullableNbSeconds) => nullableNbSeconds.HasValue ? nullableNbSeconds.Value.ToSeconds() : TimeSpan.Zero;
    public static TimeSpan ToMinutes(this int? nullableNbMinutes) => nullableNbMinutes.HasValue ? nullableNbMinutes.Value.ToMinutes() : TimeSpan.Zero;
    public static TimeSpan ToHours(this int? nullableNbHours) => nullableNbHours.HasValue ? nullableNbHours.Value.ToHours() : TimeSpan.Zero;
    public static TimeSpan ToDays(this int? nullableNbDays) => nullableNbDays.HasValue ? nullableNbDays.Value.ToDays() : TimeSpan.Zero;
    /// <summary>
    /// uint can exceed int.MaxValue and so does not fit the int constructors; it is cast to double
    /// and handed to the double overload further down. For example 3000000000u.ToMilliseconds()
    /// gives about 34.7 days.
    /// </summary>
    public static TimeSpan ToMilliseconds(this uint nbMilliseconds) => ToMilliseconds((double)nbMilliseconds);
    public static TimeSpan ToSeconds(this uint nbSeconds) => ToSeconds((double)nbSeconds);
    public static TimeSpan ToMinutes(this uint nbMinutes) => ToMinutes((double)nbMinutes);
    public static TimeSpan ToHours(this uint nbHours) => ToHours((double)nbHours);
    public static TimeSpan ToDays(this uint nbDays) => ToDays((double)nbDays);
    public static TimeSpan ToMilliseconds(this uint? nullableNbMilliseconds) => nullableNbMilliseconds.HasValue ? nullableNbMilliseconds.Value.ToMilliseconds() : TimeSpan.Zero;
    public static TimeSpan ToSeconds(this uint? nullableNbSeconds) => nullableNbSeconds.HasValue ? nullableNbSeconds.Value.ToSeconds() : TimeSpan.Zero;
    public static TimeSpan ToMinutes(this uint? nullableNbMinutes) => nullableNbMinutes.HasValue ? nullableNbMinutes.Value.ToMinutes() : TimeSpan.Zero;
    public static TimeSpan ToHours(this uint? nullableNbHours) => nullableNbHours.HasValue ? nullableNbHours.Value.ToHours() : TimeSpan.Zero;
    public static TimeSpan ToDays(this uint? nullableNbDays) => nullableNbDays.HasValue ? nullableNbDays.Value.ToDays() : TimeSpan.Zero;
    /// <summary>
    /// long takes the same double route; counts above 2^53 lose precision in the cast, and results
    /// beyond the TimeSpan range make FromX throw OverflowException.
    /// </summary>
    public static TimeSpan ToMilliseconds(this long nbMilliseconds) => ToMilliseconds((double)nbMilliseconds);
    public static TimeSpan ToSeconds(this long nbSeconds) => ToSeconds((double)nbSeconds);
    public static TimeSpan ToMinutes(this long nbMinutes) => ToMinutes((double)nbMinutes);
    public static TimeSpan ToHours(this long nbHours) => ToHours((double)nbHours);
    public static TimeSpan ToDays(this long nbDays) => ToDays((double)nbDays);
    public static TimeSpan ToMilliseconds(this long? nullableNbMilliseconds) => nullableNbMilliseconds.HasValue ? nullableNbMilliseconds.Value.ToMilliseconds() : TimeSpan.Zero;
    public static TimeSpan ToSeconds(this long? nullableNbSeconds) => nullableNbSeconds.HasValue ? nullableNbSeconds.Value.ToSeconds() : TimeSpan.Zero;
    public static TimeSpan ToMinutes(this long? nullableNbMinutes) => nullableNbMinutes.HasValue ? nullableNbMinutes.Value.ToMinutes() : TimeSpan.Zero;
    public static TimeSpan ToHours(this long? nullableNbHours) => nullableNbHours.HasValue ? nullableNbHours.Value.ToHours() : TimeSpan.Zero;
    public static TimeSpan ToDays(this long? nullableNbDays) => nullableNbDays.HasValue ? nullableNbDays.Value.ToDays() : TimeSpan.Zero;
    /// <summary>
    /// ulong also goes through double; having no negative values, it never yields a negative
    /// duration.
    /// </summary>
    public static TimeSpan ToMilliseconds(this ulong nbMilliseconds) => ToMilliseconds((double)nbMilliseconds);
    public static TimeSpan ToSeconds(this ulong nbSeconds) => ToSeconds((double)nbSeconds);
    public static TimeSpan ToMinutes(this ulong nbMinutes) => ToMinutes((double)nbMinutes);
    public static TimeSpan ToHours(this ulong nbHours) => ToHours((double)nbHours);
    public static TimeSpan ToDays(this ulong nbDays) => ToDays((double)nbDays);
    public static TimeSpan ToMilliseconds(this ulong? nullableNbMilliseconds) => nullableNbMilliseconds.HasValue ? nullableNbMilliseconds.Value.ToMilliseconds() : TimeSpan.Zero;
    public static TimeSpan ToSeconds(this ulong? nullableNbSeconds) => nullableNbSeconds.HasValue ? nullableNbSeconds.Value.ToSeconds() : TimeSpan.Zero;
    public static TimeSpan ToMinutes(this ulong? nullableNbMinutes) => nullableNbMinutes.HasValue ? nullableNbMinutes.Value.ToMinutes() : TimeSpan.Zero;
    public static TimeSpan ToHours(this ulong? nullableNbHours) => nullableNbHours.HasValue ? nullableNbHours.Value.ToHours() : TimeSpan.Zero;
    public static TimeSpan ToDays(this ulong? nullableNbDays) => nullableNbDays.HasValue ? nullableNbDays.Value.ToDays() : TimeSpan.Zero;
    public static TimeSpan ToMilliseconds(this float nbMillisecondsFloat) => TimeSpan.FromMilliseconds(nbMillisecondsFloat);
    /// <summary>
    /// float widens implicitly to double, so fractions are kept: 2.5f gives two and a half seconds.
    /// </summary>
    public static TimeSpan ToSeconds(this float nbSecondsFloat) => TimeSpan.FromSeconds(nbSecondsFloat);
    public static TimeSpan ToMinutes(this float nbMinutesFloat) => TimeSpan.FromMinutes(nbMinutesFloat);
    public static TimeSpan ToHours(this float nbHoursFloat) => TimeSpan.FromHours(nbHoursFloat);
    public static TimeSpan ToDays(this float nbDaysFloat) => TimeSpan.FromDays(nbDaysFloat);
    public static TimeSpan ToMilliseconds(this float? nullableNbMillisecondsFloat) => nullableNbMillisecondsFloat.HasValue ? nullableNbMillisecondsFloat.Value.ToMilliseconds() : TimeSpan.Zero;
    public static TimeSpan ToSeconds(this float? nullableNbSecondsFloat) => nullableNbSecondsFloat.HasValue ? nullableNbSecondsFloat.Value.ToSeconds() : TimeSpan.Zero;
    public static TimeSpan ToMinutes(this float? nullableNbMinutesFloat) => nullableNbMinutesFloat.HasValue ? nullableNbMinutesFloat.Value.ToMinutes() : TimeSpan.Zero;
    public static TimeSpan ToHours(this float? nullableNbHoursFloat) => nullableNbHoursFloat.HasValue ? nullableNbHoursFloat.Value.ToHours() : TimeSpan.Zero;
    public static TimeSpan ToDays(this float? nullableNbDaysFloat) => nullableNbDaysFloat.HasValue ? nullableNbDaysFloat.Value.ToDays() : TimeSpan.Zero;
    /// <summary>
    /// decimal has no implicit conversion to double, so it is cast explicitly; precision beyond
    /// what double holds is dropped before TimeSpan.FromMilliseconds sees it.
    /// </summary>
    public static TimeSpan ToMilliseconds(this decimal nbMillisecondsDecimal) => TimeSpan.FromMilliseconds((double)nbMillisecondsDecimal);
    public static TimeSpan ToSeconds(this decimal nbSecondsDecimal) => TimeSpan.FromSeconds((double)nbSecondsDecimal);
    public static TimeSpan ToMinutes(this decimal nbMinutesDecimal) => TimeSpan.FromMinutes((double)nbMinutesDecimal);
    public static TimeSpan ToHours(this decimal nbHoursDecimal) => TimeSpan.FromHours((double)nbHoursDecimal);
    public static TimeSpan ToDays(this decimal nbDaysDecimal) => TimeSpan.FromDays((double)nbDaysDecimal);
    public static TimeSpan ToMilliseconds(this decimal? nullableNbMillisecondsDecimal) => nullableNbMillisecondsDecimal.HasValue ? nullableNbMillisecondsDecimal.Value.ToMilliseconds() : TimeSpan.Zero;
    public static TimeSpan ToSeconds(this decimal? nullableNbSecondsDecimal) => nullableNbSecondsDecimal.HasValue ? nullableNbSecondsDecimal.Value.ToSeconds() : TimeSpan.Zero;
    public static TimeSpan ToMinutes(this decimal? nullableNbMinutesDecimal) => nullableNbMinutesDecimal.HasValue ? nullableNbMinutesDecimal.Value.ToMinutes() : TimeSpan.Zero;
    public static TimeSpan ToHours(this decimal? nullableNbHoursDecimal) => nullableNbHoursDecimal.HasValue ? nullableNbHoursDecimal.Value.ToHours() : TimeSpan.Zero;
    public static TimeSpan ToDays(this decimal? nullableNbDaysDecimal) => nullableNbDaysDecimal.HasValue ? nullableNbDaysDecimal.Value.ToDays() : TimeSpan.Zero;
    /// <summary>
    /// These double overloads are the common target of the uint, long and ulong overloads;
    /// TimeSpan.FromX throws OverflowException when the result is outside the TimeSpan range and
    /// ArgumentException on NaN.
    /// </summary>
    public static TimeSpan ToMilliseconds(this double nbMillisecondsDouble) => TimeSpan.FromMilliseconds(nbMillisecondsDouble);
    public static TimeSpan ToSeconds(this double nbSecondsDouble) => TimeSpan.FromSeconds(nbSecondsDouble);
    public static TimeSpan ToMinutes(this double nbMinutesDouble) => TimeSpan.FromMinutes(nbMinutesDouble);
    public static TimeSpan ToHours(this double nbHoursDouble) => TimeSpan.FromHours(nbHoursDouble);
    public static TimeSpan ToDays(this double nbDaysDouble) => TimeSpan.FromDays(nbDaysDouble);
    public static TimeSpan ToMilliseconds(this double? nullableNbMillisecondsDouble) => nullableNbMillisecondsDouble.HasValue ? nullableNbMillisecondsDouble.Value.ToMilliseconds() : TimeSpan.Zero;
    public static TimeSpan ToSeconds(this double? nullableNbSecondsDouble) => nullableNbSecondsDouble.HasValue ? nullableNbSecondsDouble.Value.ToSeconds() : TimeSpan.Zero;
    public static TimeSpan ToMinutes(this double? nullableNbMinutesDouble) => nullableNbMinutesDouble.HasValue ? nullableNbMinutesDouble.Value.ToMinutes() : TimeSpan.Zero;
    public static TimeSpan ToHours(this double? nullableNbHoursDouble) => nullableNbHoursDouble.HasValue ? nullableNbHoursDouble.Value.ToHours() : TimeSpan.Zero;
    /// <summary>
    /// Null gives TimeSpan.Zero; any other value runs through TimeSpan.FromDays, so 1.5 gives one
    /// day and twelve hours.
    /// </summary>
    public static TimeSpan ToDays(this double? nullableNbDaysDouble) => nullableNbDaysDouble.HasValue ? nullableNbDaysDouble.Value.ToDays() : TimeSpan.Zero;
  }

  /// <summary>
  /// Closed interval of ints where both bounds count as inside; the fields are readonly and there
  /// are no setters, so an instance never changes after construction.
  /// </summary>
  public sealed class Range {
    /// <summary>
    /// Invariant: m_Min is never greater than m_Max, because the constructor orders the bounds.
    /// </summary>
    private readonly int m_Min;
    private readonly int m_Max;

    /// <summary>
    /// Bounds in either order are accepted: new Range(10, 3) swaps them and stores [3, 10]. Equal
    /// bounds give a one-value range, e.g. new Range(4, 4) holds only 4.
    /// </summary>
    public Range(int min, int max) {
      if (min > max) {
        var t = min;
        min = max;
        max = t;
      }

      m_Min = min;
      m_Max = max;
    }

    /// <summary>
    /// Returns true at the first value inside the range and stops there; null entries are skipped,
    /// and an empty array or one holding only nulls gives false. A null array makes the foreach
    /// throw NullReferenceException.
    /// </summary>
    public bool ContainsAny(params ushort?[] values) {
      foreach (var value in values) {
        if (!value.HasValue) {
          continue;
        }
        ushort num = value.Value;
        if (num >= m_Min && num <= m_Max) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// A null value counts as outside rather than throwing: new Range(1, 5).Contains((ushort?)null)
    /// is false.
    /// </summary>
    public bool Contains(ushort? value) {
      if (!value.HasValue) {
        return false;
      }
      ushort num = value.Value;
      return num >= m_Min && num <= m_Max;
    }

    /// <summary>
    /// uint and int are both widened to long for the comparison, so there is no wrap-around: with
    /// new Range(-5, 5), 3u is inside, while 3000000000u is outside because m_Max never exceeds
    /// int.MaxValue.
    /// </summary>
    public bool ContainsAny(params uint?[] values) {
      foreach (var value in values) {
        if (!value.HasValue) {
          continue;
        }
        uint num = value.Value;
        if (num >= m_Min && num <= m_Max) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Uses the same long-based comparison as ContainsAny above; null returns false.
    /// </summary>
    public bool Contains(uint? value) {
      if (!value.HasValue) {
        return false;
      }
      uint num = value.Value;
      return num >= m_Min && num <= m_Max;
    }

    /// <summary>
    /// short widens to int, so negative values compare directly: new Range(-10, -1) contains
    /// (short)-3.
    /// </summary>
    public bool ContainsAny(params short?[] values) {
      foreach (var value in values) {
        if (!value.HasValue) {
          continue;
        }
        short num = value.Value;
        if (num >= m_Min && num <= m_Max) {
          return true;
        }
      }
      return false;
    }

    public bool Contains(short? value) {
      if (!value.HasValue) {
        return false;
      }
      short num = value.Value;
      return num >= m_Min && num <= m_Max;
    }

    /// <summary>
    /// Follows the same skip-null, first-match rule as the other nullable ContainsAny overloads.
    /// </summary>
    public bool ContainsAny(params int?[] values) {
      foreach (var value in values) {
        if (!value.HasValue) {
          continue;
        }
        int num = value.Value;
        if (num >= m_Min && num <= m_Max) {
          return true;
        }
      }
      return false;
    }

    public bool Contains(int? value) {
      if (!value.HasValue) {
        return false;
      }
      int num = value.Value;
      return num >= m_Min && num <= m_Max;
    }

    /// <summary>
    /// The non-nullable overloads have no nulls to skip but keep the first-match early exit, and an
    /// empty array still gives false.
    /// </summary>
    public bool ContainsAny(params ushort[] values) {
      foreach (var num in values) {
        if (num >= m_Min && num <= m_Max) {
          return true;
        }
      }
      return false;
    }

    public bool Contains(ushort value) => value >= m_Min && value <= m_Max;

    /// <summary>
    /// Widens to long like the nullable uint version: new Range(0, 10).ContainsAny(20u, 7u) returns
    /// true on the second value.
    /// </summary>
    public bool ContainsAny(params uint[] values) {
      foreach (var num in values) {
        if (num >= m_Min && num <= m_Max) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// A uint above int.MaxValue falls outside every Range, since m_Max is an int.
    /// </summary>
    public bool Contains(uint value) => value >= m_Min && value <= m_Max;

    public bool ContainsAny(params short[] values) {
      foreach (var num in values) {
        if (num >= m_Min && num <= m_Max) {
          return true;
        }
      }
      return false;
    }

    public bool Contains(short value) => value >= m_Min && value <= m_Max;

    public bool ContainsAny(params int[] values) {
      foreach (var num in values) {
        if (num >= m_Min && num <= m_Max) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Both bounds are inclusive: new Range(1, 5) contains 1 and 5 but not 0 or 6.
    /// </summary>
    public bool Contains(int value) => value >= m_Min && value <= m_Max;

    /// <summary>
    /// Shared instance for [1, int.MaxValue]: every positive int is inside, zero and negatives are
    /// not, and uint values above int.MaxValue fall outside.
    /// </summary>
    public static readonly Range OneOrMore = new Range(1, int.MaxValue);
  }
}
