namespace NDepend.ReservedLowLevel
{
   /// <summary>
   /// Represents Constant values.
   /// </summary>
   static class Constants
   {
      /// <summary>
      /// Shown in place of a value that cannot be computed.
      /// </summary>
      internal static readonly string NotAvailableStringToDisplay = "N/A";
   }
}
