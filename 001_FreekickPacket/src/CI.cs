/*
 * Plays a splash sequence. A full-screen white overlay fades out over fadeInTime, shaped by
 * fadeInCurve. Once the fade ends, the child Animation and AudioSource each start once. When that
 * animation has finished, the named scene loads asynchronously after delayTime seconds.
 */
using UnityEngine;

public class CI : MonoBehaviour 
{
	public AnimationCurve fadeInCurve;
	public float fadeInTime = 1.0f;
	public float delayTime = 1.0f;

	public string SceneNameToLoad;

	protected AudioSource audio;
	protected Animation anim;
	protected AnimationState animState;

	protected float currentTime;
	protected Color colorStart = Color.white;
	protected Color colorEnd = new Color(1.0f, 1.0f, 1.0f, 0);
	
	protected Texture2D whiteTexture;
	
	protected AsyncOperation ao;
	protected bool started;
	protected bool loading;

	private void Start()
	{
		audio = GetComponentInChildren<AudioSource>();
		anim = GetComponentInChildren<Animation>();

		// A 1x1 white texture that OnGUI stretches over the screen and tints through GUI.color.
		whiteTexture = new Texture2D(1, 1);
		whiteTexture.SetPixel(0, 0, Color.white);
		whiteTexture.Apply();
	}

	private void Update()
	{
		// currentTime stops advancing once it reaches fadeInTime; OnGUI checks the same value to
		// stop drawing.
		if(currentTime < fadeInTime)
		{
			currentTime += Time.deltaTime;

			if(!started && currentTime >= fadeInTime)
			{
				if(null != anim)
				{
					if(!anim.isPlaying)
					{
						anim.Play();
						// The load check below waits on animState, which is only set here.
						animState = anim[anim.clip.name];
					}
				}

				if(null != audio)
				{
					if(!audio.isPlaying)
						audio.Play();
				}

				started = true;
			}
		}

		// the scene loads once the logo's animation has played to its end
		if(!loading && null != animState && (!anim.isPlaying || 1.0f <= animState.normalizedTime))
		{
			loading = true;
			Invoke("LoadGameScene", delayTime);
		}
	}
	
	private void OnGUI()
	{
		if(currentTime > fadeInTime)
			return;

		Color tempColor = GUI.color;
		// With a linear curve, halfway through the fade gives a ratio of 0.5 and an overlay alpha
		// of 0.5.
		float ratio = fadeInCurve.Evaluate(Mathf.Clamp01(currentTime / fadeInTime));
		GUI.color = Color.Lerp(colorStart, colorEnd, ratio);

		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteTexture);
		
		GUI.color = tempColor;
	}

	private void LoadGameScene()
	{
        Application.backgroundLoadingPriority = ThreadPriority.High;

		// An empty SceneNameToLoad makes this do nothing.
		if(0 < SceneNameToLoad.Length)
			ao = Application.LoadLevelAsync(SceneNameToLoad);
	}
}
