// Stand-in for the Unity engine: namespace UnityEngine.EventSystems (the pointer handler interfaces the game's scripts
// implement, their event data and raycasters). No input is read; a caller may deliver events itself.
namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 delta { get; set; }
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
	}

	public class PhysicsRaycaster : BaseRaycaster
	{
	}
}
