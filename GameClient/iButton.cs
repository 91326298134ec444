using UnityEngine;
using System.Collections;

/// <summary>
/// Base button: can size its BoxCollider to the background sprite, and turns taps into
/// ButtonPressed or ButtonContextPressed on the owning iManager.
/// </summary>
public class iButton : MonoBehaviour 
{
	/// <summary>
	/// An id referenced by iManagers to identify the intent/result of the button
	/// </summary>
	public int _ID;
	
	/// <summary>
	/// The guid
	/// </summary>
	[HideInInspector] public System.Guid _Guid;
	
	/// <summary>
	/// An id referenced by iManagers to identify the uitype of button
	/// </summary>
	public string _TYPE;
	
	/// <summary>
	/// Reference to the originating parent iManager
	/// </summary>
	private iManager _owner;

	[HideInInspector] public iManager.iCLASS _CLASS;
	
	/// <summary>
	/// True to generate and position a background collider for this button
	/// </summary>
	public bool AutosizeCollider = true;
	
	/// <summary>
	/// True to animate this button when pressed and released
	/// </summary>
	public bool AnimateOnPress = true;
	
	/// <summary>
	/// The factor to enlarge the button to when animating the release - smaller returns to normal scale
	/// </summary>
	public float AnimScale = 1.05f;
	
	/// <summary>
	/// True to repeatedly fire events until release
	/// </summary>
	public bool TicksOnHold;
	
	/// <summary>
	/// The hold multiplier set by button tick - handled invisibly
	/// </summary>
	[HideInInspector] public int HoldMultiplier = 1;
	
	/// <summary>
	/// References the parent iManager that instantiated this element.
	/// </summary>
	/// <value>The owner.</value>
	[HideInInspector] public iManager _Owner
	{
		get 
		{
			if(_owner == null)
			{
				// Falls back to the nearest iManager up the hierarchy when no owner was assigned.
				_owner = NGUITools.FindInParents<iManager>(gameObject);
			}
			
			return _owner;
		}
		
		set
		{
			_owner = value;
		}
	}
	
	private Transform _cachedTransform;
	public Transform CachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			
			return _cachedTransform;
		}
	}
	
	private bool ticking;

	private bool isContext;
	private Vector2 pressPos;
	public bool clicksDisabled;

	/// <summary>
	/// Raises the enable event - repositions background collider if flagged
	/// </summary>
	private void OnEnable()
	{
		if (AutosizeCollider)
		{
			// make sure collider exists
			BoxCollider c = gameObject.GetComponent<BoxCollider>();
			if (c == null)
			{
				c = gameObject.AddComponent<BoxCollider>();
				c.isTrigger = false;
			}
			
			// align collider to the background
			CenterOnBackground(c);
		}
	}
	
	/// <summary>
	/// Use this for initialization
	/// </summary>
	private void Start () 
	{
		OnStart ();
	}

	public virtual void OnStart ()
	{
		_CLASS = iManager.iCLASS.iButton;
	}
	
	/// <summary>
	/// Raises the press event, optional to animate on press, sends ButtonPressed to iManager _Owner
	/// </summary>
	/// <param name="isPressed">If set to <c>true</c> is pressed.</param>
	public virtual void OnPress(bool isPressed)
	{
		if(clicksDisabled)
		{
			return;
		}
		
		// Multi-touch presses are ignored, so pinch gestures do not fire buttons.
		if(Input.touchCount > 1)
		{
			return;
		}
		
		
		// Only ticks if TicksOnHold is set
		if (TicksOnHold)
		{
			if (isPressed && !ticking)
			{
				StartCoroutine(Tick());
			}
			else if(!isPressed && ticking)
			{
				ticking = false;
			}
			// Hold buttons fire only through Tick; a release never calls the owner's press
			// methods.
			return;
		}
		
		if(_Owner == null)
		{
			return;
		}

		if(isPressed)
		{
			if(Input.GetMouseButtonDown(0))
			{
				pressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				isContext = false;
			}
			else if(Input.GetMouseButtonDown(1))
			{
				pressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				isContext = true;
			}
		}
		else
		{
			// The release counts as a tap only within 10 pixels of the press point (squared
			// distance below 100).
			Vector2 cur = new Vector2(pressPos.x - Input.mousePosition.x, pressPos.y - Input.mousePosition.y);
			float diff = cur.sqrMagnitude;
			if(diff < 100)
			{
				// Animate if set
				if (AnimateOnPress)
				{
					iTween.PunchScale(gameObject, new Vector3(0.5f, 0.5f, 0f), 1f);
				}

				// A right-button press calls ButtonContextPressed and a left-button press or a tap
				// calls ButtonPressed.
				if(isContext)
				{
					_Owner.ButtonContextPressed(this);
				}
				else
				{
					_Owner.ButtonPressed(this);
				}
			}
		}
	}

	/// <summary>
	/// FireWhenHold implementation
	/// </summary>
	private IEnumerator Tick () 
	{
		// Flag as "ticking"
		ticking = true;
		
		// Wait is the ammount of seconds between fires, as iterations pass, the wait shortens for faster incrementation
		float wait = 1f;
		
		// Inc is the ammount by which we raise the value changed
		int inc = 1;
		
		// repeat this action (with incremental reaction time and incremental speed) each tick
		while (ticking)
		{
			// Set the hold multiplier
			HoldMultiplier = inc;

			// Invoke ButtonPressed
			_Owner.ButtonPressed(this);
			
			// Wait this time before increasing speed
			yield return new WaitForSeconds(wait);
			
			// Increase frequency
			if (wait >= 0.2f)
			{
				// The wait shortens from 1s by 0.1s per tick; once it falls below 0.2s, each later
				// tick raises HoldMultiplier by 1 instead.
				wait -= 0.1f;
			}
			else
			{
				// Increase value ammount
				inc++;
			}
		}
	}

	private UISprite _base;
	/// <summary>
	/// Reference to the background object UISprite
	/// </summary>
	/// <value>The base.</value>
	[HideInInspector]
	public UISprite Base
	{
		get 
		{
			if(_base == null)
			{
				UISprite[] clist = gameObject.GetComponentsInChildren<UISprite>();
				foreach(UISprite c in clist)
				{
					if(c.name == "Background" || c.name == "Border")
					{
						// Only a direct child named Background or Border counts, so nested
						// buttons' backgrounds are skipped.
						if(c.cachedTransform.parent == CachedTransform)
						{
							_base = c;
						}
					}
				}
			}
			
			return _base;
		}
	}
	
	/// <summary>
	/// Centers the colider on background element.
	/// </summary>
	/// <param name="c">C.</param>
	public void CenterOnBackground(BoxCollider c)
	{
		if(Base == null)
		{
			return;
		}
		
		// Retrieve size of the Background element
		Vector3 bgSize = Base.transform.localScale;
		
		// Align the collider width and height to the Background
		c.size = new Vector3(bgSize.x, bgSize.y, 100f);
		
		// Retrieve collider center
		Vector3 bgCenter = c.center;
		
		// Align the collider center y to the bottom/center/top of the Background
		if(Base.pivot == UIWidget.Pivot.Bottom || Base.pivot == UIWidget.Pivot.BottomLeft || Base.pivot == UIWidget.Pivot.BottomRight)
		{
			bgCenter.y = bgSize.y * 0.5f;
		}
		else if (Base.pivot == UIWidget.Pivot.Top || Base.pivot == UIWidget.Pivot.TopLeft || Base.pivot == UIWidget.Pivot.TopRight)
		{
			bgCenter.y = bgSize.y * -0.5f;
		}
		else
		{
			bgCenter.y = 0f;
		}
		
		// Align the collider center x to the left/center/right of the Background
		if(Base.pivot == UIWidget.Pivot.Left || Base.pivot == UIWidget.Pivot.BottomLeft || Base.pivot == UIWidget.Pivot.TopLeft)
		{
			bgCenter.x = bgSize.x * 0.5f;
		}
		else if (Base.pivot == UIWidget.Pivot.Right || Base.pivot == UIWidget.Pivot.BottomRight || Base.pivot == UIWidget.Pivot.TopRight)
		{
			bgCenter.x = bgSize.x * -0.5f;
		}
		else
		{
			bgCenter.x = 0f;
		}
		
		// Assign the collider center
		c.center = bgCenter + new Vector3(Base.cachedTransform.localPosition.x, Base.cachedTransform.localPosition.y, 0);
	}
}
