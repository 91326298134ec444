/*
 * Shows an averaged frame rate in the attached label. When the selected server option is Local,
 * the label is disabled and nothing is counted. Update adds each frame's scaled rate to a running
 * sum, and the FPS coroutine averages, shows and resets it every frequency seconds.
 */
using UnityEngine;
using System.Collections;

using TorlaNex.MightAndMayhem.Client.Data;

public class ShowFPS : MonoBehaviour
{
	private UILabel _fpsLabel;
	public UILabel FPSLabel
	{
		get
		{
			if( _fpsLabel == null)
			{
				_fpsLabel = GetComponent<UILabel>();
			}
			
			return _fpsLabel;
		}
	}
	
	public float frequency = 0.5F;  // The update frequency of the fps
	
	private int frames;
	private float accum; 
	
	void Start()
	{
		if( ManagerInit.SelectedServerOption != ServerTypes.Local)
		{
			StartCoroutine( FPS());
		}
		else if( FPSLabel != null)
		{
			FPSLabel.enabled = false;
		}
	}
	
	void Update()
	{
		if( ManagerInit.SelectedServerOption != ServerTypes.Local)
		{
			// For example, 25 frames at deltaTime 0.02 and timeScale 1 each add 50, which averages
			// to 50.
			accum += Time.timeScale/Time.deltaTime;
			frames++;
		}
	}
	
	IEnumerator FPS()
	{	
		while( true)
		{	
			float fps = Mathf.Round( accum / frames);
			
			if( FPSLabel != null)
			{
				FPSLabel.text = "FPS: " + fps;
			}

			accum = 0f;
			frames = 0;
			
			yield return new WaitForSeconds( frequency);
		}
	}
}
