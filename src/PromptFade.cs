using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a prompt opaque for one second, then fades it and deactivates it.
/// </summary>
public class PromptFade : MonoBehaviour
{
    public Image prompt;        //image of prompt
	/// <summary>
	/// Alpha is lowered per frame, so fade time depends on frame rate.
	/// </summary>
	public float fadeOut;		//amount of alpha to take away(action done in update)
	bool beginFade;				//has the fade started

	private void OnEnable()
	{
		beginFade = false;									//set fade to false
		prompt.color = new Color(prompt.color.r, prompt.color.g, prompt.color.b, 1);		//reset prompt to opaque
		Invoke("StartFade", 1f);			//call start fade function in 1 second
	}
	
	// Update is called once per frame
	void Update()
    {
		if(beginFade)													//if fade has begun
		{
			//decrement prompt alpha
			prompt.color = new Color(prompt.color.r, prompt.color.g, prompt.color.b, prompt.color.a - fadeOut);

			if(prompt.color.a <= 0)										//if prompt is fully transparent
			{
				// Deactivation lets OnEnable restart the fade next time the prompt is shown.
				gameObject.SetActive(false);							//deactivate prompts gameobject
			}
		}
    }

	void StartFade()
	{
		beginFade = true;												//set fade to begin
	}
}
