// Stand-in for HOTween: the Holoville.HOTween.Plugins namespace, which CommonObject imports but
// does not use. Only the end values of properties are supported, no plugin objects.
namespace Holoville.HOTween.Plugins
{
}
