/*
 * Three message kinds with implicit values: Alert 0, Info 1, Naming 2.
 */
namespace IxlaVel.Windows
{
   public enum MessageKind
   {
      Alert, Info, Naming
   }
}
