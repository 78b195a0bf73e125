namespace NDepend.Reserved.Linq
{
   /// <summary>
   /// The single element of <c>ICQLinqExecutionContext.UniqueLoop</c>: a query written as
   /// <c>from o in UniqueLoop select ...</c> runs its body once.
   /// </summary>
   public sealed class UniqueLoopObject
   {
      public static readonly UniqueLoopObject Instance = new UniqueLoopObject();

      UniqueLoopObject() { }
   }
}
