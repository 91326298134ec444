/*
 * Every LateUpdate, rebuilds this object's mesh as two crossed quads, Height wide, spanning
 * StartTransform to EndTransform. The object is placed at their midpoint with its local up along
 * the segment. With Shrink on, after Delay the start edge slides to the end over Duration. Beyond
 * maxDistance the renderer is hidden.
 */
using UnityEngine;


[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("Custom/Stretchy Sprite")]

public class StretchySprite : MonoBehaviour {
    public Transform StartTransform;
    public Transform EndTransform;

    public float Height;
    public float maxDistance = 50;
    public bool Shrink;
    public float Delay;
    public float Duration = .1f;
	private float startTime;
	
    private MeshFilter mFilter;
    private Transform _Transform;
    private float sy;
		
	void Awake(){
        mFilter = gameObject.GetComponent<MeshFilter>();
		_Transform = gameObject.GetComponent<Transform>();
		startTime = Time.time;
	}
	void LateUpdate () {

        if (StartTransform == null || EndTransform == null)
            return;
	
		// This also turns the start object to face the end point.
		StartTransform.LookAt(EndTransform.position);
        if (Vector3.Distance(StartTransform.position, EndTransform.position) > maxDistance)
            renderer.enabled = false;

		// mesh returns this filter's own mesh instance; clearing it first lets new vertex and
		// triangle arrays be assigned in any order.
		Mesh mesh = mFilter.mesh;
		    mesh.Clear();
		Vector3 diff = StartTransform.position - EndTransform.position;

		// FromToRotation maps local up onto Start minus End, so the object's right and forward
		// axes are both perpendicular to the segment.
		_Transform.rotation = Quaternion.FromToRotation(Vector3.up, diff);
        _Transform.position = (StartTransform.position + EndTransform.position) * 0.5f;
		Vector3 right = _Transform.right;
		
		Vector3[] vertices = new Vector3[8];
		Vector2[] uvs = new Vector2[8];
		// The matrix is read after this frame's rotation and position are set, so world points
		// become local to the new placement.
		Matrix4x4 mat = transform.worldToLocalMatrix;

		float halfW = Height * 0.5f;
		
		// The first quad is spread along right, and the second quad is spread along forward, so
		// the two form a cross. u runs from 0 at the start to 1 at the end, and v runs across the
		// width.
		vertices[0] = mat.MultiplyPoint(StartTransform.position - right * halfW);
		vertices[1] = mat.MultiplyPoint(StartTransform.position + right * halfW);
		vertices[2] = mat.MultiplyPoint(EndTransform.position - right * halfW);
		vertices[3] = mat.MultiplyPoint(EndTransform.position + right * halfW);
		uvs[0] = new Vector2(0, 0);
		uvs[1] = new Vector2(0, 1);
		uvs[2] = new Vector2(1, 0);
		uvs[3] = new Vector2(1, 1);
		
		vertices[4] = mat.MultiplyPoint(StartTransform.position - _Transform.forward * halfW);
		vertices[5] = mat.MultiplyPoint(StartTransform.position + _Transform.forward * halfW);
		vertices[6] = mat.MultiplyPoint(EndTransform.position - _Transform.forward * halfW);
		vertices[7] = mat.MultiplyPoint(EndTransform.position + _Transform.forward * halfW);
	    
		if (Shrink == true && Time.time - startTime > Delay){
			// Lerp clamps, so once Delay plus Duration has passed, the start edge sits on the end
			// point and the quads have zero length. With Delay 0 and Duration 0.1, at 0.05 s the
			// start edge is halfway.
			Vector3 itemPosition = Vector3.Lerp(StartTransform.position, EndTransform.position, (Time.time - (startTime + Delay)) / Duration);

			vertices[0] = mat.MultiplyPoint(itemPosition - right * halfW);
			vertices[1] = mat.MultiplyPoint(itemPosition + right * halfW);
			vertices[4] = mat.MultiplyPoint(itemPosition - _Transform.forward * halfW);
			vertices[5] = mat.MultiplyPoint(itemPosition + _Transform.forward * halfW);
		}
		
		uvs[4] = new Vector2(0, 0);
		uvs[5] = new Vector2(0, 1);
		uvs[6] = new Vector2(1, 0);
		uvs[7] = new Vector2(1, 1);

	    // Each pair of triangles covers one quad, using vertices 0 to 3 and 4 to 7.
	    int[] triangles = new int[12]{ 
			0, 1, 2,
			2, 1, 3,

			4, 5, 6,
			6, 5, 7
		};

		
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
	}
}
