// Stand-in for Unity's event system module: only the raycaster component the camera carries.
namespace UnityEngine.EventSystems
{
	public class Physics2DRaycaster : Behaviour
	{
	}
}
