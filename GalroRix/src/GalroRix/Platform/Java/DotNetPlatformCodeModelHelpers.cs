/*
 * Decides whether two code model nodes could be the same element, for example across two analyses.
 * Nodes must share a kind, parents for kinds IsMF accepts, and a name length within one; names
 * that are not identical still match only when both contain a '<', '>' or '$' character and differ
 * by at most one replaced character, optionally followed by one extra character in the longer
 * name.
 */
using System;
using System.Linq;
using NDepend.CodeModel;
using NDepend.Platform;
using NDepend.CodeQuery;
using NDepend.Core.CodeModelImpl;

namespace GalroRix.Platform.Java
{
   sealed class DotNetPlatformCodeModelHelpers : IPlatformCodeModelHelpers
   {
      /// <summary>
      /// Fixed ratio of 10 instructions per line of code.
      /// </summary>
      public double NbILInstPerLineOfCode
      {
         get { return 10; }
      }

      public bool ArePotentiallyEquivalentCodeElements(ICodeElement codeElementA, ICodeElement codeElementB)
      {
         var left = codeElementA as NodeBase;
         var right = codeElementB as NodeBase;

         if (left.m_KindOfNode != right.m_KindOfNode)
            return false;
         // For kinds IsMF accepts, the check recurses up the parent chain, so the parents must
         // also be potentially equivalent.
         if (KindOfNodeHelper.IsMF(left.m_KindOfNode) && !ArePotentiallyEquivalentCodeElements(left.m_Parent, right.m_Parent))
            return false;
         // At most one character can be inserted, so names whose lengths differ by 2 or more are
         // ruled out.
         if (Math.Abs(left.m_Name.Length - right.m_Name.Length) > 1)
            return false;
         // Where the node can tell whether it was generated, a node that is not generated needs an
         // exact full-name match.
         if (left.SupportIsGeneratedByCompiler &&
             !left.IsGeneratedByCompiler &&
             left.FullName != right.FullName)
            return false;

         // Full equal
         if (left.m_Name == right.m_Name)
            return true;

         // The fuzzy comparison below applies only when both names contain one of the characters
         // the helper looks for.
         if (!HasNameGeneratedByCompiler(left) || !HasNameGeneratedByCompiler(right))
            return false;

         // 0 means we didn't reach the different char yet
         // 1 means we already read on different char
         // 2 means we pass the diff and read next identical char
         int stepIdx = 0;
         // Swaps so that left holds the shorter or equal-length name.
         if (left.m_Name.Length > right.m_Name.Length)
         {
            var unused = left;
            left = right;
            right = unused;
         }

         int lIdx = 0;
         int rIdx = 0;
         int diffIdx = 0;
         while (lIdx < left.m_Name.Length && rIdx < right.m_Name.Length)
         {
            // Identical chars
            if (left.m_Name[lIdx] == right.m_Name[rIdx])
            {
               lIdx++;
               rIdx++;
               continue;
            }
            // Trace for a$bc and a$xyc: the first mismatch, at index 2, moves to step 1; the next
            // one, at index 3, is adjacent, so step 2 advances only the longer name, after which c
            // matches c.
            switch (stepIdx)
            {
               case 0:
                  {
                     diffIdx = lIdx;
                     ++stepIdx;
                     lIdx++;
                     rIdx++;
                     break;
                  }
               case 1:
                  {
                     if (lIdx != (diffIdx + 1))
                        return false;
                     ++stepIdx;
                     rIdx++;
                     if (left.m_Name.Length == right.m_Name.Length)
                        lIdx++;
                     break;
                  }
               default:
                  return false;
            }
         }

         // Reaching this point means the loop saw no more than the two allowed mismatch steps.
         return stepIdx <= 2;
      }

      /// <summary>
      /// Checks SimpleName rather than m_Name for any of the three characters.
      /// </summary>
      static private bool HasNameGeneratedByCompiler(NodeBase node)
      {
         string laNameElement = node.SimpleName;
            byte [] specificsCharsGeneratedByCompilerData = { (byte)('<'), (byte)('>'), (byte)('$') };
         foreach (var d in specificsCharsGeneratedByCompilerData)
         {
            var character = (char)d;
            if (laNameElement.Contains(character))
               return true;
         }
         return false;
      }
   }
}
