/*
 * Declares a delegate type taking a Unity TextMesh, inside the SmartLocalization namespace.
 */
namespace SmartLocalization
{
	using UnityEngine;

	public delegate void TextMeshChanged(TextMesh text);
}
