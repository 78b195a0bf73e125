namespace NDepend.CodeQuery
{
	/// <summary>
	/// Object attached to a controller.
	/// </summary>
	public interface IControllerChild
	{
		/// <summary>
		/// Each group and query is created by, and belongs to, one controller.
		/// </summary>
		IController Controller { get; }
	}
}
