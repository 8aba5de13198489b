// Stand-in for the Unity engine's script runtime: the empty namespaces that the game's `using`
// lines name (Boo and UnityScript libraries that Unity ships).
namespace Boo.Lang.Runtime { }
namespace UnityScript.Lang { }
