// Stand-in for the engine's MeshRenderer: a Renderer of the object's MeshFilter mesh.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
