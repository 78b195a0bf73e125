/*
 * Builds name strings from JVM method data: isConstructor recognizes "<init>" and "<clinit>" in
 * any case, typeWithoutDimension cuts array brackets, and getMethodName gives the method name, or
 * the visited type for constructors, followed by "()".
 */
using System;
using System.Linq;
using System.Text;

namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
    public class SignatureBuilder
    {
        public static bool isConstructor(String name)
        {
            if (name != null && (name.ToLower().Equals("<init>") || name.ToLower().Equals("<clinit>")))
                return true;
            else
                return false;
        }
        public static String typeWithoutDimension(String className)
        {
            // "java.lang.String[][]" becomes "java.lang.String"; a name without '[' is returned
            // unchanged.
            if (className.IndexOf('[') != -1)
                className = className.Substring(0, className.IndexOf('['));
            return className;
        }
        public static string getMethodName(String typeVisited,
            String desc, String name, int access)
        {
            StringBuilder sb = new StringBuilder();
            // Name "<init>" in type "Foo" gives "Foo()", and "run" gives "run()".
            if (!isConstructor(name))
                sb.Append(name);
            else
                sb.Append(typeVisited);
            sb.Append("(");
            sb.Append(")");

            return sb.ToString();
        }
       
    }
}
