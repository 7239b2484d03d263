using UnityEngine;

public class FPS : MonoBehaviour
{
	
	public bool showFPS = true;
	public float updateInterval = 0.5f;
	string fpsText = string.Empty;
	
	float accum = 0; // FPS accumulated over the interval
	int frames = 0; // Frames drawn over the interval
	float timeleft; // Left time for current interval
	
	public float FPSCap = 0;

	UILabel FPSText;
	
	void Start()
	{
		timeleft = updateInterval;
		FPSText = gameObject.GetComponent<UILabel>();
	}
	
	void Update()
	{
		if(!showFPS)
			return;
		
		timeleft -= Time.deltaTime;
		// Averages each frame's own FPS, scaled by timeScale, so a paused frame (no frame time)
		// counts as 0.
		accum += Time.deltaTime > 0f ? Time.timeScale / Time.deltaTime : 0f;
		++frames;
		
		if (timeleft <= 0.0)
		{
			float fps = accum / frames;
			fpsText = string.Format("{0:F2} FPS", fps);
			
			Color newColor;
			
			// Above 25 shows green, above 10 yellow, anything else red.
			if(fps > 25.0f)
				newColor = Color.green;
			else if(fps > 10.0f)
				newColor = Color.yellow;
			else
				newColor = Color.red;
			
			if(FPSText != null)
			{
				FPSText.text = fpsText;
				FPSText.color = newColor;
			}
			
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
