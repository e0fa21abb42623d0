/*
 * Shows a number in a sibling Text. It can jump straight to a value, or count to it over TimeToSet
 * seconds in 0.04 s coroutine steps, starting from whatever number the text currently shows.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextCounterView : MonoBehaviour
{
	private Text _text;
	public float TimeToSet = 1f;

	public void ForceSetValue<T>(T value)
	{
		StopAllCoroutines();
		InitText();
		if(_text!=null) _text.text = value.ToString();
	}

	public void SetValue(long value)
	{
		InitText();
		if (_text != null)
		{
			StopAllCoroutines();
			// Coroutines cannot start on an inactive object, so in that case the value is set at
			// once.
			if(gameObject.activeInHierarchy) StartCoroutine(UpdateValue(value));
			else ForceSetValue(value);
		}
	}

	IEnumerator UpdateValue(long targetValue)
	{
		long startValue = 0;
		// Text that does not parse leaves startValue at 0, so the count starts from zero.
		long.TryParse(_text.text, out startValue);

		float delayInSeconds = 0.04f;
		WaitForSeconds delay = new WaitForSeconds(delayInSeconds);
		float time = 0;
		while(time<TimeToSet)
		{
			_text.text = ((long)(startValue + ((time/TimeToSet) * (targetValue-startValue)))).ToString();
			yield return delay;
			time += delayInSeconds;
		}

		_text.text = targetValue.ToString();
	}
	
	private void InitText ()
	{
		if (_text == null)
			_text = GetComponent<Text> ();
	}
	
	public long GetValue ()
	{
		InitText();
		return long.Parse (_text.text);
	}
}
