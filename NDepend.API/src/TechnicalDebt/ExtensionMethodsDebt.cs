using System.Drawing;
using NDepend.ReservedLowLevel;

namespace NDepend.TechnicalDebt
{
   /// <summary>
   /// Offers extensions methods around <see cref="NDepend.TechnicalDebt"/>.
   /// </summary>
   public static class ExtensionMethodsDebt
   {
      /// <summary>
      /// Create a new technical debt formatter that formats debt conversion and property display according 
      /// to this settings.
      /// </summary>
      public static IDebtFormatter CreateDebtFormatter(this DebtSettings debtSettings)
      {
         // Implementation is supplied by s_ExtensionMethodsDelegatedImpl, which is assigned only
         // during API initialisation. The call above must therefore come first.
         APIInitializer.EnsureAPIInitialized();
         return s_ExtensionMethodsDelegatedImpl.CreateDebtFormatter(debtSettings);
      }

      /// <summary>
      /// Returns a Color to use as a back color when displaying a debt rating.
      /// </summary>
      public static Color ToBackColor(this DebtRating debtRating)
      {
         APIInitializer.EnsureAPIInitialized();
         switch (debtRating)
         {
            case DebtRating.A: return Color.FromArgb(255, 51, 204, 51);
            case DebtRating.B: return Color.FromArgb(255, 153, 255, 101);
            case DebtRating.C: return Color.FromArgb(255, 255, 255, 0);
            case DebtRating.D: return Color.FromArgb(255, 247, 119, 0);
            // Any value other than A to D, including out-of-range enum values, is shown with the E
            // colour.
            default/* E */: return Color.FromArgb(255, 255, 0, 0);
         }
      }

      /// <summary>
      /// Returns a Color to use as a back color when displaying hovering a debt rating.
      /// </summary>
      internal static Color ToBackColorHovered(this DebtRating debtRating)
      {
         // Hover colours are lighter tints of the ToBackColor colour for the same rating.
         APIInitializer.EnsureAPIInitialized();
         switch (debtRating)
         {
            case DebtRating.A: return Color.FromArgb(255, 100, 255, 100);
            case DebtRating.B: return Color.FromArgb(255, 220, 255, 170);
            case DebtRating.C: return Color.FromArgb(255, 255, 255, 200);
            case DebtRating.D: return Color.FromArgb(255, 255, 170, 100);
            default/* E */: return Color.FromArgb(255, 255, 120, 120);
         }
      }

      /// <summary>
      /// Returns a Color to use as a fore color when displaying a debt rating.
      /// </summary>
      public static Color ToForeColor(this DebtRating debtRating)
      {
         // Dark text is used on the light A to C backgrounds and white text on the darker D and E
         // backgrounds.
         APIInitializer.EnsureAPIInitialized();
         switch (debtRating)
         {
            case DebtRating.A: // A
            case DebtRating.B: // B
            case DebtRating.C: // C
               return Color.Black;
            case DebtRating.D: // D
            case DebtRating.E: // E
            default:
               return Color.White;
         }
      }

      /// <summary>
      /// Any value not listed, including undefined enum values, falls back to "Low".
      /// </summary>
      internal static string GetString(this Severity severity)
      {
         switch (severity)
         {
            case Severity.Medium: return "Medium";
            case Severity.High: return "High";
            case Severity.Critical: return "Critical";
            case Severity.Blocker: return "Blocker";
            default: return "Low";
         }
      }

      internal static string GetDescription(this Severity severity)
      {
         switch (severity)
         {
            case Severity.Medium: return "Issues with a Medium severity level are warnings that if not fixed, won't have a significant impact on development.";
            case Severity.High: return "Issues with a High severity level should be fixed quickly, but can wait until the next scheduled interval.";
            case Severity.Critical: return "Issues with a Critical severity level shouldn't move to production. It still can for business imperative needs purposes, but at worth it must be fixed during the next iterations.";
            case Severity.Blocker: return "Issues with a Blocker severity level cannot move to production, it must be fixed.";
            default: return "Issues with a Low severity level represents small improvements, ways to make the code looks more elegant.";
         }
      }

      /// <summary>
      /// Lets another part of the assembly provide CreateDebtFormatter without this public class
      /// depending on it.
      /// </summary>
      internal interface IExtensionMethodsDebt
      {
         IDebtFormatter CreateDebtFormatter(DebtSettings debtSettings);
      }
      internal static IExtensionMethodsDebt s_ExtensionMethodsDelegatedImpl;
   }
}
