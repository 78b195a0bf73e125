using NDepend.CodeModel;
using NDepend.Issue;
using NDepend.TechnicalDebt;
using System;

namespace NDepend.CodeQuery
{
    /// <summary>Used in <c>ICodeBase.Execute(string, string)</c> to provide a context on which the query is executed.</summary>
    public sealed class QueryExecutionContext
    {
        /// <summary>
        /// The only field fixed at construction. Every lazily resolved default below is asked of
        /// this code base, so it must not be null when those getters run.
        /// </summary>
        private readonly ICodeBase      m_CodeBase;
        /// <summary>
        /// Null means "use the code base default". The getter asks the code base each time and
        /// never stores the answer.
        /// </summary>
        private          ICodeBaseView  m_JustMyCode;
        private          IIssuesSet     m_IssuesSet;
        private          IIssuesSetDiff m_IssuesSetDiff;
        /// <summary>
        /// Null means no timeout. The setter accepts any value, and this class does not check it.
        /// </summary>
        private          TimeSpan?      m_CQLinqQueryExecTimeOut;
        private          DebtSettings   m_DebtSettings;

        /// <summary>Instantiate a <c>QueryExecutionContext</c>. The query would be executed on <c>codeBase</c>.</summary>
        /// <param name="codeBase">The context <c>ICodeBase</c> used to build the <c>ICodeBaseView</c>.</param>
        public QueryExecutionContext(ICodeBase codeBase) {
            m_CodeBase = codeBase;
        }

        /// <summary>Gets the context <c>ICodeBase</c>.</summary>
        public ICodeBase CodeBase => m_CodeBase;

        ///<summary>Gets or sets an <c>ICodeBaseView</c> that would be used by CQLinq Queries.</summary>
        ///<remarks>Set this property with a custom <c>ICodeBaseView</c> only if necessary, meaning that you are sure that your <c>ICodeBaseView</c> is different than the default one.</remarks>
        public ICodeBaseView JustMyCode {
            get {
                // The default view is not cached: every read calls GetDefaultJustMyCode again. A
                // later code base default is picked up, but each read pays for the call.
                if (m_JustMyCode != null)
                    return m_JustMyCode;
                // Throws NullReferenceException when the context was built with a null code base
                // and no view was set.
                ICodeBaseView defaultJustMyCode = CodeBase.GetDefaultJustMyCode();
                return defaultJustMyCode;
            }
            set { m_JustMyCode = value; }
        }

        ///<summary>Gets or sets an <c>IIssuesSet</c> that would be used by CQLinq Queries.</summary>
        ///<remarks>Set this property with a custom <c>IIssuesSet</c> only if necessary, meaning that you are sure that your <c>IIssuesSet</c> is different than the default one.</remarks>
        public IIssuesSet IssuesSet {
            get {
                // Unlike JustMyCode, the default issues set is cached on first read. Later reads
                // return that same instance even if the code base default changes.
                if (m_IssuesSet != null) return m_IssuesSet;
                m_IssuesSet = CodeBase.GetDefaultIssuesSet();
                return m_IssuesSet;
            }
            // Setting null clears the cache, so the next read asks the code base again.
            set { m_IssuesSet = value; }
        }

        ///<summary>Gets or sets an <c>IIssuesSetDiff</c> that would be used by CQLinq Queries.</summary>
        ///<remarks>Set this property with a custom <c>IIssuesSetDiff</c> only if necessary, meaning that you are sure that your <c>IIssuesSetDiff</c> is different than the default one.</remarks>
        public IIssuesSetDiff IssuesSetDiff {
            get {
                // Cached on first read, like IssuesSet. Assigning null brings back the lazy
                // default.
                if (m_IssuesSetDiff != null) 
                    return m_IssuesSetDiff;
                m_IssuesSetDiff = CodeBase.GetDefaultIssuesSetDiff();
                return m_IssuesSetDiff;
            }
            set { m_IssuesSetDiff = value; }
        }

        ///<summary>Gets or sets a the maximum time for CQLinq queries execution.</summary>
        ///<remarks>By default, CQLinq queries execution never times out.</remarks>
        public TimeSpan? CQLinqQueryExecTimeOut {
            get { return m_CQLinqQueryExecTimeOut; }
            set { m_CQLinqQueryExecTimeOut = value; }
        }

        ///<summary>Gets or sets the <c>DebtSettings</c> to be used by CQLinq queries.</summary>
        public DebtSettings DebtSettings {
            // A fresh DebtSettings is built on every read when none was set, and it is never
            // stored. Changes made to the returned object are lost unless it is assigned back
            // through the setter.
            get {
                if (m_DebtSettings != null) return m_DebtSettings;
                return new DebtSettings();
            }
            set { m_DebtSettings = value; }
        }
    }
}
