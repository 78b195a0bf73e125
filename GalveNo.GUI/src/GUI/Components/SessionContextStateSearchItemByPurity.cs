/*
 * Holds label strings for a purity-based search item: member scope, pure or not pure, and which
 * kind of field a non-pure member assigns.
 */
namespace GalveNo.GUI.Components
{
    sealed class SessionContextStateSearchItemByPurity
    {        
        internal const string STATIC = "static";
        internal const string INSTANCE = "instance";
        internal const string ALL = "all";

        internal const string PURE = "are pure";
        internal const string NOT_PURE = "are not pure";

        /// <summary>
        /// These three phrases split the NOT_PURE case by the kind of field assigned.
        /// </summary>
        internal const string NOT_PURE_TYPE = "assign only static fields";
        internal const string NOT_PURE_OBJECT = "assign only instance fields";
        internal const string NOT_PURE_BOTH = "assign both instance and static fields";
    }
}
