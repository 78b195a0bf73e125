/*
 * Declares a public class in the CQL namespace that has no members.
 */
using GalveNo.CodeQuery;
using GalveNo.CodeQuery.CQLMetaModel;
using GalveNo;

namespace GalroRix.CQL
{
	public class CQLConstraint
	{
	}
}
