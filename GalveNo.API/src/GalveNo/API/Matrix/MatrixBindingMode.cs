/*
 * Byte-backed binding modes; Default equals None, so both read zero.
 */
namespace GalveNo.API.Matrix
{
	public enum MatrixBindingMode : byte
	{
		None = 0,
		Bind = 1,
		BindAndDisplayIndex = 2,
		Default = 0
	}
}
