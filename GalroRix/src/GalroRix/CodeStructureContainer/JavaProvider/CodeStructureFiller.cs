/*
 * Declares an internal class with no members, so only code in its own assembly can refer to it.
 */
using GalveNo.CodeStructureContainer;
using GalveNo.CodeStructureContainer.NativeProvider;
using GalveNo.UIServices;
using GalveNo;
using GalveNo.Helpers;

namespace GalroRix.CodeStructureContainer.JavaProvider
{
	internal class CodeStructureFiller
	{
	}
}
