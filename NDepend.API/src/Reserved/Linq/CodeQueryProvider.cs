using System;
using System.Linq.Expressions;
using System.Linq;
using System.Collections.Generic;

namespace NDepend.Reserved.Linq
{
   /// <summary>
   /// Offer a <see cref="IQueryProvider"/> that takes code query Linq as input and execute it against
   /// a list of ICodeElement.
   /// </summary>
   public sealed class CodeQueryProvider : QueryProviderBase
   {
      /// <summary>
      /// Create a new instance of <see cref="CodeQueryProvider"/>.
      /// </summary>
      public CodeQueryProvider() : base() { }

      /// <summary>
      /// Execute the code query input Linq expression and return the CQ result.
      /// </summary>
      public override object Execute(Expression expression)
      {
         // A new visitor is needed for each call because it accumulates its text output.
         var exprVisitor = new CodeQueryExpressionVisitor();
         exprVisitor.Visit(expression);

         // The query is only printed, never run against code elements. An empty array is always
         // returned.
         System.Console.WriteLine(exprVisitor.ToString());
         return new List<object>().ToArray();
      }
   }
}
