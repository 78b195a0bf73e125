using System;
using NDepend.Helpers;

namespace NDepend.TechnicalDebt
{
   /// <summary>
   /// Represents settings used to compute code debt (measured in TimeSpan) 
   /// and debt ratio (a percent).
   /// <para>
   /// In particular it allows to compute a ManDay from a timespan, via the 
   /// TimeSpan.Ticks field.
   /// </para>
   /// </summary>
   public sealed class DebtSettings
   {
      #region Cost Constants

      /// <summary>
      /// Minimum value allowed for the default cost of a code rule issue.
      /// </summary>
      public static readonly TimeSpan DEFAULT_COST_MIN = new TimeSpan(0);

      /// <summary>
      /// Maximum value allowed for the default cost of a code rule issue.
      /// </summary>
      public static readonly TimeSpan DEFAULT_COST_MAX = 60.ToHours();

      /// <summary>
      /// Default value for the default cost of a code rule issue.
      /// </summary>
      public static readonly TimeSpan DEFAULT_COST_DEFAULT = TimeSpan.Zero;

      #endregion

      #region Severity Constants

      /// <summary>
      /// Minimum allowed threshold to classify the severity of issues according to the time interest to pay.
      /// </summary>
      public static readonly AnnualInterest SEVERITY_THRESHOLD_MIN = 1.ToSeconds();
      
      /// <summary>
      /// Maximum allowed threshold to classify the severity of issues according to the time interest to pay.
      /// </summary>
      public static readonly AnnualInterest SEVERITY_THRESHOLD_MAX = 100000.ToHours();

      /// <summary>
      /// Default value for the Info to Minor severity threshold.
      /// </summary>
      public static readonly AnnualInterest INFO2MINOR_SEVERITY_THRESHOLD_DEFAULT = 2.ToMinutes();
      
      /// <summary>
      /// Default value for the Minor to Major severity threshold.
      /// </summary>
      public static readonly AnnualInterest MINOR2MAJOR_SEVERITY_THRESHOLD_DEFAULT = 20.ToMinutes();
      
      /// <summary>
      /// Default value for the Major to Critical severity threshold.
      /// </summary>
      public static readonly AnnualInterest MAJOR2CRITICAL_SEVERITY_THRESHOLD_DEFAULT = 2.ToHours();
      
      /// <summary>
      /// Default value for the Critical to Blocker severity threshold.
      /// </summary>
      public static readonly AnnualInterest CRITICAL2BLOCKER_SEVERITY_THRESHOLD_DEFAULT = 10.ToHours();

      #endregion

      #region Debt Constants

      /// <summary>
      /// Bounds for DebtFactor and AnnualInterestFactor. The setters do not enforce them, so
      /// callers must validate before assigning.
      /// </summary>
      internal const double FACTOR_MIN = 0.01;
      internal const double FACTOR_MAX = 100;
      internal const double FACTOR_DEFAULT = 1;

      /// <summary>
      /// Default display format: debt is rendered as man-days unless a format with other
      /// placeholders is set.
      /// </summary>
      internal const string DEBT_STRING_FORMAT_DEFAULT = "$ManDay$";
      internal const int DEBT_STRING_FORMAT_MAX_LENGTH = 128;

      /// <summary>
      /// Money bounds are per man-hour. With the default 50 and 8 hours per day, one man-day costs
      /// 400 in the configured currency.
      /// </summary>
      internal const double MONEY_PER_MAN_HOUR_MIN = 0.1;
      internal const double MONEY_PER_MAN_HOUR_MAX = 1000*1000;
      internal const double MONEY_PER_MAN_HOUR_DEFAULT = 50;
      
      /// <summary>
      /// Keeps currency labels short, for example the three-letter default "USD".
      /// </summary>
      internal const int CURRENCY_MAX_LENGTH = 6;

      internal const string CURRENCY_DEFAULT = "USD";
      internal const BeforeAfter CURRENCY_LOCATION_DEFAULT = BeforeAfter.After;

      /// <summary>
      /// A ushort is used because the range is only 1 to 365. The default of 240 is the work-day
      /// count used to turn a yearly interest into man-days.
      /// </summary>
      internal const ushort NUMBER_OF_WORK_DAY_PER_YEAR_MIN = 1;
      internal const ushort NUMBER_OF_WORK_DAY_PER_YEAR_MAX = 365;
      internal const ushort NUMBER_OF_WORK_DAY_PER_YEAR_DEFAULT = 240;

      /// <summary>
      /// Hours per day is fractional so part-time days can be modelled. Conversions to man-days
      /// divide by it, so it must stay above zero.
      /// </summary>
      internal const double NUMBER_OF_WORK_HOUR_PER_DAY_MIN = 0.1;
      internal const double NUMBER_OF_WORK_HOUR_PER_DAY_MAX = 24;
      internal const double NUMBER_OF_WORK_HOUR_PER_DAY_DEFAULT = 8;

      /// <summary>
      /// Rating thresholds are expected to increase from A2B to D2E (5 &lt; 10 &lt; 20 &lt; 50 by
      /// default). SetRatingThresholds stores them without checking that order.
      /// </summary>
      internal const double RATING_THRESHOLD_MIN = 0;
      internal const double RATING_THRESHOLD_MAX = 1000;
      internal const double A2B_RATING_THRESHOLD_DEFAULT = 5;
      internal const double B2C_RATING_THRESHOLD_DEFAULT = 10;
      internal const double C2D_RATING_THRESHOLD_DEFAULT = 20;
      internal const double D2E_RATING_THRESHOLD_DEFAULT = 50;

      /// <summary>
      /// Default of 18 man-days per 1000 logical lines feeds
      /// EstimatedEffortToDevelopOneLogicalLineOfCode.
      /// </summary>
      internal const double NUMBER_OF_MAN_DAY_TO_DEV_1000_LOC_MIN = 0.1;
      internal const double NUMBER_OF_MAN_DAY_TO_DEV_1000_LOC_MAX = 1000;
      internal const double NUMBER_OF_MAN_DAY_TO_DEV_1000_LOC_DEFAULT = 18;

      #endregion

      /// <summary>
      /// Create a Clone of this DebtSettings. Setting properties of this clone doesn't
      /// impact the source DebtSettings. 
      /// </summary>
      public DebtSettings Clone()
      {
         // All copied members are value types or immutable strings, so this copy shares no mutable
         // state with the source.
         var res = new DebtSettings
                   {
                      m_DebtFactor = m_DebtFactor,
                      m_AnnualInterestFactor = m_AnnualInterestFactor,

                      m_DebtDefault = m_DebtDefault,
                      m_AnnualInterestDefault = m_AnnualInterestDefault,

                      m_DebtStringFormat = m_DebtStringFormat,

                      m_MoneyPerManHour = m_MoneyPerManHour,
                      m_Currency = m_Currency,
                      m_CurrencyLocation = m_CurrencyLocation,

                      m_EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode = m_EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode,
                      m_NumberOfWorkHourPerDay = m_NumberOfWorkHourPerDay,
                      m_NumberOfWorkDayPerYear = m_NumberOfWorkDayPerYear,
                   };

         // Thresholds are copied through their setters because the public properties for them are
         // get-only.
         res.SetRatingThresholds(
            m_A2B_RatingThreshold,
            m_B2C_RatingThreshold,
            m_C2D_RatingThreshold,
            m_D2E_RatingThreshold);

         res.SetSeverityThresholds(
            m_Info2Minor_SeverityThreshold,
            m_Minor2Major_SeverityThreshold,
            m_Major2Critical_SeverityThreshold,
            m_Critical2Blocker_SeverityThreshold);
         return res;
      }

      /// <summary>
      /// Return true if both debt settings property values are equals.
      /// </summary>
      public bool Equals(DebtSettings other)
      {
         // Other must not be null; a null argument throws on the first member access. This method
         // does not override object.Equals or GetHashCode, so hashed collections still use
         // reference identity.
         return
            m_DebtFactor == other.DebtFactor &&
            m_AnnualInterestFactor == other.AnnualInterestFactor &&
            m_DebtDefault == other.DebtDefault &&
            m_AnnualInterestDefault == other.AnnualInterestDefault &&
            m_DebtStringFormat == other.DebtStringFormat &&
            m_MoneyPerManHour == other.MoneyPerManHour &&
            m_Currency == other.Currency && 
            m_CurrencyLocation == other.CurrencyLocation &&
            m_EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode == other.EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode &&
            m_NumberOfWorkDayPerYear == other.NumberOfWorkDayPerYear &&
            m_NumberOfWorkHourPerDay == other.NumberOfWorkHourPerDay &&
            m_A2B_RatingThreshold == other.A2B_RatingThreshold &&
            m_B2C_RatingThreshold == other.B2C_RatingThreshold &&
            m_C2D_RatingThreshold == other.C2D_RatingThreshold &&
            m_D2E_RatingThreshold == other.D2E_RatingThreshold &&
            m_Info2Minor_SeverityThreshold == other.m_Info2Minor_SeverityThreshold &&
            m_Minor2Major_SeverityThreshold == other.m_Minor2Major_SeverityThreshold &&
            m_Major2Critical_SeverityThreshold == other.m_Major2Critical_SeverityThreshold &&
            m_Critical2Blocker_SeverityThreshold == other.m_Critical2Blocker_SeverityThreshold;
      }

      /// <summary>
      /// Gets or sets 1 multiplying factor to compute debt.
      /// Must be strictly positive. Default value is 1.
      /// </summary>
      public double DebtFactor
      {
         get { return m_DebtFactor; }
         // No range check is done here; values outside FACTOR_MIN..FACTOR_MAX are stored as given.
         set { m_DebtFactor = value; }
      }

      /// <summary>
      /// Gets or sets 1 multiplying factor to compute annual interest.
      /// Must be strictly positive. Default value is 1.
      /// </summary>
      public double AnnualInterestFactor
      {
         get { return m_AnnualInterestFactor; }
         set { m_AnnualInterestFactor = value; }
      }

      /// <summary>
      /// Gets or sets the default cost of a code rule issue.
      /// Must be greater than or equal DEFAULT_COST_MIN and lower than or equal to DEFAULT_COST_MAX.
      /// <para>Default value is DEFAULT_COST_DEFAULT.</para>
      /// </summary>
      public Debt DebtDefault
      {
         get { return m_DebtDefault; }
         // The implicit conversion from a TimeSpan field to Debt and back goes through operators
         // defined on Debt.
         set { m_DebtDefault = value; }
      }

      /// <summary>
      /// Gets or sets the default annual interest of a code rule issue.
      /// Must be greater than or equal DEFAULT_COST_MIN and lower than or equal to DEFAULT_COST_MAX.
      /// <para>Default value is DEFAULT_COST_DEFAULT.</para>
      /// </summary>
      public AnnualInterest AnnualInterestDefault
      {
         get { return m_AnnualInterestDefault; }
         set { m_AnnualInterestDefault = value; }
      }

      /// <summary>
      /// Gets or sets format string used to produce display of debt (or interest) using overload <see cref="IDebtFormatter.ToString(TimeSpan)"/>.
      /// Must be not empty with a length lower than or equal to DEBT_STRING_FORMAT_MAX_LENGTH.
      /// string \$ManHour\$ is relaced by debt (or interest) converted to man hours.
      /// string \$ManDay\$ is replaced by debt (or interest) converted to man days.
      /// string \$ManMonth\$ is replaced by debt (or interest) converted to man months.
      /// string \$ManYear\$ is replaced by debt (or interest) converted to man years.
      /// string \$Money\$ is replaced by debt (or interest) converted to money.
      /// <para>Default value is DEBT_STRING_FORMAT_DEFAULT.</para>
      /// </summary>
      public string DebtStringFormat
      {
         get { return m_DebtStringFormat; }
         // Not validated here; an empty or null format is stored as is.
         set { m_DebtStringFormat = value; }
      }
      #region Money properties

      /// <summary>
      /// Gets or sets the money necessary for one hour of work.
      /// Must be greater than or equal MONEY_PER_MAN_HOUR_MIN and lower than or equal to MONEY_PER_MAN_HOUR_MAX.
      /// <para>Default value is MONEY_PER_MAN_HOUR_DEFAULT.</para>
      /// </summary>
      public double MoneyPerManHour
      {
         get { return m_MoneyPerManHour; }
         set { m_MoneyPerManHour = value; }
      }

      /// <summary>
      /// Gets or sets the currency used for the work of one hour.
      /// Non empty with a length lower than or equal to CURRENCY_MAX_LENGTH.
      /// <para>Default value is CURRENCY_DEFAULT.</para>
      /// </summary>
      public string Currency
      {
         get { return m_Currency; }
         set { m_Currency = value; }
      }

      /// <summary>
      /// Gets or sets the currency position relative to the amount when converting a debt to a string representing the money.
      /// <para>Default value is CURRENCY_LOCATION_DEFAULT.</para>
      /// </summary>
      public BeforeAfter CurrencyLocation
      {
         get { return m_CurrencyLocation; }
         set { m_CurrencyLocation = value; }
      }

      #endregion

      #region Work time per day/year properties

      /// <summary>
      /// Gets or sets the number of work days per year. 
      /// Must be greater than or equal NUMBER_OF_WORK_DAY_PER_YEAR_MIN and lower than or equal to NUMBER_OF_WORK_DAY_PER_YEAR_MAX.
      /// <para>Default value is NUMBER_OF_WORK_DAY_PER_YEAR_DEFAULT.</para> 
      /// </summary>
      public ushort NumberOfWorkDayPerYear
      {
         get { return m_NumberOfWorkDayPerYear; }
         set { m_NumberOfWorkDayPerYear = value; }
      }

      /// <summary>
      /// Gets or sets the hours per day used to convert any duration to a Man Day duration. 
      /// Must be greater than or equal NUMBER_OF_WORK_HOUR_PER_DAY_MIN and lower than or equal to NUMBER_OF_WORK_HOUR_PER_DAY_MAX.
      /// <para>Default value is NUMBER_OF_WORK_HOUR_PER_DAY_DEFAULT.</para> 
      /// </summary>
      public double NumberOfWorkHourPerDay
      {
         get { return m_NumberOfWorkHourPerDay; }
         set { m_NumberOfWorkHourPerDay = value; }
      }

      #endregion

      #region Grade Threshold Properties

      /// <summary>
      /// Read-only so the four thresholds are only changed together through SetRatingThresholds.
      /// </summary>
      public double A2B_RatingThreshold { get { return m_A2B_RatingThreshold; } }
      public double B2C_RatingThreshold { get { return m_B2C_RatingThreshold; } }
      public double C2D_RatingThreshold { get { return m_C2D_RatingThreshold; } }
      public double D2E_RatingThreshold { get { return m_D2E_RatingThreshold; } }

      /// <summary>
      /// Set A2B,B2C, C2D and D2E debt rating threshold in a single method call.
      /// </summary>
      public void SetRatingThresholds(double a2b, double b2c, double c2d, double d2e)
      {
         m_A2B_RatingThreshold = a2b;
         m_B2C_RatingThreshold = b2c;
         m_C2D_RatingThreshold = c2d;
         m_D2E_RatingThreshold = d2e;
      }
      #endregion

      #region Work effort Properties

      /// <summary>
      /// Not range-checked; the intended bounds are NUMBER_OF_MAN_DAY_TO_DEV_1000_LOC_MIN..MAX.
      /// </summary>
      public double EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode
      {
         get { return m_EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode; }
         set { m_EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode = value; }
      }

      /// <summary>
      /// Return the NumberOfWorkHourPerDay* EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode / 1000.
      /// </summary>
      public TimeSpan EstimatedEffortToDevelopOneLogicalLineOfCode
      {
         get
         {
            // With the defaults, 18 * 8 / 1000 = 0.144 hours, so about 8.6 minutes per logical
            // line.
            var hours = m_EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode  * m_NumberOfWorkHourPerDay / 1000d;
            return hours.ToHours();
         }
      }

      #endregion

      #region Severity Thresholds

      /// <summary>
      /// Gets the Critical to Blocker severity threshold.
      /// </summary>
      public AnnualInterest Critical2Blocker_SeverityThreshold { get { return m_Critical2Blocker_SeverityThreshold; } }
      
      /// <summary>
      /// Gets the Major to Critical severity threshold.
      /// </summary>
      public AnnualInterest Major2Critical_SeverityThreshold { get { return m_Major2Critical_SeverityThreshold; } }
      
      /// <summary>
      /// Gets the Minor to Major severity threshold.
      /// </summary>
      public AnnualInterest Minor2Major_SeverityThreshold { get { return m_Minor2Major_SeverityThreshold; } }
      
      /// <summary>
      /// Gets the Info to Minor severity threshold. 
      /// All value below this value are considered as Info level severity.
      /// </summary>
      public AnnualInterest Info2Minor_SeverityThreshold { get { return m_Info2Minor_SeverityThreshold; } }

      /// <summary>
      /// Set the severity thresholds used to classify in 5 levels (Info, Minor, Major, Critical and Blocker) 
      /// issues found in analyzed code.
      /// </summary>
      /// <param name="info2Minor">Info to Minor severity threshold value</param>
      /// <param name="minor2Major">Minor to Major severity threshold value</param>
      /// <param name="major2Critical">Major to Critical severity threshold value</param>
      /// <param name="critical2Blocker">Critical to Blocker severity threshold value</param>
      public void SetSeverityThresholds(TimeSpan info2Minor, TimeSpan minor2Major, TimeSpan major2Critical, TimeSpan critical2Blocker)
      {
         // Values are expected to increase from info2Minor to critical2Blocker (2 min, 20 min, 2
         // h, 10 h by default). No check enforces that order.
         m_Info2Minor_SeverityThreshold = info2Minor;
         m_Minor2Major_SeverityThreshold = minor2Major;
         m_Major2Critical_SeverityThreshold = major2Critical;
         m_Critical2Blocker_SeverityThreshold = critical2Blocker;
      }
      #endregion

      /// <summary>
      /// Every field starts at its documented default, so a new DebtSettings is valid without
      /// further setup.
      /// </summary>
      double m_DebtFactor = FACTOR_DEFAULT;
      double m_AnnualInterestFactor = FACTOR_DEFAULT;
      TimeSpan m_DebtDefault = DEFAULT_COST_DEFAULT;
      TimeSpan m_AnnualInterestDefault = DEFAULT_COST_DEFAULT;
      string m_DebtStringFormat = DEBT_STRING_FORMAT_DEFAULT;
      double m_MoneyPerManHour = MONEY_PER_MAN_HOUR_DEFAULT;
      string m_Currency = CURRENCY_DEFAULT;
      BeforeAfter m_CurrencyLocation = CURRENCY_LOCATION_DEFAULT;
      ushort m_NumberOfWorkDayPerYear = NUMBER_OF_WORK_DAY_PER_YEAR_DEFAULT;
      double m_NumberOfWorkHourPerDay = NUMBER_OF_WORK_HOUR_PER_DAY_DEFAULT;
      double m_A2B_RatingThreshold = A2B_RATING_THRESHOLD_DEFAULT;
      double m_B2C_RatingThreshold = B2C_RATING_THRESHOLD_DEFAULT;
      double m_C2D_RatingThreshold = C2D_RATING_THRESHOLD_DEFAULT;
      double m_D2E_RatingThreshold = D2E_RATING_THRESHOLD_DEFAULT;
      double m_EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode = NUMBER_OF_MAN_DAY_TO_DEV_1000_LOC_DEFAULT;
      AnnualInterest m_Critical2Blocker_SeverityThreshold = CRITICAL2BLOCKER_SEVERITY_THRESHOLD_DEFAULT;
      AnnualInterest m_Major2Critical_SeverityThreshold = MAJOR2CRITICAL_SEVERITY_THRESHOLD_DEFAULT;
      AnnualInterest m_Minor2Major_SeverityThreshold = MINOR2MAJOR_SEVERITY_THRESHOLD_DEFAULT;
      AnnualInterest m_Info2Minor_SeverityThreshold = INFO2MINOR_SEVERITY_THRESHOLD_DEFAULT;
   }
}
