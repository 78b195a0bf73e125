/*
 * Declares the element and attribute names of an XML document as private constants, set once when
 * the type initializes. They fall into four groups: root and shared attributes, libraries, types,
 * and members. Each of the last three groups names a container element, its item element and a
 * pair of link lists, one per direction of use: used by the item and using the item. Any code that
 * reads this document must use the same strings, since a changed name matches no element.
 */
using System;

namespace GalveNo.CodeStructureContainer.JavaProvider
{
	internal class ProviderOutDeserializer
	{
		private static readonly string XML_OUT_ROOT = "XmlDom";
		/// <summary>
		/// These attribute names have no group in their names, so the same names can appear on
		/// library, type and member items alike.
		/// </summary>
		private static readonly string XML_OUT_ATTR_MAXID = "MaxId";
		private static readonly string XML_OUT_ATTR_NAME = "Name";
		private static readonly string XML_OUT_ATTR_ID = "Id";
		private static readonly string XML_OUT_ATTR_PARENT = "Parent";
		private static readonly string XML_OUT_ATTR_BITFIELD = "BitField";
		private static readonly string XML_OUT_ATTR_TARGET = "Target";

		/// <summary>
		/// Libraries hold Library items, and each item keeps two separate link lists, UsedLibraries
		/// and LibrariesIUse.
		/// </summary>
		private static readonly string XML_OUT_LIBRARIES = "Libraries";
		private static readonly string XML_OUT_LIBRARY = "Library";
		private static readonly string XML_OUT_LIBRARY_USEDLIBS = "UsedLibraries";
		private static readonly string XML_OUT_LIBRARY_LIBSIUSE = "LibrariesIUse";

		/// <summary>
		/// Types hold Type items, which nest a Members element and list base types as well as links
		/// in both directions.
		/// </summary>
		private static readonly string XML_OUT_TYPES = "Types";
		private static readonly string XML_OUT_TYPE = "Type";
		private static readonly string XML_OUT_TYPE_MEMBERS = "Members";
		private static readonly string XML_OUT_TYPE_BASETYPES = "BaseTypes";
		private static readonly string XML_OUT_TYPE_USEDTYPES = "UsedTypes";
		private static readonly string XML_OUT_TYPE_TYPESUSEME = "TypesUsingMe";


		/// <summary>
		/// A Member has number-valued entries plus two link lists for use in each direction,
		/// matching the library and type groups above.
		/// </summary>
		private static readonly string XML_OUT_MEMBER = "Member";
		private static readonly string XML_OUT_MEMBER_NBR_PARAMS = "NbrParams";
		private static readonly string XML_OUT_MEMBER_VISIBILITY = "Visibility";
		private static readonly string XML_OUT_MEMBER_USED_MEMBERS = "UsedMembers";
		private static readonly string XML_OUT_MEMBER_NBR_INSTRUCTIONS = "NbInstructions";
		private static readonly string XML_OUT_MEMBER_LOC = "Loc";
		private static readonly string XML_OUT_MEMBER_CYCLOC = "CycloC";
		private static readonly string XML_OUT_MEMBER_MEMBERS_USING_ME = "MembersUsingMe";
	}
}
