/*
 * Rotates the object about its local Y axis as a finger drags sideways, but only for drags that
 * begin on DragPlaneCollider. OnDragged passes drag gestures to HandleDrag, which follows the one
 * starting finger and writes both the rotation and moveDelta. If FalloffOnRelease is set, Update
 * uses moveDelta after release for a fading coast, then an idle spin. The Dragging setter makes
 * any rigidbody kinematic and gravity-free during a drag and restores those flags afterwards.
 * Start must find a camera before ProjectScreenPointOnDragPlane can run.
 */
using UnityEngine;

[AddComponentMenu( "FingerGestures/Toolbox/Drag To Rotate" )]
public class TBDragToRotate : MonoBehaviour
{

    public	Collider	DragPlaneCollider;
    public	float		DragPlaneOffset = 0;
    public  Camera      RaycastCamera;

    bool dragging = false;
    public bool Dragging
    {
        get { return dragging; }
        private set
        {
            // The rigidbody is touched only on a real change, so a repeated true cannot overwrite
            // the saved flags.
            if( dragging != value )
            {
                dragging = value;

                if( rigidbody )
                {
                    if( dragging )
                    {
                        oldUseGravity = rigidbody.useGravity;
                        oldIsKinematic = rigidbody.isKinematic;
                        rigidbody.useGravity = false;
                        rigidbody.isKinematic = true;
                    }
                    else
                    {
                        rigidbody.isKinematic = oldIsKinematic;
                        rigidbody.useGravity = oldUseGravity;
                        rigidbody.velocity = Vector3.zero;
                    }
                }
            }
        }
    }

    FingerGestures.Finger draggingFinger = null;
    GestureRecognizer gestureRecognizer = null;

    bool oldUseGravity = false;
    bool oldIsKinematic = false;

    void Start()
    {
        Transform p = transform.parent;

        // Climbs the parent chain until some ancestor carries a Camera, so the component must sit
        // under a camera object when RaycastCamera is left unset.
        while( RaycastCamera == null )
        {
            var cam = p.GetComponent<Camera>();

            if( cam != null )
                RaycastCamera = cam;
            else
                p = p.parent;
        }
    }

    public bool ProjectScreenPointOnDragPlane( Vector3 refPos, Vector2 screenPos, out Vector3 worldPos )
    {
        worldPos = refPos;

        // custom drag plane ?
        if( DragPlaneCollider )
        {
            Ray camRay = RaycastCamera.ScreenPointToRay( screenPos );

            RaycastHit raycastHit;

            if( !DragPlaneCollider.Raycast( camRay, out raycastHit, float.MaxValue ) )
                return false;

            // The point is pushed DragPlaneOffset units along the hit normal; for example, an
            // offset of 0.5 on an upward normal lifts it by 0.5.
            worldPos = raycastHit.point + ( DragPlaneOffset * raycastHit.normal );
        }
        else
        {
            Transform camT = RaycastCamera.transform;
            // The plane faces the camera and passes through refPos, so the projected point keeps
            // the depth of refPos.
            Plane dragPlane = new Plane( -camT.forward, refPos );
            Ray camRay = RaycastCamera.ScreenPointToRay( screenPos );

            float dist = 0;

            if( !dragPlane.Raycast( camRay, out dist ) )
                return false;

            worldPos = camRay.GetPoint( dist );
        }

        return true;
    }

    void HandleDrag( DragGesture gesture )
    {
        if( !enabled )
            return;

        if( gesture.Phase == ContinuousGesturePhase.Started )
        {
            if( gesture.Hit.collider == DragPlaneCollider )
            {
                TotalDelta = 0;
                Dragging = true;
                draggingFinger = gesture.Fingers[0];
                return;
            }
        }

        if( !Dragging )
            return;

        // Fingers other than the one that started the drag are ignored.
        if( gesture.Fingers[0] != draggingFinger )
            return;

        if( gesture.Phase == ContinuousGesturePhase.Updated )
        {
            // Only horizontal motion counts: DeltaMove.x of 10 with Speed 1 turns the object by 10
            // degrees, subtracted from its Y angle.
            float delta = gesture.DeltaMove.x * Speed;
            moveDelta = delta;

            TotalDelta += delta;

            transform.localEulerAngles -= Vector3.up * delta;
        }
        else
        {
            // Any phase other than Updated ends the drag, while moveDelta keeps the last step for
            // Update to coast on.
            Dragging = false;
        }
    }

    public float TotalDelta = 0;

    float moveDelta = 0f;

    public bool FalloffOnRelease = false;
    public float IdleSpinSpeed = 0;

    void Update()
    {
        if( !FalloffOnRelease )
            return;

        if( !Dragging )
        {
            if( Mathf.Abs( moveDelta ) > 0.05f )
            {
                // Each frame closes Time.deltaTime*5 of the gap to zero, so the coast fades until
                // |moveDelta| is 0.05 or less.
                moveDelta = Mathf.Lerp( moveDelta, 0, Time.deltaTime * 5 );
                transform.localEulerAngles -= Vector3.up * moveDelta * Time.deltaTime * 20;
            }
            else if( IdleSpinSpeed != 0 )
            {
                // The idle spin starts only after the coast has faded.
                transform.localEulerAngles -= Vector3.up * IdleSpinSpeed * Time.deltaTime * 20;
            }
        }
    }

    public float Speed = 1.0f;

    void OnDragged( DragGesture gesture )
    {
        HandleDrag( gesture );
    }

    void OnDisable()
    {
        // Ending the drag here restores the rigidbody flags saved when it began.
        if( Dragging )
            Dragging = false;
    }

    public enum DragPlaneType
    {
        Camera,
        UseCollider
    }

}
