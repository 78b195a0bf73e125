/*
 * Wraps a signed duration, counted in 100-nanosecond ticks, as the immutable value type the
 * technical-debt API uses for debt amounts. Every value is built through the internal tick
 * constructor, so a range check guards every result, including conversions and arithmetic. Most
 * operators also accept TimeSpan or nullable operands and compare by raw tick counts. Nullable
 * comparisons return false when either side is null. Nullable addition and subtraction return null
 * instead. Every conversion and operator calls APIInitializer.EnsureAPIInitialized before doing
 * its work, while the constructors, Value, CompareTo, Equals and GetHashCode do not.
 */
namespace NDepend.TechnicalDebt {
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using NDepend.ReservedLowLevel;
    
    
    /// <summary>
    /// Holds one tick count and derives every other view from it. Because this is a struct,
    /// default(Debt) has zero ticks and compares equal to Zero without ever running the range
    /// check.
    /// </summary>
    public struct Debt : IComparable<Debt> {
        
        // Stores the time in terms of 100ns (a tick).
        internal readonly long m_Ticks;
        
        /// <summary>
        /// Forwards the TimeSpan's tick count to the internal constructor, so an out-of-range
        /// TimeSpan throws ArgumentOutOfRangeException here. Unlike the implicit conversion, it
        /// does not call EnsureAPIInitialized.
        /// </summary>
        public Debt(TimeSpan value) : 
                this(value.Ticks) {
        }
        
        /// <summary>
        /// Rebuilds a TimeSpan from the stored ticks on each read. For example, 36,000,000,000
        /// ticks read back as one hour, since one second is 10,000,000 ticks.
        /// </summary>
        public TimeSpan Value {
            get {
                return new TimeSpan(m_Ticks);
            }
        }

        /// <summary>
        /// Orders purely by tick count, matching the relational operators for non-null operands, so
        /// sorting a list of Debt gives the same order as the &lt; operator.
        /// </summary>
        public int CompareTo(Debt other) => m_Ticks.CompareTo(other.m_Ticks);
        
        /// <summary>
        /// Every path that creates a Debt, including all arithmetic operators, ends here, so this
        /// single check enforces the range MIN_TICKS..MAX_TICKS. The exception names "ticks" and
        /// carries OVERFLOW_MESSAGE.
        /// </summary>
        internal Debt(long ticks) {
            if (ticks < MIN_TICKS || ticks > MAX_TICKS) {
                throw new ArgumentOutOfRangeException("ticks", OVERFLOW_MESSAGE);
            }
            this.m_Ticks = ticks;
        }

        /// <summary>
        /// Lets a TimeSpan be passed wherever a Debt is expected. It throws if the TimeSpan lies
        /// outside the accepted tick range.
        /// </summary>
        public static implicit operator Debt(TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            return new Debt(timeSpan);
        }
        
        /// <summary>
        /// A null TimeSpan? becomes Zero rather than a null Debt. Assigning a null TimeSpan? to a
        /// Debt therefore yields 0 ticks, while the nullable + and - operators below propagate
        /// null.
        /// </summary>
        public static implicit operator Debt(Nullable<TimeSpan> nullableTimeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if (nullableTimeSpan == null) {
                return Zero;
            }
            return new Debt(nullableTimeSpan.Value);
        }
        
        /// <summary>
        /// Conversion back to TimeSpan never fails, because any stored tick count is a valid
        /// TimeSpan tick count.
        /// </summary>
        public static implicit operator TimeSpan(Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            return debt.Value;
        }
        
        /// <summary>
        /// Only a boxed Debt can be equal. A boxed TimeSpan with the same ticks returns false here,
        /// even though the == overload that takes a Debt and a TimeSpan returns true for the same
        /// pair.
        /// </summary>
        public override System.Boolean Equals(System.Object obj) {
            if (!(obj is Debt)) {
                return false;
            }
            Debt temp = ((Debt)(obj));
            return this.m_Ticks == temp.m_Ticks;
        }
        
        /// <summary>
        /// Folds the 64-bit tick count into 32 bits by XORing its low and high halves. For example,
        /// ticks 0x1_0000_0001 give 1 ^ 1 = 0. Equal tick counts always hash alike, consistent with
        /// Equals.
        /// </summary>
        public override Int32 GetHashCode() {
            return unchecked(((Int32)(this.m_Ticks)) ^ ((Int32)(this.m_Ticks >> 32)));
        }

        /// <summary>
        /// Equality between two Debt values is plain tick equality. The shown overloads cover only
        /// non-nullable operands.
        /// </summary>
        public static Boolean operator == (Debt debt, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            return debt.m_Ticks == y.m_Ticks;
        }
        
        /// <summary>
        /// The mixed Debt/TimeSpan overloads compare ticks directly, so the TimeSpan never goes
        /// through the range-checked conversion.
        /// </summary>
        public static Boolean operator == (Debt debt, TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            return debt.m_Ticks == timeSpan.Ticks;
        }
        
        public static Boolean operator == (TimeSpan timeSpan, Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan.Ticks == debt.m_Ticks;
        }
        
        /// <summary>
        /// Exact negation of the matching == overload for the same operand types.
        /// </summary>
        public static Boolean operator != (Debt x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            return x.m_Ticks != y.m_Ticks;
        }
        
        public static Boolean operator != (Debt debt, TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            return debt.m_Ticks != timeSpan.Ticks;
        }
        
        public static Boolean operator != (TimeSpan timeSpan, Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan.Ticks != debt.m_Ticks;
        }
        
        /// <summary>
        /// The non-nullable &lt;= overloads compare raw ticks and never return false because of a
        /// missing value.
        /// </summary>
        public static Boolean operator <= (Debt x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            return x.m_Ticks <= y.m_Ticks;
        }
        
        public static Boolean operator <= (Debt debt, TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            return debt.m_Ticks <= timeSpan.Ticks;
        }
        
        public static Boolean operator <= (TimeSpan timeSpan, Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan.Ticks <= debt.m_Ticks;
        }
        
        /// <summary>
        /// A null nullable operand makes the result false. Unlike ordinary numbers, x &lt;= y and x
        /// &gt; y can then both be false, so callers cannot negate one comparison to get the other
        /// when nulls are possible.
        /// </summary>
        public static Boolean operator <= (Debt? x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            if ((x == null)) {
                return false;
            }
            return x.Value.m_Ticks <= y.m_Ticks;
        }
        
        public static Boolean operator <= (Debt x, Debt? y) {
            APIInitializer.EnsureAPIInitialized();
            if ((y == null)) {
                return false;
            }
            return x.m_Ticks <= y.Value.m_Ticks;
        }
        
        /// <summary>
        /// When both sides are nullable, either side being null gives false. Two nulls are not
        /// considered &lt;= each other.
        /// </summary>
        public static Boolean operator <= (Debt? x, Debt? y) {
            APIInitializer.EnsureAPIInitialized();
            if (!x.HasValue || !y.HasValue) {
                return false;
            }
            return x.Value.m_Ticks <= y.Value.m_Ticks;
        }
        
        public static Boolean operator <= (Debt? debt, TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if ((debt == null)) {
                return false;
            }
            return debt.Value.m_Ticks <= timeSpan.Ticks;
        }
        
        public static Boolean operator <= (TimeSpan timeSpan, Debt? debt) {
            APIInitializer.EnsureAPIInitialized();
            if ((debt == null)) {
                return false;
            }
            return timeSpan.Ticks <= debt.Value.m_Ticks;
        }
        
        public static Boolean operator <= (Debt debt, TimeSpan? timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if ((timeSpan == null)) {
                return false;
            }
            return debt.m_Ticks <= timeSpan.Value.Ticks;
        }
        
        public static Boolean operator <= (TimeSpan? timeSpan, Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            if ((timeSpan == null)) {
                return false;
            }
            return timeSpan.Value.Ticks <= debt.m_Ticks;
        }
        
        /// <summary>
        /// The order of the HasValue checks has no effect on the result. Any missing value
        /// short-circuits to false before ticks are read.
        /// </summary>
        public static Boolean operator <= (Debt? debt, TimeSpan? timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if (!timeSpan.HasValue || !debt.HasValue) {
                return false;
            }
            return debt.Value.m_Ticks <= timeSpan.Value.Ticks;
        }
        
        public static Boolean operator <= (TimeSpan? timeSpan, Debt? debt) {
            APIInitializer.EnsureAPIInitialized();
            if (timeSpan.HasValue == false || debt.HasValue == false) {
                return false;
            }
            return timeSpan.Value.Ticks <= debt.Value.m_Ticks;
        }

        /// <summary>
        /// The &gt;= overloads mirror &lt;= with the comparison reversed. Non-nullable operands
        /// compare raw ticks.
        /// </summary>
        public static Boolean operator >= (Debt x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            return x.m_Ticks >= y.m_Ticks;
        }
        
        public static Boolean operator >= (Debt debt, TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            return debt.m_Ticks >= timeSpan.Ticks;
        }
        
        public static Boolean operator >= (TimeSpan timeSpan, Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan.Ticks >= debt.m_Ticks;
        }

        /// <summary>
        /// With a nullable operand, a null side yields false. For example, a null Debt? compared
        /// &gt;= Zero is false, and Zero &gt;= that null is also false.
        /// </summary>
        public static Boolean operator >= (Debt? x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            if ((x == null)) {
                return false;
            }
            return x.Value.m_Ticks >= y.m_Ticks;
        }
        
        public static Boolean operator >= (Debt x, Debt? y) {
            APIInitializer.EnsureAPIInitialized();
            if ((y == null)) {
                return false;
            }
            return x.m_Ticks >= y.Value.m_Ticks;
        }
        
        public static Boolean operator >= (Debt? x, Debt? y) {
            APIInitializer.EnsureAPIInitialized();
            if (!x.HasValue || !y.HasValue) {
                return false;
            }
            return x.Value.m_Ticks >= y.Value.m_Ticks;
        }
        
        public static Boolean operator >= (Debt? debt, TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if ((debt == null)) {
                return false;
            }
            return debt.Value.m_Ticks >= timeSpan.Ticks;
        }
        
        public static Boolean operator >= (TimeSpan timeSpan, Debt? debt) {
            APIInitializer.EnsureAPIInitialized();
            if ((debt == null)) {
                return false;
            }
            return timeSpan.Ticks >= debt.Value.m_Ticks;
        }
        
        public static Boolean operator >= (Debt debt, TimeSpan? timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if ((timeSpan == null)) {
                return false;
            }
            return debt.m_Ticks >= timeSpan.Value.Ticks;
        }
        
        public static Boolean operator >= (TimeSpan? timeSpan, Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            if ((timeSpan == null)) {
                return false;
            }
            return timeSpan.Value.Ticks >= debt.m_Ticks;
        }
        
        public static Boolean operator >= (Debt? debt, TimeSpan? timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if (!timeSpan.HasValue || !debt.HasValue) {
                return false;
            }
            return debt.Value.m_Ticks >= timeSpan.Value.Ticks;
        }
        
        public static Boolean operator >= (TimeSpan? timeSpan, Debt? debt) {
            APIInitializer.EnsureAPIInitialized();
            if (!timeSpan.HasValue || !debt.HasValue) {
                return false;
            }
            return timeSpan.Value.Ticks >= debt.Value.m_Ticks;
        }

        /// <summary>
        /// Strict less-than over raw ticks. For non-nullable operands it agrees with CompareTo
        /// returning a negative number.
        /// </summary>
        public static Boolean operator < (Debt x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            return x.m_Ticks < y.m_Ticks;
        }
        
        public static Boolean operator < (Debt debt, TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            return debt.m_Ticks < timeSpan.Ticks;
        }
        
        public static Boolean operator < (TimeSpan timeSpan, Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan.Ticks < debt.m_Ticks;
        }

        /// <summary>
        /// As with the other nullable comparisons, a null operand makes &lt; false rather than
        /// ordering null first.
        /// </summary>
        public static Boolean operator < (Debt? x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            if ((x == null)) {
                return false;
            }
            return x.Value.m_Ticks < y.m_Ticks;
        }
        
        public static Boolean operator < (Debt x, Debt? y) {
            APIInitializer.EnsureAPIInitialized();
            if ((y == null)) {
                return false;
            }
            return x.m_Ticks < y.Value.m_Ticks;
        }
        
        public static Boolean operator < (Debt? x, Debt? y) {
            APIInitializer.EnsureAPIInitialized();
            if ((x == null) || (y == null)) {
                return false;
            }
            return x.Value.m_Ticks < y.Value.m_Ticks;
        }
        
        public static Boolean operator < (Debt? debt, TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if ((debt == null)) {
                return false;
            }
            return debt.Value.m_Ticks < timeSpan.Ticks;
        }
        
        public static Boolean operator < (TimeSpan timeSpan, Debt? debt) {
            APIInitializer.EnsureAPIInitialized();
            if ((debt == null)) {
                return false;
            }
            return timeSpan.Ticks < debt.Value.m_Ticks;
        }
        
        public static Boolean operator < (Debt debt, TimeSpan? timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if ((timeSpan == null)) {
                return false;
            }
            return debt.m_Ticks < timeSpan.Value.Ticks;
        }
        
        public static Boolean operator < (TimeSpan? timeSpan, Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            if ((timeSpan == null)) {
                return false;
            }
            return timeSpan.Value.Ticks < debt.m_Ticks;
        }
        
        public static Boolean operator < (Debt? debt, TimeSpan? timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if (!timeSpan.HasValue || !debt.HasValue) {
                return false;
            }
            return debt.Value.m_Ticks < timeSpan.Value.Ticks;
        }
        
        public static Boolean operator < (TimeSpan? timeSpan, Debt? debt) {
            APIInitializer.EnsureAPIInitialized();
            if (!timeSpan.HasValue || !debt.HasValue) {
                return false;
            }
            return timeSpan.Value.Ticks < debt.Value.m_Ticks;
        }

        /// <summary>
        /// Strict greater-than over raw ticks. For non-nullable operands it is the logical negation
        /// of &lt;=.
        /// </summary>
        public static Boolean operator > (Debt x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            return x.m_Ticks > y.m_Ticks;
        }
        
        public static Boolean operator > (Debt debt, TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            return debt.m_Ticks > timeSpan.Ticks;
        }
        
        public static Boolean operator > (TimeSpan timeSpan, Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            return timeSpan.Ticks > debt.m_Ticks;
        }

        /// <summary>
        /// Here too a null operand gives false. Once nulls are involved, &gt; is not the negation
        /// of &lt;=.
        /// </summary>
        public static Boolean operator > (Debt? x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            if ((x == null)) {
                return false;
            }
            return x.Value.m_Ticks > y.m_Ticks;
        }
        
        public static Boolean operator > (Debt x, Debt? y) {
            APIInitializer.EnsureAPIInitialized();
            if ((y == null)) {
                return false;
            }
            return x.m_Ticks > y.Value.m_Ticks;
        }
        
        public static Boolean operator > (Debt? x, Debt? y) {
            APIInitializer.EnsureAPIInitialized();
            if ((x == null) || (y == null)) {
                return false;
            }
            return x.Value.m_Ticks > y.Value.m_Ticks;
        }
        
        public static Boolean operator > (Debt? debt, TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if ((debt == null)) {
                return false;
            }
            return debt.Value.m_Ticks > timeSpan.Ticks;
        }
        
        public static Boolean operator > (TimeSpan timeSpan, Debt? debt) {
            APIInitializer.EnsureAPIInitialized();
            if ((debt == null)) {
                return false;
            }
            return timeSpan.Ticks > debt.Value.m_Ticks;
        }
        
        public static Boolean operator > (Debt debt, TimeSpan? timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if ((timeSpan == null)) {
                return false;
            }
            return debt.m_Ticks > timeSpan.Value.Ticks;
        }
        
        public static Boolean operator > (TimeSpan? timeSpan, Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            if ((timeSpan == null)) {
                return false;
            }
            return timeSpan.Value.Ticks > debt.m_Ticks;
        }
        
        public static Boolean operator > (Debt? debt, TimeSpan? timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            if (!timeSpan.HasValue || !debt.HasValue) {
                return false;
            }
            return debt.Value.m_Ticks > timeSpan.Value.Ticks;
        }
        
        public static Boolean operator > (TimeSpan? timeSpan, Debt? debt) {
            APIInitializer.EnsureAPIInitialized();
            if (!timeSpan.HasValue || !debt.HasValue) {
                return false;
            }
            return timeSpan.Value.Ticks > debt.Value.m_Ticks;
        }

        /// <summary>
        /// Scales the ticks in double arithmetic and truncates toward zero when casting back. For
        /// example, 3 ticks times 0.5 gives 1.5, which becomes 1 tick. The product still goes
        /// through the constructor's range check.
        /// </summary>
        public static Debt operator * (double factor, Debt x) {
            APIInitializer.EnsureAPIInitialized();
            return new Debt(((Int64)(x.m_Ticks * factor)));
        }
        
        /// <summary>
        /// Same computation as the factor-first overload, so multiplication is commutative for a
        /// Debt and a double.
        /// </summary>
        public static Debt operator * (Debt x, double factor) {
            APIInitializer.EnsureAPIInitialized();
            return new Debt(((Int64)(x.m_Ticks * factor)));
        }

        /// <summary>
        /// A zero divisor is rejected explicitly before the division. The quotient is truncated
        /// toward zero, so 10 ticks / 3 gives 3 ticks and -10 ticks / 3 gives -3 ticks.
        /// </summary>
        public static Debt operator / (Debt x, double quotient) {
            APIInitializer.EnsureAPIInitialized();
            if (quotient == 0) {
                throw new DivideByZeroException("quotient");
            }
            return new Debt(((Int64)(x.m_Ticks / quotient)));
        }

        /// <summary>
        /// The summed ticks pass through the constructor, which throws ArgumentOutOfRangeException
        /// when the total falls outside MIN_TICKS..MAX_TICKS.
        /// </summary>
        public static Debt operator + (Debt x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            return new Debt(x.m_Ticks + y.m_Ticks);
        }
        
        /// <summary>
        /// The checked context raises OverflowException if the long addition itself exceeds the
        /// long range, before the constructor's own range check runs.
        /// </summary>
        public static Debt operator + (Debt debt, TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            return new Debt(checked(debt.m_Ticks + timeSpan.Ticks));
        }
        
        /// <summary>
        /// Same as the Debt-first overload with the operands swapped. Addition order does not
        /// change the result.
        /// </summary>
        public static Debt operator + (TimeSpan timeSpan, Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            return new Debt(checked(timeSpan.Ticks + debt.m_Ticks));
        }

        /// <summary>
        /// A null Debt? makes the sum null, not Zero. For example, null + one hour is null, while a
        /// non-null one hour plus one hour is two hours.
        /// </summary>
        public static Debt? operator + (Debt? x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            if ((x == null)) {
                return null;
            }
            return new Debt(x.Value.m_Ticks + y.m_Ticks);
        }
        
        /// <summary>
        /// Mirror of the previous overload: a null right operand gives a null result.
        /// </summary>
        public static Debt? operator + (Debt x, Debt? y) {
            APIInitializer.EnsureAPIInitialized();
            if ((y == null)) {
                return null;
            }
            return new Debt(x.m_Ticks + y.Value.m_Ticks);
        }

        /// <summary>
        /// Subtracts ticks and range-checks the difference, so a result may be negative, for
        /// example one hour minus two hours gives minus one hour.
        /// </summary>
        public static Debt operator - (Debt x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            return new Debt(x.m_Ticks - y.m_Ticks);
        }
        
        /// <summary>
        /// The TimeSpan contributes its raw ticks. Only the difference is range-checked, not the
        /// TimeSpan on its own.
        /// </summary>
        public static Debt operator - (Debt debt, TimeSpan timeSpan) {
            APIInitializer.EnsureAPIInitialized();
            return new Debt(debt.m_Ticks - timeSpan.Ticks);
        }
        
        /// <summary>
        /// Computes TimeSpan minus Debt, the reverse of the previous overload, so the sign of the
        /// result flips with operand order.
        /// </summary>
        public static Debt operator - (TimeSpan timeSpan, Debt debt) {
            APIInitializer.EnsureAPIInitialized();
            return new Debt(timeSpan.Ticks - debt.m_Ticks);
        }

        /// <summary>
        /// Nullable subtraction propagates null from either side instead of treating it as zero.
        /// </summary>
        public static Debt? operator - (Debt? x, Debt y) {
            APIInitializer.EnsureAPIInitialized();
            if ((x == null)) {
                return null;
            }
            return new Debt(x.Value.m_Ticks - y.m_Ticks);
        }
        
        public static Debt? operator - (Debt x, Debt? y) {
            APIInitializer.EnsureAPIInitialized();
            if ((y == null)) {
                return null;
            }
            return new Debt(x.m_Ticks - y.Value.m_Ticks);
        }
        
        /// <summary>
        /// Because MIN_TICKS is exactly the negation of MAX_TICKS, negating any valid Debt stays in
        /// range and never throws here.
        /// </summary>
        public static Debt operator - (Debt x) {
            APIInitializer.EnsureAPIInitialized();
            return new Debt(-x.m_Ticks);
        }

        /// <summary>
        /// Upper bound enforced by the internal constructor on every Debt created.
        /// </summary>
        internal const long MAX_TICKS = 9223372036854770000;
        
        /// <summary>
        /// Lower bound, the exact negation of MAX_TICKS, which keeps the accepted range symmetric
        /// around zero.
        /// </summary>
        internal const long MIN_TICKS = -9223372036854770000;
        
        /// <summary>
        /// Message passed with the ArgumentOutOfRangeException thrown by the internal constructor.
        /// </summary>
        internal const string OVERFLOW_MESSAGE = "Debt/TimeSpan Overflow, Duration too long";
        
        /// <summary>
        /// Zero ticks. The implicit conversion from a null TimeSpan? returns this value. It equals
        /// default(Debt).
        /// </summary>
        public static readonly Debt Zero = new Debt(0);
    }
}
