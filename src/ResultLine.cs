/*
 * One row of the results screen. It fades in after a delay and, if a child TextCounterView exists,
 * counts its number up from zero.
 */
using UnityEngine;
using DG.Tweening;

public class ResultLine : MonoBehaviour
{
	private CanvasGroup _canvasGroup;
	private TextCounterView _counter;
	private int _value;

	public void Show(int value, float delay)
	{
		CacheComponents();
		_canvasGroup.alpha = 0f;
		_value = value;
		// Cancelling first means a second Show call replaces any pending delayed reveal instead of
		// producing two.
		CancelInvoke();
		Invoke("Show", delay);
	}

	public void Show()
	{
		CacheComponents();
		_canvasGroup.DOFade(1f, 0.5f).Play();
		if (_counter != null)
		{
			_counter.ForceSetValue(0);
			_counter.SetValue(_value);
		}
	}

	private void CacheComponents()
	{
		if (_canvasGroup == null)
		{
			_canvasGroup = GetComponent<CanvasGroup>();
		}

		if (_canvasGroup == null)
		{
			_canvasGroup = gameObject.AddComponent<CanvasGroup>();
		}

		if (_counter == null)
		{
			_counter = GetComponentInChildren<TextCounterView>();
		}
	}
}
