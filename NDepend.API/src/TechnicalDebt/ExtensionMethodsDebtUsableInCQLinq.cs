using System;
using System.Collections.Generic;
using NDepend.ReservedLowLevel;

namespace NDepend.TechnicalDebt
{
   /// <summary>
   /// Offers extensions methods around <see cref="NDepend.TechnicalDebt"/>.
   /// </summary>
   public static class ExtensionMethodsDebtUsableInCQLinq
   {
      /// <summary>
      /// Return a new instance of <see cref="Debt" />
      /// </summary>
      /// <param name="timeSpan">The timespan</param>
      /// <returns>The debt</returns>
      public static Debt ToDebt(this TimeSpan timeSpan)
      {
         APIInitializer.EnsureAPIInitialized();
         return new Debt(timeSpan);
      }

      /// <summary>
      /// Return a new instance of <see cref="Debt" />. 
      /// Return Debt.Zero if nullableTimeSpan is null.
      /// </summary>
      /// <param name="nullableTimeSpan">The nullable timespan</param>
      /// <returns>The debt</returns>
      public static Debt ToDebt(this TimeSpan? nullableTimeSpan)
      {
         APIInitializer.EnsureAPIInitialized();
         if (nullableTimeSpan == null)
            return Debt.Zero;
         return new Debt(nullableTimeSpan.Value);
      }

      /// <summary>
      /// Return a new instance of <see cref="AnnualInterest" />.
      /// </summary>
      /// <param name="timeSpan">The timespan</param>
      /// <returns>The annual interest</returns>
      public static AnnualInterest ToAnnualInterest(this TimeSpan timeSpan)
      {
         APIInitializer.EnsureAPIInitialized();
         return new AnnualInterest(timeSpan);
      }

      /// <summary>
      /// Return a new instance of <see cref="AnnualInterest" />. 
      /// Return AnnualInterest.Zero if nullableTimeSpan is null.
      /// </summary>
      /// <param name="nullableTimeSpan">The nullable timespan</param>
      /// <returns>The debt</returns>
      public static AnnualInterest ToAnnualInterest(this TimeSpan? nullableTimeSpan)
      {
         APIInitializer.EnsureAPIInitialized();
         if (nullableTimeSpan == null)
            return AnnualInterest.Zero;
         return new AnnualInterest(nullableTimeSpan.Value);
      }

      /// <summary>
      /// Return the breaking point effort period timespan.
      /// <para>
      /// The breaking point effort period timespan can be defined as : 
      /// The period of time before a debt costs as much as to fix the debt.
      /// </para>
      /// <para>Else said, BreakingPoint = debt.Ticks / annualInterest.Ticks * 365 days.</para>
      /// <para>If annualInterest.Ticks == 0, this method returns TimeSpan.Zero representing a null timespan.</para>
      /// </summary>
      /// <param name="debt">The <see cref="NDepend.TechnicalDebt.Debt"/> used to compute breaking point.</param>
      /// <param name="annualInterest">The <see cref="NDepend.TechnicalDebt.AnnualInterest"/> used to compute breaking point.</param>
      /// <returns>The breaking point timepsan or TimeSpan.Zero representing a null timespan.</returns>
      public static TimeSpan BreakingPoint(this Debt debt, AnnualInterest annualInterest)
      {
         // Example: a debt of 2 hours with an annual interest of 8 hours gives 2/8 * 365 = 91.25
         // days.
         APIInitializer.EnsureAPIInitialized();

         var totalTicks = annualInterest.m_Ticks;
         // A zero interest would otherwise divide by zero. TimeSpan.Zero stands for "no breaking
         // point", not for an immediate one.
         if (totalTicks == 0)
            return TimeSpan.Zero;

         var ticksDebt = debt.m_Ticks;
         // The division is done in double so the fraction is not truncated to zero.
         var percent = ((double)ticksDebt) / totalTicks;

         var percentOverYear = percent * 365;
         // A very large debt-to-interest ratio can exceed the TimeSpan range, in which case
         // TimeSpan.FromDays throws.
         var res = TimeSpan.FromDays(percentOverYear);
         return res;
      }

      /// <summary>
      /// Return a nullable breaking point effort period timespan.
      /// <para>Empty if debt is null or annualInterest.Ticks == 0.</para>
      /// <para>See <see cref="NDepend.TechnicalDebt.ExtensionMethodsDebtUsableInCQLinq.BreakingPoint(NDepend.TechnicalDebt.Debt,NDepend.TechnicalDebt.AnnualInterest)"/>.</para>
      /// </summary>
      /// <param name="debt">The nullable <see cref="NDepend.TechnicalDebt.Debt"/> used to compute nullable breaking point.</param>
      /// <param name="annualInterest">The <see cref="NDepend.TechnicalDebt.AnnualInterest"/> used to compute nullable breaking point.</param>
      /// <returns>The nullable breaking point timepsan.</returns>
      public static TimeSpan? BreakingPoint(this Debt? debt, AnnualInterest annualInterest)
      {
         APIInitializer.EnsureAPIInitialized();
         if (debt == null)
            return null;
         return debt.Value.BreakingPoint(annualInterest);
      }

      /// <summary>
      /// Return a nullable breaking point effort period timespan.
      /// <para>Empty if debt is null or annualInterest is null or annualInterest.Ticks == 0.</para>
      /// <para>See <see cref="NDepend.TechnicalDebt.ExtensionMethodsDebtUsableInCQLinq.BreakingPoint(NDepend.TechnicalDebt.Debt,NDepend.TechnicalDebt.AnnualInterest)"/>.</para>
      /// </summary>
      /// <param name="debt">The nullable <see cref="NDepend.TechnicalDebt.Debt"/> used to compute nullable breaking point.</param>
      /// <param name="annualInterest">The nullable <see cref="NDepend.TechnicalDebt.AnnualInterest"/> used to compute nullable breaking point.</param>
      /// <returns>The nullable breaking point timepsan.</returns>
      public static TimeSpan? BreakingPoint(this Debt? debt, AnnualInterest? annualInterest)
      {
         APIInitializer.EnsureAPIInitialized();
         if (debt == null)
            return null;
         if (annualInterest == null)
            return null;
         return debt.Value.BreakingPoint(annualInterest.Value);
      }

      /// <summary>
      /// Return a nullable breaking point effort period timespan.
      /// <para>Empty if annualInterest is null or annualInterest.Ticks == 0.</para>
      /// <para>See <see cref="NDepend.TechnicalDebt.ExtensionMethodsDebtUsableInCQLinq.BreakingPoint(NDepend.TechnicalDebt.Debt,NDepend.TechnicalDebt.AnnualInterest)"/>.</para>
      /// </summary>
      /// <param name="debt">The <see cref="NDepend.TechnicalDebt.Debt"/> used to compute nullable breaking point.</param>
      /// <param name="annualInterest">The nullable<see cref="NDepend.TechnicalDebt.AnnualInterest"/> used to compute nullable breaking point.</param>
      /// <returns>The nullable breaking point timepsan.</returns>
      public static TimeSpan? BreakingPoint(this Debt debt, AnnualInterest? annualInterest)
      {
         APIInitializer.EnsureAPIInitialized();
         if (annualInterest == null)
            return null;
         return debt.BreakingPoint(annualInterest.Value);
      }

      /// <summary>
      /// Return a percent / 100 representing the proportion of debt that is annual interest.
      /// </summary>
      /// <param name="debt">The <see cref="NDepend.TechnicalDebt.Debt"/> used to compute annual interest percent.</param>
      /// <param name="annualInterest">The <see cref="NDepend.TechnicalDebt.AnnualInterest"/> used to compute annual interest percent.</param>
      /// <returns>The annual interest percent.</returns>
      public static double AnnualInterestPercent(this Debt debt, AnnualInterest annualInterest)
      {
         APIInitializer.EnsureAPIInitialized();
         var totalTicks = debt.m_Ticks;
         // A zero debt returns 0 rather than dividing by zero, whatever the interest is.
         if (totalTicks == 0)
            return 0;

         var ticksCost = annualInterest.m_Ticks;
         // The result is a percentage, not a fraction despite the summary: a debt of 10 h with 1 h
         // of interest gives 10.
         var res = 100 * ((double)ticksCost) / totalTicks;
         return res;
      }

      /// <summary>
      /// Return a percent / 100 representing the proportion of debt that is annual interest.
      /// Null if debt is null.
      /// </summary>
      /// <param name="debt">The <see cref="NDepend.TechnicalDebt.Debt"/> used to compute annual interest percent.</param>
      /// <param name="annualInterest">The <see cref="NDepend.TechnicalDebt.AnnualInterest"/> used to compute annual interest percent.</param>
      /// <returns>the annual interest percent.</returns>
      public static double? AnnualInterestPercent(this Debt? debt, AnnualInterest annualInterest)
      {
         APIInitializer.EnsureAPIInitialized();
         if (debt == null)
            return null;
         return debt.Value.AnnualInterestPercent(annualInterest);
      }

      /// <summary>
      /// Return a percent / 100 representing the proportion of debt that is annual interest.
      /// Null if debt is null or annualInterest is null.
      /// </summary>
      /// <param name="debt">The <see cref="NDepend.TechnicalDebt.Debt"/> used to compute annual interest percent.</param>
      /// <param name="annualInterest">The <see cref="NDepend.TechnicalDebt.AnnualInterest"/> used to compute annual interest percent.</param>
      /// <returns>the annual interest percent.</returns>
      public static double? AnnualInterestPercent(this Debt? debt, AnnualInterest? annualInterest)
      {
         APIInitializer.EnsureAPIInitialized();
         if (debt == null)
            return null;
         if (annualInterest == null)
            return null;
         return debt.Value.AnnualInterestPercent(annualInterest.Value);
      }

      /// <summary>
      /// Return a percent / 100 representing the proportion of debt that is annual interest.
      /// Null if annualInterest is null.
      /// </summary>
      /// <param name="debt">The <see cref="NDepend.TechnicalDebt.Debt"/> used to compute annual interest percent.</param>
      /// <param name="annualInterest">The <see cref="NDepend.TechnicalDebt.AnnualInterest"/> used to compute annual interest percent.</param>
      /// <returns>the annual interest percent.</returns>
      public static double? AnnualInterestPercent(this Debt debt, AnnualInterest? annualInterest)
      {
         APIInitializer.EnsureAPIInitialized();
         if (annualInterest == null)
            return null;
         return debt.AnnualInterestPercent(annualInterest.Value);
      }

      /// <summary>
      /// Convert a TechnicalDebtRating to a letter : A,B,C,D or E
      /// </summary>
      /// <param name="debtRating">The debt rating to convert</param>
      /// <returns>A,B,C,D or E</returns>
      public static char ToChar(this DebtRating debtRating)
      {
         APIInitializer.EnsureAPIInitialized();
         switch (debtRating)
         {
            case DebtRating.A: return 'A';
            case DebtRating.B: return 'B';
            case DebtRating.C: return 'C';
            case DebtRating.D: return 'D';
            default: return 'E';
         }
      }

      /// <summary>
      /// Sums all <see cref="NDepend.TechnicalDebt.Debt"/> from a <see cref="T:IEnumerable{Debt}"/> 
      /// source sequence.
      /// </summary>
      /// <param name="seq">A sequence of <see cref="NDepend.TechnicalDebt.Debt"/> to return the sum of.</param>
      /// <returns>Return the sum of Debt</returns>
      public static Debt Sum(this IEnumerable<Debt> seq)
      {
         APIInitializer.EnsureAPIInitialized();
         // The total is accumulated in raw ticks and wrapped once at the end. An empty sequence
         // gives a zero Debt.
         var ticks = 0L;
         foreach (var element in seq)
         {
            // This long addition is unchecked by default, so an extreme total wraps around
            // silently.
            ticks += element.m_Ticks;
         }
         return new Debt(ticks);
      }

      /// <summary>
      /// Sums all <see cref="NDepend.TechnicalDebt.Debt"/> extracted from a 
      /// sequence of type <see cref="T:IEnumerable{T}"/> using a projecter delegate. 
      /// </summary>
      /// <param name="seq">A sequence of type <see cref="T:IEnumerable{T}"/></param>
      /// <param name="projecter">A projecter delegate to extract <see cref="NDepend.TechnicalDebt.Debt"/> from <typeparamref name="T"/>. </param>
      /// <returns>The Debt computed</returns>
      public static Debt Sum<T>(this IEnumerable<T> seq, Func<T, Debt> projecter)
      {
         APIInitializer.EnsureAPIInitialized();
         var ticks = 0L;
         foreach (var element in seq)
         {
            // Projecter is invoked once per element in sequence order; any exception from it ends
            // the sum.
            var c = projecter(element);
            ticks += c.m_Ticks;
         }
         var d = new Debt(ticks);
         return d;
      }

      /// <summary>
      /// Sums all <see cref="NDepend.TechnicalDebt.AnnualInterest"/> from a <see cref="T:IEnumerable{AnnualInterest}"/> 
      /// source sequence.
      /// </summary>
      /// <param name="seq">A sequence of <see cref="NDepend.TechnicalDebt.AnnualInterest"/> to return the sum of.</param>
      /// <returns>Return the sum of AnnualInterest</returns>
      public static AnnualInterest Sum(this IEnumerable<AnnualInterest> seq)
      {
         APIInitializer.EnsureAPIInitialized();
         // Same tick accumulation as the Debt sums; an empty sequence yields zero interest.
         var ticks = 0L;
         foreach (var element in seq)
         {
            ticks += element.m_Ticks;
         }
         return new AnnualInterest(ticks);
      }

      /// <summary>
      /// Sums all <see cref="NDepend.TechnicalDebt.AnnualInterest"/> extracted from a 
      /// sequence of type <see cref="T:IEnumerable{T}"/> using a projecter delegate. 
      /// </summary>
      /// <param name="seq">A sequence of type <see cref="T:IEnumerable{T}"/></param>
      /// <param name="projecter">A projecter delegate to extract <see cref="NDepend.TechnicalDebt.AnnualInterest"/> from <typeparamref name="T"/>. </param>
      /// <returns>The AnnualInterest computed</returns>
      public static AnnualInterest Sum<T>(this IEnumerable<T> seq, Func<T, AnnualInterest> projecter)
      {
         APIInitializer.EnsureAPIInitialized();
         var ticks = 0L;
         foreach (var element in seq)
         {
            var c = projecter(element);
            ticks += c.m_Ticks;
         }
         var d = new AnnualInterest(ticks);
         return d;
      }
   }
}
