/*
 * Gives a UI element press feedback. On pointer down it tweens to 80% of the scale it had at
 * Awake, and on pointer up back to that scale, each over 0.3 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResizeableButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private Button _button;
	private RectTransform _rectTransform;
	private float _baseScale = 1f;

	private void Awake()
	{
		_button = GetComponent<Button>();
		_rectTransform = GetComponent<RectTransform>();
		_baseScale = _rectTransform.localScale.x;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Without a Button component it always animates; with one, it animates only while the
		// button is interactable.
		if (_button == null || _button.interactable)
		{
			_rectTransform.DOScale(Vector3.one * _baseScale * 0.8f, 0.3f).SetEase(Ease.OutQuart).Play();
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (_button == null || _button.interactable)
		{
			_rectTransform.DOScale(Vector3.one * _baseScale, 0.3f).SetEase(Ease.OutQuart).Play();
		}
	}
}
