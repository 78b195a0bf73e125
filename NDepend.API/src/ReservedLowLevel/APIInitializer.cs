using System.Reflection;

namespace NDepend.ReservedLowLevel
{

   /// <summary>
   /// Helper that initializes the NDepend API once, by creating the services provider.
   /// </summary>
   static class APIInitializer
   {
      static volatile bool s_APIInitialized;
      internal static void EnsureAPIInitialized()
      {
         // Fast path. Two threads racing here may both create the provider, so its construction
         // must tolerate running twice.
         if (s_APIInitialized) return;

         var t = typeof(APIInitializer).Assembly.GetType("NDepend.NDependServicesProvider");
         // The type is found by name through reflection. If it is missing, CreateInstance receives
         // null and throws.
         System.Activator.CreateInstance(t);

         // Set only after construction succeeds, so a failed initialisation is retried on the next
         // call.
         s_APIInitialized = true;
      }

   }
}
