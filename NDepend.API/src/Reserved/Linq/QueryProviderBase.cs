using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace NDepend.Reserved.Linq
{
   /// <summary>
   /// Base of a Linq provider: queries built on it keep their expression, and enumerating one hands
   /// the expression to <see cref="Execute(Expression)"/>.
   /// </summary>
   public abstract class QueryProviderBase : IQueryProvider
   {
      protected QueryProviderBase() { }

      public IQueryable<T> CreateQuery<T>(Expression expression) => new Query<T>(this, expression);

      public IQueryable CreateQuery(Expression expression)
      {
         var elementType = expression.Type.GetInterfaces().Concat(new[] { expression.Type })
            .First(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GetGenericArguments()[0];
         return (IQueryable)Activator.CreateInstance(typeof(Query<>).MakeGenericType(elementType), this, expression);
      }

      public T Execute<T>(Expression expression) => (T)Execute(expression);

      public abstract object Execute(Expression expression);

      sealed class Query<T> : IOrderedQueryable<T>
      {
         readonly QueryProviderBase m_Provider;
         readonly Expression m_Expression;

         public Query(QueryProviderBase provider, Expression expression)
         {
            m_Provider = provider;
            m_Expression = expression ?? Expression.Constant(this);
         }

         public Type ElementType => typeof(T);
         public Expression Expression => m_Expression;
         public IQueryProvider Provider => m_Provider;

         public IEnumerator<T> GetEnumerator() => ((IEnumerable)m_Provider.Execute(m_Expression)).Cast<T>().GetEnumerator();
         IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
      }
   }
}
