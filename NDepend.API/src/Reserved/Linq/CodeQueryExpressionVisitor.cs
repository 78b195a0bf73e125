/*
 * Writes a LINQ expression tree as indented text into one StringBuilder, which ToString returns. A
 * method call writes its name on its own line and visits its arguments one level deeper. A
 * constant writes one line. A binary node writes a parenthesized infix form with SQL-like
 * operators.
 */
using System;
using System.Linq.Expressions;
using System.Text;

namespace NDepend.Reserved.Linq
{
   internal sealed class CodeQueryExpressionVisitor : ExpressionImmutableVisitorBase
   {
      readonly StringBuilder m_Sb = new StringBuilder();
      int m_Indent = 0;

      public CodeQueryExpressionVisitor() : base() { }

      public override string ToString()
      {
         return m_Sb.ToString();
      }

      void AppendIndent()
      {
         // Each level adds three spaces, so m_Indent 2 gives six.
         for (int i = 0; i < m_Indent; i++)
            m_Sb.Append("   ");
      }
      void AppendLineBreak() { m_Sb.Append("\r\n"); }
      void AppendLine(string s)
      {
         AppendIndent();
         m_Sb.Append(s);
         AppendLineBreak();
      }
         

      protected override void VisitMethodCall(MethodCallExpression m)
      {
         AppendLine("MethodCall " + m.Method.Name);
         m_Indent++;
         foreach (var arg in m.Arguments)
         { Visit(arg); }
         // Undoing the increment keeps later sibling nodes at the caller's level.
         m_Indent--;
      }
      protected override void VisitConstant(ConstantExpression c)
      {
         AppendLine("Constant " + c.Value);
      }

      protected override void VisitBinary(BinaryExpression b)
      {
         AppendIndent();
         m_Sb.Append("(");
         // Operands are written inline after the parenthesis, but a method call or constant
         // operand adds its own indent and line break there.
         Visit(b.Left);
         switch (b.NodeType)
         {
            case ExpressionType.And: m_Sb.Append(" AND "); break;
            case ExpressionType.Or: m_Sb.Append(" OR "); break;
            case ExpressionType.Equal: m_Sb.Append(" = "); break;
            case ExpressionType.NotEqual: m_Sb.Append(" <> "); break;
            case ExpressionType.LessThan: m_Sb.Append(" < "); break;
            case ExpressionType.LessThanOrEqual: m_Sb.Append(" <= "); break;
            case ExpressionType.GreaterThan: m_Sb.Append(" > "); break;
            case ExpressionType.GreaterThanOrEqual: m_Sb.Append(" >= "); break;
            // Other node types, such as Add or AndAlso, throw NotSupportedException.
            default: throw new NotSupportedException(string.Format("The binary operator '{0}' is not supported", b.NodeType));
         }
         Visit(b.Right);
         m_Sb.Append(")");
         AppendLineBreak();
      }
   }
}
