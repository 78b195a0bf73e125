/*
 * Holds one named query rule with its report flags. A new holder is active, is shown in the list,
 * statistics and selection views, and is not critical. It is named Custom Query, and its query and
 * element are left null.
 */
using System;
using NDepend.Core.CodeModelImpl;

namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
	public class CQLConstraintHolder
	{
		public bool active;
		public bool displayListInReport;
		public bool displayStatInReport;
		public bool displaySelectionViewInReport;
		public bool isCriticalRule;
		public String name;
		public String query;
		public NodeBase element;
		
		public CQLConstraintHolder ()
		{
			this.active = true;
			this.displayListInReport = true;
			this.displayStatInReport = true;
			this.displaySelectionViewInReport = true;
			this.isCriticalRule=false;
			this.name = "Custom Query";
		}
	}
}
