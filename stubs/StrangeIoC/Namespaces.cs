// Stand-in for StrangeIoC (strange.extensions.enumerator.api): src/ imports this namespace without using a type of it; the marker keeps the namespace present.
namespace strange.extensions.enumerator.api
{
	internal interface INamespaceMarker { }
}
