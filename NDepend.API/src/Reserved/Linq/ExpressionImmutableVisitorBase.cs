using System;
using System.Linq.Expressions;

namespace NDepend.Reserved.Linq
{
   /// <summary>
   /// Walks an expression tree without changing it: each node goes to the Visit method of its kind.
   /// </summary>
   public abstract class ExpressionImmutableVisitorBase
   {
      protected ExpressionImmutableVisitorBase() { }

      public virtual void Visit(Expression exp)
      {
         switch (exp)
         {
            case null: return;
            case MethodCallExpression m: VisitMethodCall(m); return;
            case ConstantExpression c: VisitConstant(c); return;
            case BinaryExpression b: VisitBinary(b); return;
            case UnaryExpression u: Visit(u.Operand); return;
            case LambdaExpression l: Visit(l.Body); return;
            case MemberExpression me: Visit(me.Expression); return;
            case ParameterExpression: return;
            default: throw new NotSupportedException(string.Format("The expression node '{0}' is not supported", exp.NodeType));
         }
      }

      protected virtual void VisitMethodCall(MethodCallExpression m)
      {
         Visit(m.Object);
         foreach (var arg in m.Arguments) { Visit(arg); }
      }

      protected virtual void VisitConstant(ConstantExpression c) { }

      protected virtual void VisitBinary(BinaryExpression b)
      {
         Visit(b.Left);
         Visit(b.Right);
      }
   }
}
