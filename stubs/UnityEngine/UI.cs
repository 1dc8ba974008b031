// Stand-in for the Unity UI namespace: the scripts import it but use none of its types.
namespace UnityEngine.UI {
	static class Namespace { }
}
