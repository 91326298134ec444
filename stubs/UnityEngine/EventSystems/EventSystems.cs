// Stand-in for the Unity engine: namespace UnityEngine.EventSystems (the pointer handler interfaces the game's scripts
// implement, their event data, raycasters and the event system). No input is read; a caller may deliver events itself.
namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public bool IsActive() { return isActiveAndEnabled; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		/// <summary>No pointer is over any object: there is no pointer input.</summary>
		public bool IsPointerOverGameObject() { return false; }
	}

	public abstract class AbstractEventData
	{
		public bool used { get; private set; }
		public void Use() { used = true; }
		public void Reset() { used = false; }
	}

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

		public EventSystem eventSystem { get; private set; }
		public GameObject selectedObject { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public InputButton button { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public bool dragging { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }

		public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
		public abstract Camera eventCamera { get; }
	}

	public class PhysicsRaycaster : BaseRaycaster
	{
		public LayerMask eventMask = -1;

		public override Camera eventCamera { get { return GetComponent<Camera>(); } }
	}
}
