using UnityEngine;

/// <summary>
/// Flags enum attribute.
/// 
/// Often used as UI hints for enums, e.g. EnumFlagsAttribute
/// is used to generate a flags popup inside the Editor UI.
/// </summary>
public class EnumFlagsAttribute : PropertyAttribute
{
	/// <summary>
	/// Takes no arguments; the attribute holds no data of its own.
	/// </summary>
	public EnumFlagsAttribute() { }
}
