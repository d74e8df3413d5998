/*
 * Three per-axis direction enums, each with None as its first, default value.
 */
namespace Lean.Touch.Helpers
{
	public enum DirectionX
	{
		None,
		Left,
		Right
	}

	public enum DirectionY
	{
		None,
		Down,
		Up
	}

	public enum DirectionZ
	{
		None,
		Back,
		Forward
	}
}
